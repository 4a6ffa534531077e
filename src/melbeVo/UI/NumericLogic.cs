/*
 * Counts a Text label from a stored number to a new one, one step each 0.01 seconds. valueTo
 * records the request and starts valueChange as a coroutine on the given MonoBehaviour;
 * valueChange picks a step from the distance, writes each number plus suffix to tt, then shows the
 * end value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace melbeVo.UI
{
    public class NumericLogic
    {
        private int targetValue;
        public Text tt;
        /// <summary>
        /// Appended after the number in every text write; it is not used as a format string.
        /// </summary>
        private string _str = "";
        private int _nowValue = 0;
        private bool _isAdd = true;
        /// <summary>
        /// Ticks the last run still had to go; the next run adds them to its own loop limit.
        /// </summary>
        private float _ticksLeft = 0;
        /// <summary>
        /// Each valueChange run keeps its own number from this counter and exits once a newer run
        /// exists.
        /// </summary>
        private int _latestRun = 0;

        public NumericLogic()
        {
            RuntimeInit.ModuleInitializer.Initialize();
        }

        /// <summary>
        /// With isAdd true valueof is added to the current number; with false it is the target
        /// itself. tt must be set before this, since each tick writes it.
        /// </summary>
        public void valueTo(int valueof, bool isAdd, MonoBehaviour mono, string format = "")
        {
            _str = format;
            _isAdd = isAdd;
            targetValue = valueof;
            mono.StartCoroutine(valueChange());
        }

        /// <summary>
        /// Sets the starting number for the next valueTo without touching the label.
        /// </summary>
        public void initValue(int valueof)
        {
            _nowValue = valueof;
        }

        private IEnumerator valueChange()
        {
            var cur = 0;
            var dis = 0;
            if (_isAdd)
            {
                cur = _nowValue;
                dis = targetValue;
                if (dis + cur < 0)
                {
                    Debug.LogError("数值异常");
                    yield break;
                }

                DebugTool.LogPurple("Change Value:" + _nowValue + " --to-- " + dis);
            }
            else
            {
                cur = _nowValue;
                dis = targetValue - cur;
                if (targetValue < 0)
                {
                    Debug.LogError("数值异常");
                    yield break;
                }

                DebugTool.LogPurple("Change Value:" + _nowValue + " --to-- " + dis);
            }


            // In both modes endValue is the final number to show. It is kept at once, so a call
            // made while this run goes on counts from it, and this run stops at its next tick.
            var endValue = cur + dis;
            _nowValue = endValue;
            var run = ++_latestRun;
            var fragment = 0;
            var absDis = Mathf.Abs(dis);
            var step = 1;
            // Bigger distances get bigger steps so the count takes a bounded number of ticks; a
            // distance of 150 gives step 20 and ceil(150/20) = 8 ticks.
            if (absDis > 1000000)
            {
                step = 100000;
            }
            else if (absDis > 100000)
            {
                step = 10000;
            }
            else if (absDis > 10000)
            {
                step = 1000;
            }
            else if (absDis > 1000)
            {
                step = 100;
            }
            else if (absDis > 200)
            {
                step = 40;
            }
            else if (absDis > 100)
            {
                step = 20;
            }
            else if (absDis > 50)
            {
                step = 10;
            }
            else if (absDis > 20)
            {
                step = 4;
            }

            var ticks = Mathf.Ceil((float)absDis / step);
            var p = 0f;

            if (_ticksLeft > 0) p = _ticksLeft;

            while (cur >= 0 && fragment < ticks + p)
            {
                if (dis > 0)
                {
                    cur += step;
                    if (cur >= endValue)
                    {
                        cur = endValue;
                        break;
                    }
                }
                else
                {
                    // Counting down ends at the target once the number drops below zero, below one
                    // step, or to the target; from 500 to 450 with step 4 it shows 496 down to
                    // 452, then 448 snaps to 450.
                    cur -= step;
                    if (cur < 0)
                    {
                        cur = endValue;
                        break;
                    }

                    if (cur < step)
                    {
                        cur = endValue;
                        break;
                    }

                    if (cur <= endValue)
                    {
                        cur = endValue;
                        break;
                    }
                }

                tt.text = cur + _str;

                yield return new WaitForSeconds(0.01f);
                // A newer call has started its own run, so this one stops without writing its
                // final value.
                if (run != _latestRun)
                {
                    yield break;
                }
                fragment++;
                _ticksLeft = ticks - fragment;
            }

            _nowValue = cur;
            tt.text = _nowValue + _str;
        }
    }
}
