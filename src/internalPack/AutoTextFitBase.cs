/** 文字适应大小的脚本 **/
using UnityEngine;
using UnityEngine.UI;
using System;
using AssetBundles;
using System.Collections;

namespace internalPack
{
    // 有背景的组件
    public class AutoTextFitBase : MonoBehaviour
    {
        /// <summary>
        /// Set by InitData, and setSize uses it without a null check.
        /// </summary>
        protected Text labels;
        public Image[] bgs;
        /// <summary>
        /// Indexed in step with the non-null backgrounds only, so it needs at least as many entries
        /// as there are non-null bgs.
        /// </summary>
        public Vector2[] offsetVect;

        private float _speed = 0.99f;

        public void InitData(Text tx)
        {
            // Both slots start empty, and setSize skips null entries, so no background is resized
            // until they are filled.
            bgs = new Image[2];
            labels = tx;
        }

        /**
         * fixeable 是否需要多次重置大小（有可能造成嵌套循环）
         **/
        public virtual void setWords(string str, Action frameCall = null, Action endCall = null, bool TypeEffect = true, bool fixeable = false)
        {
            //----协程1---  文字适应大小
            AssetBundleManager.StartCoroutine(AutoFitMode(str, frameCall, endCall, TypeEffect, fixeable), "");
        }

        protected float speed
        {
            get { return _speed; }
            // The value is clamped to 0..1, and the delay per typed character is 1 - speed, so the
            // default 0.99 waits 0.01 s.
            set { _speed = Mathf.Clamp01(value); }
        }

        // 文字内容自动约束 对话框
        IEnumerator AutoFitMode(string str, Action frameCall, Action endCall, bool TypeEffect = true, bool fixeable = false)
        {
            char[] chars = str.ToCharArray();
            int i = 0;

            // Yielding a bool only waits one frame and does not wait for labels to be set.
            yield return labels != null;

            if (TypeEffect)
            {
                while (i < chars.Length)
                {
                    float t = 1 - speed;
                    yield return new WaitForSeconds(t);

                    // Each step shows the first i+1 characters, so "abc" shows "a", then "ab",
                    // then "abc".
                    string finalAppend = new string(str.ToCharArray(0, i + 1));
                    // !TypeEffect is false here, so the width is not forced to 450 while typing.
                    setSize(finalAppend, !TypeEffect, fixeable);
                    if (frameCall != null)
                    {
                        frameCall();
                    }
                    i++;
                }
            }
            else
            {
                // Without the typing effect the full text is set at once, with fixWidth true, so
                // the boxes take the 450 width.
                setSize(str, !TypeEffect, fixeable);
                if (frameCall != null)
                {
                    frameCall();
                }
                i = chars.Length;
            }

            yield return i >= chars.Length;

            if (endCall != null)
            {
                endCall();
            }
        }

        protected virtual void setSize(string str, bool fixWidth = false, bool fixeable = false)
        {
            int num = 0;

            labels.text = str;

            // When fixeable is set only the text changes, and the background sizes stay as they
            // were.
            if (fixeable)
                return;

            foreach (var item in bgs)
            {
                if (item == null)
                    continue;

                // Text wider than 450 gets a 450-wide box, and fixWidth forces the same width.
                // Otherwise the box is 1.2 times the text width and 1.4 times its height, plus
                // this background's offset.
                if (labels.preferredWidth > 450)
                {
                    item.rectTransform.sizeDelta = new Vector2(450 + offsetVect[num].x, labels.preferredHeight + offsetVect[num].y);
                }
                else if (fixWidth)
                {
                    item.rectTransform.sizeDelta = new Vector2(450 + offsetVect[num].x, labels.preferredHeight + offsetVect[num].y);
                }
                else
                {
                    item.rectTransform.sizeDelta = new Vector2(labels.preferredWidth * 1.2f + offsetVect[num].x, labels.preferredHeight * 0.7f * 2 + offsetVect[num].y);
                }
                num++;
            }

        }

    }
}
