/*
 * Tests AutoTextFit, the typed message box: Box builds an Image background holding a Text with the
 * component wired to it, and each test calls UpdateMSG and then runs frames through SceneTest.Run.
 * It checks the typed text, the background's sizeDelta, the confirm and close buttons and the
 * box's visibility at set times. With 0 as the second argument the box is sized from its text;
 * with 1 the parts are placed inside a fixed titled panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Adds a maker for UI objects on top of SceneTest's fresh scene, shared by the UI test
    /// classes.
    /// </summary>
    public abstract class UiSceneTest : SceneTest
    {
        // a new object under parent, carrying T
        protected static T Make<T>(string n, Component parent = null) where T : Component
        {
            GameObject go = new GameObject(n);
            if (parent != null)
            {
                // With worldPositionStays false, the new object keeps its default local pose under
                // the parent instead of a compensating world pose.
                go.transform.SetParent(parent.transform, false);
            }
            return go.AddComponent<T>();
        }
    }

    public class MessageBoxTests : UiSceneTest
    {
        // a box as a scene holds it: an Image over a Text carrying AutoTextFit
        static AutoTextFit Box(Image bg)
        {
            Text text = Make<Text>("label", bg);
            AutoTextFit fit = text.gameObject.AddComponent<AutoTextFit>();
            // InitData gets the Text before bgs[0] is assigned, so bgs must already have at least
            // one slot by this point.
            fit.InitData(text);
            fit.bgs[0] = bg;
            return fit;
        }

        [Fact]
        public void SmallBoxTypesSizesAndHides()
        {
            Image bg = Make<Image>("msgBox");
            AutoTextFit fit = Box(bg);
            fit.confirmBtn = Make<RectTransform>("ok", bg);
            int ended = 0;
            // The end callback only counts its calls, so the test can check that it runs exactly
            // once.
            fit.UpdateMSG("Hello", 0, endCall: () => ended++);
            // Three frames of 0.02 s type only two characters, and the confirm button stays hidden
            // while typing goes on.
            Run(0.06f);
            Assert.Equal("He", fit.GetComponent<Text>().text);
            Assert.False(fit.confirmBtn.gameObject.activeSelf);
            Run(0.14f);
            // "Hello": 35 * 1.2 wide, 14 * 1.4 + 50 high
            Assert.Equal("(42.00, 69.60)", bg.rectTransform.sizeDelta.ToString());
            Assert.True(fit.confirmBtn.gameObject.activeSelf);
            // The end callback has run a second after typing finished while the box is still
            // shown; the box hides one second later.
            Run(1);
            Assert.True(ended == 1 && bg.gameObject.activeSelf);
            Run(1);
            Assert.False(bg.gameObject.activeSelf);
        }

        [Fact]
        public void SmallBoxCapsOrFixesWidthOrKeepsSize()
        {
            Image wide = Make<Image>("a"), now = Make<Image>("b"), kept = Make<Image>("c");
            AutoTextFit b = Box(now), c = Box(kept);
            // Seventy characters give the capped width of 450, checked only after 1.5 s because
            // typing the long text takes longer.
            Box(wide).UpdateMSG(new string('x', 70), 0);
            // Passing false gives the same 450 width even to a two-character text.
            b.UpdateMSG("Hi", 0, false);
            // Passing true twice leaves the background at 100x100, the size a new RectTransform
            // starts with.
            c.UpdateMSG("Hi", 0, true, true);
            Run(0.1f);
            Assert.True(b.GetComponent<Text>().text == "Hi" && c.GetComponent<Text>().text == "Hi");
            Assert.Equal("(450.00, 64.00)", now.rectTransform.sizeDelta.ToString());
            Assert.Equal("(100.00, 100.00)", kept.rectTransform.sizeDelta.ToString());
            Run(1.4f);
            Assert.Equal("(450.00, 64.00)", wide.rectTransform.sizeDelta.ToString());
        }

        [Fact]
        public void TitledBoxPlacesPartsStaysAndResets()
        {
            Image top = Make<Image>("msgPanel");
            RectTransform big = Make<RectTransform>("msgBox_big", top);
            AutoTextFit fit = Box(Make<Image>("bg", top));
            fit.close = Make<RectTransform>("close", big);
            fit.confirmBtn = Make<RectTransform>("ok", big);
            fit.close.sizeDelta = new Vector2(60, 60);
            fit.confirmBtn.sizeDelta = new Vector2(100, 40);
            fit.UpdateMSG("Hello", 1);
            Run(0.06f);
            // from a box of 480x320
            Assert.Equal("(222.00, 142.00)", fit.close.anchoredPosition.ToString());
            Assert.Equal("(0.00, -128.00)", fit.confirmBtn.anchoredPosition.ToString());
            Assert.False(fit.confirmBtn.gameObject.activeSelf);
            // After three seconds the confirm button is shown and the panel is still up, unlike
            // the small box, which hides itself.
            Run(3);
            Assert.True(fit.confirmBtn.gameObject.activeSelf && top.gameObject.activeSelf);
            Text text = fit.GetComponent<Text>();
            text.CrossFadeAlpha(0, 0.3f, false);
            top.CrossFadeAlpha(0, 0.3f, false);
            // reset brings both the text and the top panel back to full alpha at once, even in the
            // middle of a fade.
            fit.reset();
            Assert.True(text.canvasRenderer.GetAlpha() == 1 && top.canvasRenderer.GetAlpha() == 1);
        }
    }
}
