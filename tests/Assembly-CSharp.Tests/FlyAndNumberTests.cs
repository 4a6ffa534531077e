/*
 * Tests the reward fly effect and the counting number display. StartFly builds a canvas, a
 * particle template with an Item child, two icon prefabs and two target bars. It subscribes to the
 * fly End event and calls FlyObj.setFlyEffect. The tests then count hops in an icon's height and
 * check the End events and the cleanup. The NumericLogic tests drive a Text through valueTo with
 * 0.01 s frames and read the string it shows.
 */
using System.Collections.Generic;
using melbeVo;
using melbeVo.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class FlyAndNumberTests : SceneTest
    {
        Canvas m_canvas;
        /// <summary>
        /// Collects every End event so tests can count arrivals and read each one's target name and
        /// position.
        /// </summary>
        List<CEvent> m_ends = new List<CEvent>();

        static Camera FarCamera()
        {
            Camera cam = new GameObject("Camera").AddComponent<Camera>();
            // The camera sits 100 units back along z, facing the plane where the fly targets sit.
            cam.transform.position = new Vector3(0, 0, -100);
            return cam;
        }

        // Two icons fly from (1, 2) to GoldBar (4, 3) and GemBar (-4, 3).
        void StartFly(Camera cam)
        {
            m_canvas = new GameObject("Canvas").AddComponent<Canvas>();
            GameObject partical = new GameObject("Partical");
            new GameObject("Item").transform.SetParent(partical.transform);
            Transform[] items = { new GameObject("Coin").transform, new GameObject("Gem").transform };
            Transform[] targets = { new GameObject("GoldBar").transform, new GameObject("GemBar").transform };
            targets[0].position = new Vector3(4, 3, 0);
            targets[1].position = new Vector3(-4, 3, 0);
            Transform from = new GameObject("From").transform;
            from.position = new Vector3(1, 2, 0);
            Facade.instance.AddEventListener(FlyObj.Enum_Fly.End.ToString(), e => m_ends.Add(e));
            // One icon is created under m_canvas for each item and target pair.
            FlyObj.setFlyEffect(2, main.GetComponent<GameMain>(), partical.transform, items, targets, m_canvas, cam, from);
        }

        [Fact]
        public void RewardIconsHopThenFlyToTheirTargets()
        {
            StartFly(FarCamera());
            Transform icon = m_canvas.transform.GetChild(0);
            Assert.Equal(2, m_canvas.transform.childCount);
            // The icon starts at the From position, with z moved to -1.
            Assert.Equal(new Vector3(1, 2, -1), icon.position);
            // Each icon holds a clone of its item under the template's Item child.
            Assert.Equal("Coin(Clone)", icon.Find("Item").GetChild(0).name);
            List<float> ys = new List<float>();
            FrameAction.Register("y", () => ys.Add(icon.position.y));
            Run(1.1f);
            FrameAction.UnRegister("y");
            int hops = 0;
            // A hop is a local maximum: a y above the one before it and not below the one after
            // it. Three appear in the first 1.1 s, before any icon has ended.
            for (int i = 1; i < ys.Count - 1; i++)
            {
                hops += ys[i] > ys[i - 1] && ys[i] >= ys[i + 1] ? 1 : 0;
            }
            Assert.Equal(3, hops);
            Assert.Empty(m_ends);

            Run(1f);
            // On landing the icons are removed from the canvas and one End event is sent per icon.
            Assert.Equal(0, m_canvas.transform.childCount);
            Assert.Equal(2, m_ends.Count);
            foreach (CEvent e in m_ends)
            {
                Vector3 at = (Vector3)e.data[1];
                // data[0] is the target's name and data[1] its arrival point, within one decimal
                // place of the bar.
                Assert.Equal((string)e.data[0] == "GoldBar" ? 4 : -4, at.x, 1);
                Assert.Equal(3, at.y, 1);
            }
            Assert.NotEqual(m_ends[0].data[0], m_ends[1].data[0]);
        }

        [Fact]
        public void CleanFlyEffectEndsFlightsAndNoCameraMakesNone()
        {
            StartFly(FarCamera());
            Run(1.5f);
            // Cleaning up mid-flight removes the icons without sending End events.
            FlyObj.cleanFlyEffect();
            Run(1f);
            Assert.Equal(0, m_canvas.transform.childCount);
            Assert.Empty(m_ends);

            // With no camera the effect logs an error and creates no icons.
            StartFly(null);
            Run(0.1f);
            Assert.Equal(0, m_canvas.transform.childCount);
            Assert.True(Logged("相机为空"));
        }

        [Fact]
        public void NumberCountsInStepsToItsEnd()
        {
            Text text = new GameObject("Gold").AddComponent<Text>();
            NumericLogic num = new NumericLogic { tt = text };
            num.initValue(100);
            // With true the value is added, so 100 + 250 ends at 350. The first step shows 140 at
            // once, and three 0.01 s frames later it shows 260, i.e. 40 per step.
            num.valueTo(250, true, main.GetComponent<GameMain>(), " gold");
            Assert.Equal("140 gold", text.text);
            Run(0.03f, 0.01f);
            Assert.Equal("260 gold", text.text);
            Run(0.1f, 0.01f);
            Assert.Equal("350 gold", text.text);

            // With false the value is the new target: 350 counts down to 300, first showing 346.
            num.valueTo(300, false, main.GetComponent<GameMain>());
            Assert.Equal("346", text.text);
            Run(0.2f, 0.01f);
            Assert.Equal("300", text.text);

            // a second change while the first still counts
            num.valueTo(100, true, main.GetComponent<GameMain>());
            Run(0.02f, 0.01f);
            num.valueTo(50, true, main.GetComponent<GameMain>());
            Run(0.3f, 0.01f);
            // The second change adds to the first, so both deltas apply: 300 + 100 + 50 = 450.
            Assert.Equal("450", text.text);
        }

        [Fact]
        public void NumberRefusesToGoBelowZero()
        {
            Text text = new GameObject("Gold").AddComponent<Text>();
            text.text = "10";
            NumericLogic num = new NumericLogic { tt = text };
            num.initValue(10);
            // A delta that would go under zero (10 - 20) and a negative target are both rejected
            // with one error each, and the text stays at 10.
            num.valueTo(-20, true, main.GetComponent<GameMain>());
            num.valueTo(-5, false, main.GetComponent<GameMain>());
            Run(0.1f, 0.01f);
            Assert.Equal("10", text.text);
            Assert.Equal(2, EngineHost.Logs.FindAll(l => l == "[Error] 数值异常").Count);
        }
    }
}
