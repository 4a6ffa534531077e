/*
 * Tests Scroller, which turns its object about z when the pointer is dragged. Mouse and Touch
 * drive the test Input, frames run through SceneTest.Run, and the transform's euler z and the
 * field rt are checked. The tests cover mouse and touch drags, wheel input with its bounds, and
 * presses that are ignored over the login or bind canvas.
 */
using melbeVo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ScrollerTests : SceneTest
    {
        /// <summary>
        /// Places the mouse at height y, with button 0 held or released.
        /// </summary>
        static void Mouse(float y, bool pressed)
        {
            Input.mousePosition = new Vector3(0, y, 0);
            Input.SetMouseButton(0, pressed);
        }

        static void Touch(float y, TouchPhase phase)
        {
            // Replaces every current touch with a single touch at height y.
            Input.SetTouches(new Touch { position = new Vector2(0, y), phase = phase });
        }

        [Fact]
        public void DragTurnsTheObjectAfterReleaseInItsDirection()
        {
            Scroller s = new GameObject("column").AddComponent<Scroller>();
            Run(0.1f);
            Mouse(100, true);
            Run(0.1f);
            // While the button is held nothing turns yet: the turn is expected only after release.
            Assert.Equal(0f, s.transform.eulerAngles.z);
            // The drag is 300 px upward; the turn eases out, to about 4 degrees at 0.4 s and 10 to
            // 12 by 0.9 s, and then stops.
            Mouse(400, false);
            Run(0.4f);
            float half = s.transform.eulerAngles.z;
            Run(0.5f);
            float end = s.transform.eulerAngles.z;
            Run(0.5f);
            Assert.InRange(half, 3f, 5f);
            Assert.InRange(end, 10f, 12f);
            Assert.Equal(end, s.transform.eulerAngles.z);

            // touch 0 on a mobile platform, dragged down
            Application.isMobilePlatform = true;
            Touch(400, TouchPhase.Began);
            Run(0.02f);
            Touch(300, TouchPhase.Moved);
            Run(0.08f);
            // A downward touch drag turns the object back, leaving rt between 0.5 and 2.
            Touch(100, TouchPhase.Ended);
            Run(0.02f);
            Input.SetTouches();
            Run(1f);
            // back by about the same turn
            Assert.InRange(s.rt, 0.5f, 2f);

            // a slow mouse drag, 10 px a frame from 100 to 400, is followed frame by frame
            Application.isMobilePlatform = false;
            float from = s.rt;
            // Thirty-one frames move the mouse from 100 to 400 in steps of 10 px.
            for (int i = 0; i <= 30; i++)
            {
                Mouse(100 + 10 * i, true);
                EngineHost.Frame(0.02f);
            }
            Mouse(400, false);
            Run(1.5f);
            // speed over the drag's last 0.3 s; from the press it would turn about 2.5
            Assert.InRange(s.rt - from, 0.3f, 1.2f);

            bool fired = false;
            // The test expects that destroying the Scroller cancels the timer registered under
            // EventsMgr.Ex_unRegist, so its callback never runs.
            TimerMgr.Register(EventsMgr.Ex_unRegist, 0.1f, () => fired = true);
            Object.Destroy(s.gameObject);
            Run(0.2f);
            Assert.False(fired);
        }

        [Fact]
        public void WheelDuringDragMovesTheAngleWithinBounds()
        {
            GameObject column = new GameObject("column");
            column.transform.localRotation = Quaternion.Euler(0, 0, 30);
            Scroller s = column.AddComponent<Scroller>();
            // The object starts at 30 degrees, and -40 is the lower end reachable by wheel.
            s.destinationAngle = -40;
            Shader had = Shader.Find("Unlit/Texture");
            Material m = new Material(had);
            new GameObject("base2").AddComponent<MeshRenderer>().sharedMaterial = m;
            Mouse(100, true);
            Run(0.1f);
            // Pressing alone keeps the starting angle.
            Assert.Equal(30f, column.transform.eulerAngles.z, 3);
            // found again by name
            Assert.True(m.shader != had && m.shader.name == "Unlit/Texture");
            Input.SetAxis("Mouse ScrollWheel", 2);
            Run(0.1f);
            Assert.InRange(s.rt, 32f, 40f);
            Input.SetAxis("Mouse ScrollWheel", 50);
            Run(2f);
            // A large wheel value drives rt to the upper bound of 90 without passing it.
            Assert.InRange(s.rt, 89.99f, 90f);
            Input.SetAxis("Mouse ScrollWheel", -50);
            Run(2f);
            Assert.InRange(s.rt, -40f, -39.99f);
            // The lower bound -40 shows as 320 in euler angles.
            Assert.Equal(320f, column.transform.eulerAngles.z, 2);
        }

        [Fact]
        public void PressOverTheLoginOrBindCanvasIsIgnored()
        {
            Scroller s = new GameObject("column").AddComponent<Scroller>();
            GameObject canvas = new GameObject("login");
            canvas.AddComponent<GraphicRaycaster>();
            Image image = canvas.AddComponent<Image>();
            image.rectTransform.sizeDelta = new Vector2(1000, 1000);
            // An image on RayLayer under a GraphicRaycaster covers the pointer, and the same drag
            // is tried with the canvas named login and then bind.
            canvas.layer = LayerMask.NameToLayer("RayLayer");
            foreach (string name in new[] { "login", "bind" })
            {
                canvas.name = name;
                Mouse(100, true);
                Run(0.1f);
                Mouse(400, false);
                Run(1f);
                // A press over either canvas leaves rt at 0.
                Assert.Equal(0f, s.rt);
            }
        }
    }
}
