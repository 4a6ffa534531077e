/*
 * Loads assets, scenes and data tables out of asset bundles that the shared scene-test base writes
 * to disk. Each test first writes the bundle files and starts the bundle manager against a local
 * manifest, usually through Download. It then starts manager coroutines and advances the engine
 * with Run or EngineHost.Frame. Finally it asserts on the results and on logged messages. Then
 * wraps a coroutine so a test can tell the moment it has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using melbeVo;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BundleLoadTests : SceneTest
    {
        // Writes the bundle, starts the manager with it in the manifest and downloads it.
        void Download(string bundle, params string[] entries)
        {
            // Bundles sit under the same "Linux" folder that StartLocalBundles is pointed at.
            WriteBundle("Linux/" + bundle, entries);
            StartLocalBundles("Linux", bundle);
            AssetBundleManager.LoadAllFullAssetsBundlePackage();
            // 0.04 s of frames lets the queued download finish before the caller asserts.
            Run(0.04f);
        }

        [Fact]
        public void LoadsAssets()
        {
            // asked for while ui and its dependency are still on their way
            WriteBundle("Linux/ui", "hello.txt", "hi", "click.wav", "");
            WriteBundle("Linux/common", "x", "");
            // Manifest entries read as "name: dependency", so ui lists common as its dependency.
            StartLocalBundles("Linux", "ui: common", "common");
            AssetBundleManager.LoadAllAssetsBundlePackage(new List<string> { "ui" });
            AssetBundleOP got = null;
            // Asset names are given without an extension, so "hello" finds the hello.txt entry
            // written above.
            AssetBundleManager.StartCoroutine(AssetBundleManager.CoroutineLoadAsset("ui", "hello", typeof(TextAsset), op => got = op), "");
            AudioClip clip = null;
            // UGUItools takes the asset type as a generic argument and hands the asset itself to
            // the callback, not an operation object.
            UGUItools.LoadAssetByAssetBundle<AudioClip>("ui", "click", c => clip = c);
            // Both requests complete within 0.1 s, even though they were issued before the bundles
            // had downloaded.
            Run(0.1f);
            Assert.Equal("hi", got.GetAsset<TextAsset>().text);
            Assert.Equal("click", clip.name);
        }

        [Fact]
        public void AssetLoadErrors()
        {
            Download("ui", "hello.txt", "hi");
            bool called = false;
            // An empty asset name is logged at once, before any frame runs, and the callback is
            // not invoked.
            UGUItools.LoadAssetByAssetBundle<TextAsset>("ui", "", t => called = true);
            Assert.True(Logged("[Error] cant not load resource from asset bundle = ui"));
            // A name missing from the bundle is only reported once frames have run.
            UGUItools.LoadAssetByAssetBundle<TextAsset>("ui", "nope", t => called = true);
            AssetBundleOP got = null;
            // With an empty name, CoroutineLoadAsset still calls back, but the operation it passes
            // holds a null asset.
            AssetBundleManager.StartCoroutine(AssetBundleManager.CoroutineLoadAsset("ui", "", typeof(TextAsset), op => got = op), "");
            Run(0.06f);
            Assert.True(Logged("[Error] LoadAssetByAssetBundle not found :nope"));
            Assert.False(called);
            Assert.True(Logged("[Error] Invalid assetName ()"));
            Assert.Null(got.GetAsset<TextAsset>());
        }

        [Fact]
        public void LoadsScenes()
        {
            // The scene entry is written as Level1.unity and requested below as Level1.
            Download("scenes", "Level1.unity", "");
            GameObject kept = new GameObject("kept");
            // DontRemove marks kept so that it survives the non-additive load later, while gone
            // has no marker.
            kept.AddComponent<DontRemove>();
            GameObject gone = new GameObject("gone");
            bool done = false;
            // Passing true for this first load leaves the existing objects in place, which is why
            // gone is still alive afterwards.
            AssetBundleManager.StartCoroutine(Then(AssetBundleManager.CoroutineLoadScene("scenes", "Level1", true), () => done = true), "");
            // A single frame is not enough: the scene is not loaded yet and done is still false.
            EngineHost.Frame(0.02f);
            Assert.False(done);
            Assert.Empty(EngineHost.LoadedScenes);
            Run(0.04f);
            Assert.True(done);
            Assert.Equal(new[] { "Level1" }, EngineHost.LoadedScenes);
            Assert.False(gone == null);

            done = false;
            // With false the load goes through LoadingScene, so isloadingScene is true one frame
            // in and false the next.
            AssetBundleManager.StartCoroutine(Then(AssetBundleManager.CoroutineLoadScene("scenes", "Level2", false), () => done = true), "");
            EngineHost.Frame(0.02f);
            Assert.True(LoadingScene.isloadingScene);
            EngineHost.Frame(0.02f);
            Assert.False(LoadingScene.isloadingScene);
            Run(0.04f);
            Assert.True(done);
            Assert.Equal(new[] { "Level2" }, EngineHost.LoadedScenes);
            // The non-additive load destroyed gone but kept the DontRemove object and the base's
            // main object.
            Assert.True(gone == null);
            Assert.False(kept == null || main == null);
            Assert.True(Logged("场景加载完成  Level2"));
        }

        /// <summary>
        /// Yielding the inner enumerator runs it to completion before after() is called, so done
        /// flips only once the load has finished.
        /// </summary>
        static IEnumerator Then(IEnumerator routine, Action after)
        {
            yield return routine;
            after();
        }

        [Fact]
        public void LoadsDataTableFromBundle()
        {
            // A JSON array of rows, where id "7" becomes the lookup key.
            Download("data", "items.json", "[{\"id\":\"7\",\"name\":\"bow\"}]");
            List<object> events = new List<object>();
            // Collects the payloads of every BundlerDownloading event, in order.
            Facade.instance.AddEventListener(Enum_BundleEvent.BundlerDownloading.ToString(), e => events.AddRange(e.data));
            // A table name that is absent from the bundle logs an error, and the valid load
            // started beside it still succeeds.
            AssetBundleManager.StartCoroutine(DataBase.LoadData<ItemRow>("data", "nope"), "");
            AssetBundleManager.StartCoroutine(DataBase.LoadData<ItemRow>("data", "items"), "");
            Run(0.1f);
            // ready is only set by ItemRow.InitData, so it shows InitData ran on the loaded row.
            Assert.True(DataBase.GetData<ItemRow>("7").ready);
            Assert.Equal("bow", DataBase.GetData<ItemRow>("7").name);
            // Exactly one progress event arrives, carrying a message and the fraction 1.0 for the
            // one table that loaded.
            Assert.Equal(new object[] { "加载数据表数据 items", 1.0f }, events);
            Assert.True(Logged("[Error] 数据库文件加载失败 nope 在 data"));
        }
    }
}
