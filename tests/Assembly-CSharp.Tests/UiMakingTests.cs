/*
 * Tests the UGUItools helpers that build and manage UI objects. They cover instancing prefabs
 * under a parent with or without a reset pose and stretch, finding children by path, making
 * objects and components with chosen anchors, and adding, detaching and destroying children. They
 * also cover the root canvas with its three layer children, the event system, and the cache of
 * canvases looked up by name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class UiMakingTests : UiSceneTest
    {
        [Fact]
        public void PrefabMadeUnderParentAndFound()
        {
            Image panel = Make<Image>("panel");
            panel.rectTransform.sizeDelta = new Vector2(300, 200);
            Image prefab = Make<Image>("win");
            Make<Text>("label", Make<RectTransform>("body", prefab));
            EngineHost.SetResource("ui/win", prefab.gameObject);
            // Passing true twice stretches the copy to fill the 300x200 panel.
            GameObject win = UGUItools.CreateCompByPrefab("ui/win", panel.gameObject, true, true);
            Rect r = win.GetComponent<RectTransform>().rect;
            Assert.True(win.transform.parent == panel.transform && r.width == 300 && r.height == 200);
            Text label = UGUItools.GetChild<Text>(win, "body/label");
            // GetChild and GetChildComponent find the same Text along the path body/label.
            Assert.Same(label, UGUItools.GetChildComponent<Text>(win, "body/label"));
        }

        [Fact]
        public void MakersPoseComponentsAndFit()
        {
            GameObject parent = new GameObject("p");
            parent.transform.localPosition = new Vector3(10, 0, 0);
            parent.transform.localScale = new Vector3(2, 2, 2);
            Image pre = Make<Image>("pre");
            pre.raycastTarget = false;
            pre.transform.localPosition = new Vector3(4, 0, 0);
            EngineHost.SetResource("ui/pre", pre.gameObject);
            // not reset: the local pose kept, or the world pose
            Assert.Equal(4, UGUItools.CreateCompByPrefab(pre.gameObject, parent, false).transform.localPosition.x);
            Assert.Equal(-5, UGUItools.createCompByPrefab<Button>(pre.gameObject, parent, false).transform.localPosition.x);
            // With the default arguments, the copy's pose is reset to zero position and unit
            // scale, and the prefab's raycastTarget false is kept.
            Image c = UGUItools.createCompByPrefab<Image>("ui/pre", parent);
            Assert.False(c.raycastTarget);
            Assert.Equal("(0.00, 0.00, 0.00)(1.00, 1.00, 1.00)", c.transform.localPosition + "" + c.transform.localScale);
            Canvas cv = UGUItools.createCompByName<Canvas>("c", parent, true, true);
            Image im = UGUItools.addCompTo<Image>(UGUItools.createObjTo("o", parent), null, true, true);
            // createCompByName gives an anchorMax.x of 0.5, and addCompTo with true twice gives 1.
            Assert.True(cv.GetComponent<RectTransform>().anchorMax.x == 0.5f && im.rectTransform.anchorMax.x == 1);
        }

        [Fact]
        public void ChildrenAddedDetachedCleaned()
        {
            GameObject holder = new GameObject("h");
            holder.transform.localPosition = new Vector3(100, 0, 0);
            NoticeFlow view = Make<NoticeFlow>("v");
            UGUItools.addChild(view, holder);
            // addChild reparents the view and zeroes its local position, despite the holder
            // sitting at x 100.
            Assert.True(view.transform.parent == holder.transform && view.transform.localPosition.x == 0);
            RectTransform a = Make<RectTransform>("a", view), b = Make<RectTransform>("b", view);
            // Only the child named b is destroyed. A frame must run before the check, because
            // destruction takes effect at the end of the frame.
            UGUItools.CleanChildren(view, "b");
            EngineHost.Frame(0.02f);
            Assert.True(b == null && view.transform.childCount == 1);
            UGUItools.DetachAllChildren(view);
            // DetachAllChildren only unparents: a still exists.
            Assert.True(a.parent == null && a != null);
            Make<RectTransform>("x", holder.transform);
            // Without a name every child goes, the view included.
            UGUItools.CleanChildren(holder.transform);
            EngineHost.Frame(0.02f);
            Assert.True(view == null && holder.transform.childCount == 0);
        }

        [Fact]
        public void RootCanvasLayersEventSystem()
        {
            // The layer children are made by the test, and RootCanvasGo_UP, _MID and _DOWN find
            // them by name.
            Canvas root = UGUItools.createRootCanvas();
            foreach (string n in new[] { "upCanvas", "midCanvas", "downCanvas" })
            {
                Make<RectTransform>(n, root);
            }
            EventSystem es = UGUItools.createRootEventSystem();
            Assert.NotNull(es.GetComponent<StandaloneInputModule>());
            Assert.NotNull(root.GetComponent<GraphicRaycaster>());
            Assert.True(UGUItools.RootCanvas() == root && UGUItools.RootCanvasGo() == root.gameObject);
            Assert.Equal("upCanvas midCanvas downCanvas", UGUItools.RootCanvasGo_UP.name + " " + UGUItools.RootCanvasGo_MID.name + " " + UGUItools.RootCanvasGo_DOWN.name);
        }

        [Fact]
        public void CanvasModeCacheAndMissing()
        {
            Camera cam = Make<Camera>("cam");
            // The world-space canvas picks up the existing camera; the test checks its plane
            // distance and its scaler's dynamic pixels per unit.
            Canvas w = UGUItools.createRootCanvas(RenderMode.WorldSpace, 3, 0, Vector2.one, 0, 0, 50, 100, "World");
            Assert.True(w.worldCamera == cam && w.planeDistance == 0.4f && w.GetComponent<CanvasScaler>().dynamicPixelsPerUnit == 50);
            // found once, then kept until CleanCanvasSign
            Assert.Same(w.gameObject, UGUItools.RootCanvasGo("World"));
            w.name = "Moved";
            // After the first lookup, the canvas is kept and still returned after a rename.
            Assert.Same(w.gameObject, UGUItools.RootCanvasGo("World"));
            UGUItools.CleanCanvasSign();
            // Once CleanCanvasSign clears the cache, lookups by the old name return null and log
            // that nothing was found.
            Assert.True(UGUItools.RootCanvasGo("World") == null && UGUItools.RootCanvas("World") == null);
            Assert.True(Logged("RootCanvasGo not found World") && Logged("RootCanvas not found World"));
        }
    }
}
