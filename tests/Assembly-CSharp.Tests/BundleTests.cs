/*
 * Covers the bundle manager's start-up, its download queue, reference-counted unloading and named
 * coroutines. The constructor subscribes to the BundlerPath event, so m_path records the base path
 * the manager reports. AssertManifest then checks that path together with the loaded manifest.
 * Start-up is tested from local files, from an HttpListener serving the same files over loopback,
 * and in its error cases. Each test drives frames with Run or EngineHost.Frame and inspects
 * bundles through Get.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using AssetBundles;
using melbeVo;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BundleTests : SceneTest
    {
        /// <summary>
        /// Stays null until a BundlerPath event is dispatched, which StartErrors uses to show that
        /// start-up never got that far.
        /// </summary>
        string m_path;

        public BundleTests()
        {
            Facade.instance.AddEventListener(Enum_BundleEvent.BundlerPath.ToString(), e => m_path = (string)e.data[0]);
        }

        static AssetBundleVO Get(string name)
        {
            string error;
            // The error string is discarded here; tests that need it call GetBundle directly.
            return AssetBundleManager.GetBundle(name, out error);
        }

        void AssertManifest(string basePath)
        {
            // The reported path is the base followed by the platform folder and a trailing slash,
            // for example Dir + "/Linux/".
            Assert.Equal(basePath + "/Linux/", m_path);
            Assert.NotNull(AssetBundleManager.s_AssetBundleManifest);
            // The manifest "a: b", "b" names two bundles, so the full list is a then b and
            // totalLocalResLen comes to 2.
            Assert.Equal(new[] { "a", "b" }, AssetBundleLoadManifestOP.s_fullManifests);
            Assert.Equal(2f, AssetBundleManager.totalLocalResLen);
        }

        [Fact]
        public void StartsFromLocalFiles()
        {
            StartLocalBundles("Linux", "a: b", "b");
            AssertManifest(Dir);
        }

        [Fact]
        public void StartErrors()
        {
            // Without setNative(true), start-up refuses and logs an error, so no path event fires
            // and loading never starts.
            AssetBundleManager.StartCoroutine(AssetBundleManager.InitManager("Linux"), "");
            Run(0.1f);
            Assert.True(Logged("[Error] 不允许使用非本地资源打包模式"));
            Assert.Null(m_path);
            Assert.False(AssetBundleManager.getTostartloading);

            // Native mode is set with the streaming path at Dir, but no Linux manifest bundle was
            // written, so loading the manifest bundle itself fails.
            AssetBundleManager.setNative(true);
            AssetBundleManager.m_getStreamingAssetPath = Dir;
            AssetBundleManager.StartCoroutine(AssetBundleManager.InitManager("Linux"), "");
            Run(0.1f);
            string error;
            Assert.Null(AssetBundleManager.GetBundle("Linux", out error));
            Assert.StartsWith("加载Asset Bundle Linux 失败", error);
            Assert.Null(AssetBundleManager.s_AssetBundleManifest);
        }

        [Fact]
        public void StartsFromBundleServer()
        {
            // The manifest bundle is named after the platform folder and holds an
            // AssetBundleManifest entry with the same "a: b\nb" text as the local setup.
            WriteBundle("Linux/Linux", "AssetBundleManifest", "a: b\nb");
            // Binding to port 0 lets the OS pick a free port; the listener is stopped straight
            // away so HttpListener can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add(url + "/");
                server.Start();
                Task.Run(() =>
                {
                    // GetContext blocks until a request arrives; each request is answered with the
                    // file at that path under Dir.
                    while (server.IsListening)
                    {
                        HttpListenerContext c = server.GetContext();
                        byte[] bytes = File.ReadAllBytes(Dir + c.Request.Url.AbsolutePath);
                        c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        c.Response.Close();
                    }
                });
                AssetBundleManager.m_AssetBundleServerURL = url;
                // setNative(false, url) makes start-up fetch from the server URL instead of local
                // files.
                AssetBundleManager.setNative(false, AssetBundleManager.m_AssetBundleServerURL);
                AssetBundleManager.StartCoroutine(AssetBundleManager.InitManager("Linux"), "");
                // Run stays inside the using block so the server is still listening for every
                // request start-up makes.
                Run(0.1f);
            }
            // The reported base path is now the server URL rather than Dir.
            AssertManifest(url);
        }

        [Fact]
        public void DownloadsQueuedBundlesWithTheirDependencies()
        {
            foreach (string name in new[] { "a", "b", "c" })
            {
                WriteBundle("Linux/" + name, "x", name);
            }
            // a depends on b, and c stands alone.
            StartLocalBundles("Linux", "a: b", "b", "c");
            List<object> events = new List<object>();
            Facade.instance.AddEventListener(Enum_BundleEvent.BundlerDownloading.ToString(), e => events.AddRange(e.data));

            // zz is not in the manifest and does not stop a and b from loading; "part" is the
            // label passed through to the progress event.
            AssetBundleManager.LoadAllAssetsBundlePackage(new List<string> { "a", "zz" }, "part");
            // After one frame nothing is loaded yet and checkABloaded reports false; the second
            // frame finishes a together with its dependency b.
            EngineHost.Frame(0.02f);
            Assert.Null(Get("a"));
            Assert.False(AssetBundleManager.checkABloaded());
            EngineHost.Frame(0.02f);
            Assert.True(AssetBundleManager.checkABloaded());
            // The downloading event carries the label, a status message and false.
            Assert.Equal(new object[] { "part", "资源准备中", false }, events);
            Assert.NotNull(Get("a"));
            Assert.NotNull(Get("b"));
            // c was not requested, so the partial load leaves it alone.
            Assert.Null(Get("c"));

            AssetBundleManager.LoadAllFullAssetsBundlePackage("all");
            EngineHost.Frame(0.02f);
            Assert.NotNull(Get("c"));
            // The full load sends its own event, and the new label is the fourth collected item.
            Assert.Equal("all", events[3]);
        }

        [Fact]
        public void DownloadErrors()
        {
            // Before start-up there is no full manifest list, so the call only logs an error.
            AssetBundleManager.LoadAllFullAssetsBundlePackage();
            Assert.True(Logged("[Error] s_fullManifests为空"));
            WriteBundle("Linux/a", "x", "a");
            // c exists but is not a valid bundle, and b is never written, so both of them fail.
            File.WriteAllText(Dir + "/Linux/c", "no zip");
            StartLocalBundles("Linux", "a: b", "b", "c");
            // A null name list is rejected with a logged error.
            AssetBundleManager.LoadAllAssetsBundlePackage(null);
            Assert.True(Logged("[Error] s_allowedBundleNames为空"));

            AssetBundleManager.LoadAllFullAssetsBundlePackage();
            Run(0.1f);
            // a still loads although its dependency b failed, and GetBundle on a reports b's
            // failure through its error output.
            Assert.Null(Get("b"));
            Assert.Null(Get("c"));
            string error;
            Assert.NotNull(AssetBundleManager.GetBundle("a", out error));
            Assert.StartsWith("加载Asset Bundle b 失败", error);
            // queued again, b fails again and the queue goes on to c
            AssetBundleManager.LoadAllFullAssetsBundlePackage();
            Run(0.1f);
            // Two matching log lines, one for each run.
            Assert.Equal(2, EngineHost.Logs.FindAll(l => l.Contains("Not Loaded c")).Count);
        }

        [Fact]
        public void UnloadCountsReferences()
        {
            foreach (string name in new[] { "a", "b", "c" })
            {
                WriteBundle("Linux/" + name, "x", name);
            }
            StartLocalBundles("Linux", "a: b", "b", "c");
            List<string> ac = new List<string> { "a", "c" };
            // a and c are requested twice; the second request needs no frames because the bundles
            // are already loaded.
            AssetBundleManager.LoadAllAssetsBundlePackage(ac);
            Run(0.06f);
            AssetBundleManager.LoadAllAssetsBundlePackage(ac);

            // After one plain unload a and b remain; a second unload, here with true, removes a
            // together with its dependency b.
            AssetBundleManager.UnloadAssetBundle("a");
            Assert.NotNull(Get("a"));
            Assert.NotNull(Get("b"));
            AssetBundleManager.UnloadAssetBundle("a", true);
            Assert.Null(Get("a"));
            Assert.Null(Get("b"));
            // c likewise needs two unloads to match its two loads.
            AssetBundleManager.UnloadAssetBundle("c");
            AssetBundleManager.UnloadAssetBundle("c");
            Assert.Null(Get("c"));
            // Unloading a name that is not loaded logs an error.
            AssetBundleManager.UnloadAssetBundle("zz");
            Assert.True(Logged("[Error] 找不到AB包指定名称的AssetBundleVO对象zz"));

            // After a full unload the same names can be loaded again.
            AssetBundleManager.LoadAllAssetsBundlePackage(ac);
            Run(0.06f);
            Assert.NotNull(Get("c"));
            Assert.NotNull(Get("a"));
        }

        [Fact]
        public void NamedCoroutines()
        {
            int x = 0, y = 0;
            IEnumerator rx = Tick(() => x++), ry = Tick(() => y++);
            // Coroutines are registered under a name, and StopCoroutine needs that same name to
            // find them.
            AssetBundleManager.StartCoroutine(rx, "x");
            AssetBundleManager.StartCoroutine(ry, "y");
            Run(0.04f);
            AssetBundleManager.StopCoroutine(rx, "x");
            // ry is not registered under "nope", so an error is logged and ry keeps running.
            AssetBundleManager.StopCoroutine(ry, "nope");
            Assert.True(Logged("[Error] 停止协程序列为空"));
            Run(0.04f);
            // The counts suggest the first step runs as soon as a coroutine starts, giving three
            // steps in 0.04 s; x stops at 3 while y takes two more.
            Assert.Equal(3, x);
            Assert.Equal(5, y);
            // StopCoroutine with no arguments stops y as well, so it stays at 5.
            AssetBundleManager.StopCoroutine();
            Run(0.04f);
            Assert.Equal(5, y);
        }

        /// <summary>
        /// Never ends on its own: it calls step once per resume until it is stopped.
        /// </summary>
        static IEnumerator Tick(System.Action step)
        {
            while (true)
            {
                step();
                yield return null;
            }
        }
    }
}
