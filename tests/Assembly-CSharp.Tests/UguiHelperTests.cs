/*
 * Tests UGUItools helpers and a few related ones against the test engine. They cover buttons built
 * from a texture rect or a prefab, sprites put onto Images, texture loading per path, raycasts
 * over named canvases, per-frame touch states, switching raycast targets, world-to-canvas mapping,
 * lightmap swapping and fitting grid content. Resources come from EngineHost.SetResource or the
 * UiKit paths, and each test starts from SceneTest's fresh scene with statics reset.
 */
using melbeVo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class UguiHelperTests : SceneTest
    {
        static Image MakeImage(string name, GameObject parent = null)
        {
            Image img = new GameObject(name).AddComponent<Image>();
            // With a null parent the image stays at the scene root.
            img.transform.SetParent(parent == null ? null : parent.transform, false);
            return img;
        }

        // A canvas with a raycaster over an image "Hit" on RayLayer, 100x100 at (200, 100).
        static GameObject MakeCanvas()
        {
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();
            Image hit = MakeImage("Hit", canvas);
            hit.transform.localPosition = new Vector3(200, 100, 0);
            hit.gameObject.layer = LayerMask.NameToLayer("RayLayer");
            return canvas;
        }

        [Fact]
        public void ButtonsShowTheirArtAndCallBack()
        {
            GameObject panel = new GameObject("Panel");
            // The prefab is registered under a path, so createButtonByPref can load it.
            EngineHost.SetResource("UiKit/BtnPrefab", new GameObject("Btn").AddComponent<Image>().gameObject);
            GameObject clicked = null, down = null;
            // The texture button takes the path as its name, a sprite cut to the given rect, and a
            // size equal to that rect.
            Button byTex = UGUItools.createButtonByTex("UiKit/btn", new Vector3(10, 20, 0), new Rect(0, 16, 32, 16), panel, go => clicked = go);
            Button byPref = UGUItools.createButtonByPref("UiKit/BtnPrefab", new Vector3(-5, 0, 0), panel, go => down = go);
            Image img = byTex.GetComponent<Image>();
            Assert.Equal("UiKit/btn", byTex.name);
            Assert.Same(panel.transform, byTex.transform.parent);
            Assert.Equal(new Rect(0, 16, 32, 16), img.sprite.rect);
            Assert.Equal(new Vector2(32, 16), img.rectTransform.sizeDelta);
            Assert.Equal(new Vector3(10, 20, 0), byTex.transform.localPosition);
            // A click through the button's UGUIEventListener passes the button's own GameObject to
            // the callback.
            byTex.GetComponent<UGUIEventListener>().OnPointerClick(new PointerEventData(null));
            Assert.Same(byTex.gameObject, clicked);

            Assert.Equal("Btn(Clone)", byPref.name);
            Assert.Same(panel.transform, byPref.transform.parent);
            Assert.Equal(new Vector3(-5, 0, 0), byPref.transform.localPosition);
            ((UGUIBtnListener)byPref).OnPointerDown(new PointerEventData(null));
            Assert.Same(byPref.gameObject, down);
        }

        [Fact]
        public void TexturesAndSpritesGoOntoImages()
        {
            Image full = MakeImage("Full"), part = MakeImage("Part"), plain = MakeImage("Plain");
            plain.transform.localScale = Vector3.one * 2;
            Sprite sprite = UGUItools.loadAssets<Sprite>("UiKit/btn");
            // UiKit/btn is a 64x32 texture. loadSpriteToImg puts it in overrideSprite and sizes
            // the image to match.
            UGUItools.loadSpriteToImg("UiKit/btn", full);
            Sprite cut = UGUItools.addSprite(UGUItools.loadUniqueTex("UiKit/btn"), part, new Rect(8, 0, 16, 8));
            // Without the third argument, addSprite keeps the image's scale of 2.
            UGUItools.addSprite(sprite, plain);
            Assert.Equal(new Rect(0, 0, 64, 32), full.overrideSprite.rect);
            Assert.Equal(new Vector2(64, 32), full.rectTransform.sizeDelta);
            Assert.Same(cut, part.sprite);
            Assert.Equal(new Vector2(16, 8), part.rectTransform.sizeDelta);
            Assert.Same(sprite, plain.sprite);
            Assert.Equal(Vector3.one * 2, plain.transform.localScale);
            // Passing true resets the scale to one and sizes the image to the sprite.
            UGUItools.addSprite(sprite, plain, true);
            Assert.Equal(Vector3.one, plain.transform.localScale);
            Assert.Equal(new Vector2(64, 32), plain.rectTransform.sizeDelta);
        }

        [Fact]
        public void TexturesAreLoadedOncePerPath()
        {
            Assert.Same(UGUItools.loadUniqueTex("UiKit/btn"), UGUItools.loadUniqueTex("UiKit/btn"));
            Assert.Null(UGUItools.loadUniqueTex("UiKit/none"));
            Assert.Null(UGUItools.loadUniqueTex("UiKit/none"));
            // Four calls over two paths leave exactly two log lines mentioning UiKit/.
            Assert.Equal(2, EngineHost.Logs.FindAll(l => l.Contains("----->UiKit/")).Count);
            Assert.Null(UGUItools.loadAssets<Texture2D>(null));
        }

        [Fact]
        public void PointerOverUiByNamesTouchAndLayers()
        {
            GameObject canvas = MakeCanvas();
            new GameObject("Plain").AddComponent<Canvas>();
            Input.mousePosition = new Vector3(200, 100, 0);
            Assert.True(MathFunction.RayOverUI());
            // With names given, a hit counts only on a listed canvas; a name with no canvas, or a
            // canvas without a raycaster, is passed over.
            Assert.True(UGUItools.RayOverUI("Missing", "Plain", "Canvas"));
            Assert.False(MathFunction.RayOverUI("Missing", "Plain"));
            // past the image's right edge
            Input.mousePosition = new Vector3(260, 60, 0);
            Assert.False(UGUItools.RayOverUI(0, "Canvas"));

            // On a mobile platform touch 0 counts, not the mouse.
            Application.isMobilePlatform = true;
            // A default touch sits at the origin and misses the image, even though the mouse still
            // lies over it.
            Input.SetTouches(new Touch());
            Assert.False(UGUItools.RayOverUI(0, "Canvas"));
            Input.SetTouches(new Touch { position = new Vector2(200, 100) });
            Assert.True(UGUItools.RayOverUI(0, "Canvas"));

            // Given layers hold for that call alone.
            Assert.False(UGUItools.RayOverUI(0, "Canvas", "UI"));
            Assert.True(UGUItools.RayOverUI(0, "Canvas"));

            // An inactive canvas is no longer hit.
            canvas.SetActive(false);
            Assert.False(UGUItools.RayOverUI(0, "Canvas"));
        }

        [Fact]
        public void TouchStatesFollowMouseAndFirstTouch()
        {
            string seen = "";
            FrameAction.Register("touch", () => seen += (UGUItools.TouchBegin() ? "B" : "") + (UGUItools.TouchIng() ? "I" : "") + (UGUItools.TouchEnd() ? "E" : "") + ",");
            Input.SetMouseButton(0, true);
            Run(0.04f);
            Input.SetMouseButton(0, false);
            Run(0.02f);
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Stationary, TouchPhase.Ended })
            {
                Input.SetTouches(new Touch { phase = phase });
                Run(0.02f);
            }
            // The mouse's first held frame counts as both begin and held, but a Began touch counts
            // only as begin; Moved and Stationary both count as held.
            Assert.Equal("BI,I,E,B,I,I,E,", seen);
        }

        [Fact]
        public void RaycastEnableForcesOnlyTheNamedTransformOn()
        {
            Image panel = MakeImage("Panel"), keep = MakeImage("Keep", panel.gameObject), inner = MakeImage("Inner", keep.gameObject);
            // Panel is switched off while the named Keep stays on, and Inner under Keep is also
            // left on.
            UGUItools.RaycastEnable(panel.transform, false, "Keep");
            Assert.False(panel.raycastTarget);
            Assert.True(keep.raycastTarget);
            Assert.True(inner.raycastTarget);
        }

        [Fact]
        public void WorldPositionMapsOntoTheCanvas()
        {
            Camera cam = new GameObject("Camera").AddComponent<Camera>();
            RectTransform canvas = new GameObject("Canvas").AddComponent<Canvas>().GetComponent<RectTransform>();
            canvas.sizeDelta = new Vector2(1920, 1080);
            // A point straight ahead of a camera at the origin maps to the canvas centre.
            Assert.Equal(Vector2.zero, UGUItools.WorldPos_To_CanvasPos(canvas, cam, new Vector3(0, 0, 10)));
        }

        [Fact]
        public void SwapSkyReplacesTheFarLightmaps()
        {
            Texture2D a = new Texture2D(4, 4), b = new Texture2D(4, 4), c = new Texture2D(4, 4);
            LightmapSettings.lightmaps = new[] { new LightmapData { lightmapFar = a, lightmapNear = a }, new LightmapData { lightmapFar = a } };
            // The second far texture, c, goes into slot 0 with its near map cleared, and slot 1 is
            // left alone.
            UGUItools.swapSky(new LightMapAssets { lightmapFar = new[] { b, c } }, 1);
            LightmapData[] maps = LightmapSettings.lightmaps;
            Assert.Same(c, maps[0].lightmapFar);
            Assert.Null(maps[0].lightmapNear);
            Assert.Same(a, maps[1].lightmapFar);

            // The array form replaces the far maps in order, starting from slot 0.
            UGUItools.swapSky(new[] { b, c, a });
            maps = LightmapSettings.lightmaps;
            Assert.Same(b, maps[0].lightmapFar);
            Assert.Same(c, maps[1].lightmapFar);
        }

        [Fact]
        public void GridContentFitsItsChildren()
        {
            GameObject content = new GameObject("Content");
            GridLayoutGroup grid = content.AddComponent<GridLayoutGroup>();
            grid.cellSize = new Vector2(100, 50);
            grid.spacing = new Vector2(10, 10);
            grid.padding = new RectOffset { left = 5, right = 5, top = 5, bottom = 5 };
            RectTransform rt = content.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(300, 200);
            for (int i = 0; i < 7; i++)
            {
                new GameObject("Cell").transform.SetParent(content.transform);
            }
            GridTools tools = new GridTools();
            tools.initGrideInfo(content);
            tools.ChangeSize_Vertical();
            // 2 columns fit in 300, so 7 cells take 4 rows: 4 * 50 + 3 * 10 + 10.
            Assert.Equal(new Vector2(300, 240), rt.sizeDelta);
            // The content moves down by half its new height, 120.
            Assert.Equal(-120, rt.localPosition.y);
            // 3 rows fit in 200, so 7 cells take 3 columns: 3 * 100 + 2 * 10 + 10.
            tools.ChangeSize_Horizontal();
            Assert.Equal(330, rt.sizeDelta.x);
            // It moves right by half its new width, 165.
            Assert.Equal(165, rt.localPosition.x);
        }
    }
}
