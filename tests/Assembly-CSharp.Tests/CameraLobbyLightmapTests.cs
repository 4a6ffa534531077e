/*
 * Tests the battle camera's easing toward a target, the lobby's start event, and the merging of a
 * prefab's lightmaps into the scene's lightmap list. Info and Prefab build RendererInfo entries
 * and MyPrefabLightmapData components by hand. Run then lets their startup code apply the maps
 * before the tests read LightmapSettings.lightmaps and the renderer indices.
 */
using melbeVo;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CameraLobbyLightmapTests : SceneTest
    {
        [Fact]
        public void BattleCameraEasesBehindAndAboveTheTarget()
        {
            BattleCamera cam = new GameObject("Main Camera").AddComponent<BattleCamera>();
            cam.setTargetPos(new Vector3(10, 0, 5));
            Run(0.02f);
            // a tenth of the way at deltaTime 0.02 and speed 5
            Assert.Equal("(1.30, 342.00, 0.00)", cam.transform.eulerAngles.ToString());
            // After 3 s the easing has settled on the final angles.
            Run(3f);
            Assert.Equal("(13.00, 180.00, 0.00)", cam.transform.eulerAngles.ToString());
            // rotation (13, -180) turns back into (0, sin 13, cos 13), times 1.8; then 0.5 up
            Assert.Equal("(10.00, 0.90, 6.75)", cam.transform.position.ToString());
        }

        [Fact]
        public void LobbyStartDispatchesGameStart()
        {
            int got = 0;
            Facade.instance.AddEventListener(EventsMgr.Ex_SceneLobby_GameStart, e => got++);
            new GameObject("lobby").AddComponent<SceneAlive>();
            // Nothing is dispatched when the component is added; the event fires once frames run,
            // exactly once.
            Assert.Equal(0, got);
            Run(0.1f);
            Assert.Equal(1, got);
        }

        static RendererInfo Info(int index, float offset)
        {
            // The z of lightmapOffsetScale carries the offset the tests check after the merge,
            // while x and y scale stay 1.
            return new RendererInfo { renderer = new GameObject("r").AddComponent<MeshRenderer>(), lightmapIndex = index, lightmapOffsetScale = new Vector4(1, 1, offset, 0) };
        }

        MyPrefabLightmapData Prefab(Texture2D[] fars, Texture2D[] nears, params RendererInfo[] infos)
        {
            MyPrefabLightmapData p = new GameObject("prefab").AddComponent<MyPrefabLightmapData>();
            p.m_LightmapFars = fars;
            p.m_LightmapNears = nears;
            p.m_RendererInfo = infos;
            return p;
        }

        [Fact]
        public void PrefabLightmapsJoinTheSceneOnStart()
        {
            Texture2D scene = new Texture2D(4, 4), far = new Texture2D(4, 4), near = new Texture2D(4, 4);
            LightmapSettings.lightmaps = new[] { new LightmapData { lightmapFar = scene } };
            RendererInfo r0 = Info(0, 0.5f), r1 = Info(1, 0.25f);
            // The prefab's far maps are far and scene; scene is already slot 0 of the scene list,
            // so only far, with near, is added as slot 1.
            MyPrefabLightmapData asset = Prefab(new[] { far, scene }, new[] { near }, r0, r1);
            r0.renderer.transform.SetParent(asset.transform, false);
            r1.renderer.transform.SetParent(asset.transform, false);
            EngineHost.SetResource("shed", asset.gameObject);
            // The prefab is registered as a resource and instantiated, so infos refers to the
            // copy's renderers.
            RendererInfo[] infos = ((GameObject)Object.Instantiate(Resources.Load("shed"))).GetComponent<MyPrefabLightmapData>().m_RendererInfo;
            Run(0.1f);
            LightmapData[] maps = LightmapSettings.lightmaps;
            Assert.Equal(2, maps.Length);
            Assert.Same(far, maps[1].lightmapFar);
            Assert.Same(near, maps[1].lightmapNear);
            // r0 pointed at prefab slot 0 (far), which is now scene slot 1; r1 pointed at prefab
            // slot 1 (scene), which already is scene slot 0, and it keeps its 0.25 offset.
            Assert.Equal(1, infos[0].renderer.lightmapIndex);
            Assert.Equal(0, infos[1].renderer.lightmapIndex);
            Assert.Equal(0.25f, infos[1].renderer.lightmapScaleOffset.z);
            // the prefab asset's own renderers are left as they were
            Assert.Equal(-1, r0.renderer.lightmapIndex);
        }

        [Fact]
        public void IdentyReappliesOneFarMapAndNoRenderersLeaveTheScene()
        {
            Texture2D a = new Texture2D(4, 4), b = new Texture2D(4, 4);
            RendererInfo r0 = Info(0, 0), r1 = Info(1, 0);
            MyPrefabLightmapData p = Prefab(new[] { a, b }, new Texture2D[0], r0, r1);
            // A second prefab with a single far map runs alongside the first.
            Prefab(new[] { new Texture2D(4, 4) }, new Texture2D[0]);
            Run(0.1f);
            Assert.Equal(1, r1.renderer.lightmapIndex);
            // After identy is changed to 0 on a component that has already started, the list stays
            // at two maps and r1 is remapped to 0.
            p.identy = 0;
            Run(0.1f);
            Assert.Equal(2, LightmapSettings.lightmaps.Length);
            Assert.Equal(0, r1.renderer.lightmapIndex);
            // started with identy 1: slot 1's far and near maps go together
            Texture2D near1 = new Texture2D(4, 4);
            Prefab(new[] { new Texture2D(4, 4), new Texture2D(4, 4) }, new[] { new Texture2D(4, 4), near1 }, Info(0, 0)).identy = 1;
            Run(0.1f);
            // The new pair is appended as slot 2.
            Assert.Same(near1, LightmapSettings.lightmaps[2].lightmapNear);
        }
    }
}
