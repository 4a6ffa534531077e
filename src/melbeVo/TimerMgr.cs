/*
 * Keeps named countdown timers and named per-frame actions, both advanced from outside once a
 * frame. TimerMgr.Update walks a snapshot of the timers, calls frameCall, adds Time.deltaTime to
 * elapsed and, once elapsed reaches time, removes the timer before calling endCall, so an end
 * callback may register a new timer under the same key. FrameAction.Update likewise runs the
 * actions present in its snapshot that are still registered under an equal delegate.
 */
using System.Collections.Generic;
using Tool;
using UnityEngine;

namespace Tool
{
    /// <summary>
    /// endCall once after time seconds, frameCall every frame until then.
    /// </summary>
    public class TimerLogic
    {
        /// <summary>
        /// Set by Register; IsRegistered counts a timer as live only while the dictionary entry for
        /// this key is this very object.
        /// </summary>
        internal string key;
        internal float time;
        internal float elapsed;
        internal CallBack endCall;
        internal CallBack frameCall;
    }
}

namespace melbeVo
{
    /// <summary>
    /// The timers; GameMain calls Update each frame.
    /// </summary>
    public static class TimerMgr
    {
        static Dictionary<string, TimerLogic> s_timers = new Dictionary<string, TimerLogic>();

        /// <summary>
        /// A key already there is replaced; a timer handed in is taken off and reused.
        /// </summary>
        public static TimerLogic Register(string key, float time, CallBack endCall, CallBack frameCall = null, TimerLogic timer = null)
        {
            // A reused timer is first taken off its old key, so it cannot stay registered under
            // two keys.
            if (timer != null)
            {
                UnRegister(timer);
            }
            else
            {
                timer = new TimerLogic();
            }
            // Any timer already under the new key is dropped here; without this, Add would throw
            // on the duplicate key.
            UnRegister(key);
            timer.key = key;
            timer.time = time;
            timer.elapsed = 0;
            timer.endCall = endCall;
            timer.frameCall = frameCall;
            s_timers.Add(key, timer);
            return timer;
        }

        public static void UnRegister(string key)
        {
            s_timers.Remove(key);
        }

        static void UnRegister(TimerLogic timer)
        {
            // Removes the entry only while it still maps to this timer, so a newer timer under the
            // same key is left alone.
            if (timer.key != null && IsRegistered(timer))
            {
                s_timers.Remove(timer.key);
            }
        }

        public static void Update()
        {
            // 复制一份, 回调中可注册或注销计时器
            foreach (TimerLogic timer in new List<TimerLogic>(s_timers.Values))
            {
                if (!IsRegistered(timer))
                {
                    continue;
                }
                // frameCall runs before elapsed grows, so it also runs on the frame the timer
                // ends; a timer with time 0 gets one frameCall and then its endCall on its first
                // Update.
                if (timer.frameCall != null)
                {
                    timer.frameCall();
                }
                timer.elapsed += Time.deltaTime;
                // Checked again because frameCall may have unregistered or replaced this timer.
                // For example, time 1 with deltaTime 0.02 ends on about the 50th update, since
                // float sums can land just above or below 1.
                if (timer.elapsed >= timer.time && IsRegistered(timer))
                {
                    s_timers.Remove(timer.key);
                    if (timer.endCall != null)
                    {
                        timer.endCall();
                    }
                }
            }
        }

        static bool IsRegistered(TimerLogic timer)
        {
            TimerLogic cur;
            return s_timers.TryGetValue(timer.key, out cur) && cur == timer;
        }
    }

    /// <summary>
    /// Every registered action runs once each frame.
    /// </summary>
    public static class FrameAction
    {
        static Dictionary<string, CallBack> s_actions = new Dictionary<string, CallBack>();

        public static void Register(string key, CallBack action)
        {
            // The indexer replaces an action already under the key instead of throwing.
            s_actions[key] = action;
        }

        public static void UnRegister(string key)
        {
            s_actions.Remove(key);
        }

        public static void Update()
        {
            foreach (KeyValuePair<string, CallBack> pair in new List<KeyValuePair<string, CallBack>>(s_actions))
            {
                CallBack cur;
                // An action removed or replaced by an earlier action this frame is skipped; a
                // replacement first runs next frame.
                if (s_actions.TryGetValue(pair.Key, out cur) && cur == pair.Value)
                {
                    pair.Value();
                }
            }
        }
    }
}
