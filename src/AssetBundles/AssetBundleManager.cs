/*
 * Downloads Unity asset bundles one at a time, keeps them with reference counts, and runs load
 * operations that poll until their bundle is ready. setCoroutine and setNative come first;
 * InitManager then builds the base URL and, on its first call only, queues the platform manifest
 * bundle and waits on a manifest operation. LoadAssetBundle queues a WWW for each new bundle and
 * for its manifest dependencies. Updated, called each frame, advances the one active download and
 * files the result as loaded or failed. It then ticks pending operations and drops finished ones.
 * Unloading decrements counts and frees a bundle at zero.
 */
using melbeVo;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles
{
    /// <summary>
    /// All state is static. The private constructor and the instance property give one object, but
    /// all work is done through static members.
    /// </summary>
    public class AssetBundleManager
    {
        /// <summary>
        /// Prefix for every bundle URL, set by InitManager. It ends with the platform name and a
        /// slash, so a bundle name is appended directly.
        /// </summary>
        static string s_BaseDownloadingURL = "";
        /// <summary>
        /// Variant suffixes in order of preference for RemapVariantName; a lower index wins.
        /// </summary>
        static string[] s_ActiveVariants = { };
        /// <summary>
        /// Must be non-null before any non-manifest bundle can be loaded or its dependencies or
        /// variants resolved; this class only reads it.
        /// </summary>
        public static AssetBundleManifest s_AssetBundleManifest = null;
        /// <summary>
        /// Bundles whose download finished, keyed by name. An entry's reference count rises on
        /// repeat loads, and the entry is removed when an unload brings the count to zero.
        /// </summary>
        static Dictionary<string, AssetBundleVO> m_LoadedAssetBundles = new Dictionary<string, AssetBundleVO>();
        /// <summary>
        /// Bundle name to its WWW while queued or downloading. Presence here makes a second load
        /// request return early; DelExist removes and disposes the entry after the download ends.
        /// </summary>
        static Dictionary<string, WWW> m_downloadingAssetBundles = new Dictionary<string, WWW>();
        /// <summary>
        /// Failure text per bundle name, written by DownloadBundler and read by GetBundle and
        /// UnloadAssetBundleInternal. This class adds or overwrites entries but does not remove
        /// them.
        /// </summary>
        static Dictionary<string, string> m_DownloadingErrors = new Dictionary<string, string>();
        /// <summary>
        /// Pending load operations. DelExist calls Update on each one every frame and removes those
        /// that return false.
        /// </summary>
        static List<AssetBundleOP> m_InProgressOperations = new List<AssetBundleOP>();
        /// <summary>
        /// Dependency names, after variant remapping, recorded per bundle by LoadDependencies.
        /// GetBundle checks them before returning a bundle, and UnloadDependencies walks and
        /// deletes them.
        /// </summary>
        static Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>();
        /// <summary>
        /// Dependency bundles already requested, mapped to whether their download has finished. It
        /// stops LoadDependencies from requesting a shared dependency twice. DownloadBundler sets
        /// the flag to true, and the entry goes when the bundle is unloaded.
        /// </summary>
        static Dictionary<string, bool> s_LoadingBundles = new Dictionary<string, bool>();
        /// <summary>
        /// Names waiting to download, in request order; DownloadBundler takes one only when no
        /// download is active.
        /// </summary>
        static Queue<string> mDownloadQueue = new Queue<string>();
        /// <summary>
        /// Names whose download ended this frame, whether it succeeded or failed. DownloadBundler
        /// fills it and DelExist empties it after disposing their WWW entries.
        /// </summary>
        static List<string> mDownloadOKBundles = new List<string>();
        /// <summary>
        /// Turns true when the manifest bundle download is created. Until then Updated does
        /// nothing, so nothing queued makes progress.
        /// </summary>
        static bool s_InitManagerComplete = false;

        /// <summary>
        /// True once the manifest download has started.
        /// </summary>
        public static bool getTostartloading { get { return s_InitManagerComplete; } }
        /// <summary>
        /// Must be called before StartCoroutine, StopCoroutine or InitManager's waits, since they
        /// all call through this runner.
        /// </summary>
        public static void setCoroutine(SCoroutine coroutine)
        {
            mCoroutine = coroutine;
        }
        static SCoroutine mCoroutine = null;
        static Dictionary<string, IEnumerator> mRunningCoroutines = new Dictionary<string, IEnumerator>();
        public static UnityEngine.Coroutine StartCoroutine(IEnumerator routine, string coroutineName = "")
        {
            // Records the routine under its name so StopCoroutine can find it later. An empty
            // name, or one already in use, is not recorded, though the routine still starts; for a
            // duplicate name the first routine stays the one StopCoroutine will stop.
            if (!mRunningCoroutines.ContainsKey(coroutineName) && !string.IsNullOrEmpty(coroutineName))
            {
                mRunningCoroutines.Add(coroutineName, routine);
            }
            return mCoroutine.Begin(routine);
        }

        /// <summary>
        /// 停止协同序列
        /// </summary>
        /// <param name="iEnum"></param>
        /// <param name="coroutineName"></param>
        public static void StopCoroutine(IEnumerator iEnum = null, string coroutineName = "")
        {
            // A null enumerator means stop everything. Otherwise only the name is used to find the
            // routine, and the passed enumerator itself is not compared.
            if (iEnum == null)
            {
                //为空的时候移除掉所有协同序列
                mCoroutine.StopAllCoroutines();
                // Clearing the name table keeps it in step with the runner, which now has no
                // routines.
                mRunningCoroutines.Clear();
                DebugTool.LogWarning("停止了所有的协同序列");
                return;
            }
            IEnumerator curIEnum;
            // Stopping and forgetting by name lets StartCoroutine register the same name again.
            if (mRunningCoroutines.TryGetValue(coroutineName, out curIEnum))
            {
                mCoroutine.Stop(curIEnum);
                mRunningCoroutines.Remove(coroutineName);
                DebugTool.LogYellow("停止指定的协同序列: " + curIEnum);
            }
            else
            {
                DebugTool.LogError("停止协程序列为空,请检查协程序列名称是否对应");
            }
        }
        /// <summary>
        /// The only instance comes from the instance property, which creates it on first read.
        /// </summary>
        AssetBundleManager() { }
        public static AssetBundleManager instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new AssetBundleManager();
                }
                return s_instance;
            }
        }

        static AssetBundleManager s_instance;

        /// <summary>
        /// 从Asset Bundle 中加载一个资源
        /// 使用参数：
        /// assetBundleName: 需要加载的资源所在的assetBundle 的名称
        /// assetName 需要加载的资源的名称
        /// action 需要注意action可能随时调用也有可能永不调用的情况
        /// </summary>
        /// <param name="assetBundleName"></param>
        /// <param name="assetName"></param>
        /// <param name="action"></param>
        /// <returns></returns>

        public static IEnumerator CoroutineLoadAsset(string assetBundleName, string assetName, Type typef, Action<AssetBundleOP> action = null)
        {
            // LoadAssetAsync returns null if creating the operation threw. Then nothing is
            // awaited, and action, if given, receives null.
            AssetBundleOP op = LoadAssetAsync(assetBundleName, assetName, typef);
            if (op != null)
                yield return StartCoroutine(op);
            if (action != null)
                action(op);
        }

        public static IEnumerator CoroutineLoadScene(string sceneBundleName, string sceneName, bool isAdditive)
        {
            // Waits until the level operation finishes; a null operation ends the coroutine at
            // once.
            AssetBundleOP op = LoadLevelAsync(sceneBundleName, sceneName, isAdditive);
            if (op != null)
                yield return StartCoroutine(op);
        }

        /// <summary>
        /// 初始化AssetBundle Manager
        /// </summary>
        /// <returns></returns>
        public static IEnumerator InitManager(string platformName_)
        {
            //2017-7-28 第一步，记录下平台名称。然后获取AssetBundle的资源根路径。
            Utility.m_Platform = platformName_;
            // Utility.m_Platform is stored first because DownloadBundler compares the active
            // bundle name with it to leave that bundle out of progress reports.
            string platformName = Utility.GetPlatformName();
            // Native mode reads bundles from the local streaming-assets folder. Otherwise the
            // address given to setNative is required, and an empty one stops initialization before
            // anything is queued. Example: address A and platform P give the base A/P/.
            if (s_isNative)
            {
                s_BaseDownloadingURL = GetStreamingAssetsPath() + "/" + platformName + "/";
            }
            else
            {
                if (string.IsNullOrEmpty(s_ipAddress))
                {
                    DebugTool.LogError("不允许使用非本地资源打包模式， 需要dll设置了正确的ip模式  " + s_ipAddress);
                    yield break;
                }
                s_BaseDownloadingURL = s_ipAddress + "/" + platformName + "/";
            }

            DebugTool.LogRed("asset bundle 资源路径初始化 " + s_BaseDownloadingURL);

            // Listeners receive the final base URL before the manifest is requested.
            Facade.instance.DispatchEvent(new CEvent(Enum_BundleEvent.BundlerPath.ToString(), new object[] { s_BaseDownloadingURL }));

            #region 获取资源包版本
            // s_bInit makes the manifest load happen once per run. Later InitManager calls only
            // recompute the URL and send the event again.
            if (!s_bInit)
            {

                DebugTool.Log("mAssetBundleIpAddressStr:" + s_ipAddress + "mPlatformName:" + platformName_ + "asset bundle 资源包版本缓存获取开始" + s_isNative.ToString());

                s_bInit = true;
                // This queues the manifest bundle download and returns an operation that is
                // already in the pending list, so Updated drives it even if nothing waits on it.
                var requestOP = LoadManifestInternal(platformName);

                if (requestOP != null)
                {
                    DebugTool.Log("mAssetBundleIpAddressStr:" + s_ipAddress + "mPlatformName:" + platformName_ + "asset bundle 资源包版本缓存获取完成" + s_isNative.ToString());
                    yield return StartCoroutine(requestOP);
                }
            }
            #endregion
        }

        /// <summary>
        /// 获取本地StreamingAssets基本目录
        /// </summary>
        /// <returns></returns>
        static string GetStreamingAssetsPath()
        {
            // When no folder has been assigned, the error is logged and an empty string is
            // returned, so the base URL becomes just the platform name and a slash.
            if (string.IsNullOrEmpty(m_getStreamingAssetPath))
            {
                DebugTool.LogError("本地AssetBundle子包目录未设置，请查看真包模式是否开启");
                return "";
            }
            else
            {
                return m_getStreamingAssetPath;
            }
        }

        #region BundleServerURL 服务器连接地址，加上HttpServer目录，即Platform平台名称
        public static string m_getStreamingAssetPath;
        /// <summary>
        /// Default server root, written to local data when no test server address is stored yet.
        /// </summary>
        static string m_BundleServerURL = "http://192.168.1.190/HttpServer";

        /// <summary>
        /// Reading first seeds local storage with the default when the stored value is empty, then
        /// returns whatever local storage holds.
        /// </summary>
        public static string m_AssetBundleServerURL
        {
            get
            {
                if (string.IsNullOrEmpty(LocalData.GetData(AssetBundlePath.TEST_SERVER_ADDRESS)))
                {
                    LocalData.SaveData(AssetBundlePath.TEST_SERVER_ADDRESS, m_BundleServerURL);
                }
                return LocalData.GetData(AssetBundlePath.TEST_SERVER_ADDRESS);
            }
            set
            {
                LocalData.SaveData(AssetBundlePath.TEST_SERVER_ADDRESS, value);
            }
        }
        #endregion

        static bool s_isNative = false;
        static string s_ipAddress = "";
        /// <summary>
        /// Must run before InitManager, which reads both values to choose between the local folder
        /// and the remote address.
        /// </summary>
        public static void setNative(bool isNative, string ipAddress = "")
        {
            s_isNative = isNative;
            s_ipAddress = ipAddress;
        }

        /// <summary>
        /// 当ab包加载成功以后就会回调这个方法
        /// 获取对应的AssetBundleVO的类的数据回调
        /// </summary>
        /// <param name="assetBundleName"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static AssetBundleVO GetBundle(string assetBundleName, out string error)
        {
            // A recorded download failure returns null with the failure text in error. When there
            // is no failure, TryGetValue leaves error null.
            if (m_DownloadingErrors.TryGetValue(assetBundleName, out error))
            {
                DebugTool.LogError("获取资源失败" + assetBundleName);
                return null;
            }
            AssetBundleVO bundle = null;
            m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
            // A bundle that is not loaded yet, whether still queued or never requested, also
            // returns null with error left null. Callers polling each frame see this until
            // DownloadBundler adds the bundle.
            if (bundle == null)
            {
                DebugTool.LogError("找不到AB包指定名称的AssetBundleVO对象" + assetBundleName);
                return null;
            }
            //2017-06-24 如果当前AssetBundle包要依赖其他的包才能加载到资源
            //那么只要依赖的AssetBundle加载到了，该包也要继续走
            string[] dependencies = null;
            //获取该ab包中依赖其他ab包情况
            if (!m_Dependencies.TryGetValue(assetBundleName, out dependencies))
            {
                // A bundle with no recorded dependencies is returned as soon as it is loaded.
                return bundle;
            }
            for (int i = 0; i < dependencies.Length; i++)
            {
                // Dependencies are checked in order. A failed one ends the check early and still
                // returns the bundle, with error set to that dependency's failure text. A
                // dependency that is merely not loaded returns null so the caller waits. Only when
                // all are loaded does the loop finish.
                var dependency = dependencies[i];
                //如果ab包多个检测到 放回error的资源检查错误信息是否存在在进度汇报列表中
                if (m_DownloadingErrors.TryGetValue(dependency, out error))
                {
                    DebugTool.LogError("加载依赖" + dependency + "有错");
                    return bundle;
                }
                //检测依赖ab的预制体是否加载完毕
                AssetBundleVO bundleDependency = null;
                m_LoadedAssetBundles.TryGetValue(dependency, out bundleDependency);
                if (bundleDependency == null)
                {
                    DebugTool.LogError("找不到依赖" + dependency);
                    return null;
                }
            }

            DebugTool.Log("aa " + assetBundleName + " 获取到malo " + bundle);
            return bundle;
        }

        /// <summary>
        /// 加载asset bundle mainifest 包
        /// </summary>
        /// <returns></returns>
        static AssetBundleLoadManifestOP LoadManifestInternal(string platformName)
        {
            try
            {
                // Starts the manifest bundle download with isLoadingAssetBundleManifest true,
                // which skips the hash lookup and sets s_InitManagerComplete. An exception is
                // logged and the operation is still created.
                LoadAssetBundleInternal(platformName, true);
            }
            catch (Exception exception)
            {
                DebugTool.LogError("不支持带非法字符的关键字查询preProcessCMapFile  原因" + exception);
            }
            // The operation is added to the pending list before it is returned, so DelExist ticks
            // it each frame until its Update returns false.
            var operation = new AssetBundleLoadManifestOP(platformName, "AssetBundleManifest", typeof(AssetBundleManifest));
            m_InProgressOperations.Add(operation);
            return operation;
        }

        /// <summary>
        /// 加载单个AssetBundle包
        /// 值加载一个asset Bundle 的描述文件
        /// 返回值，Asset bundle Manifest描述文件
        /// </summary>
        /// <param name="manifestName"></param>
        /// <returns></returns>
        public static AssetBundleLoadManifestOP LoadManifest(string manifestName)
        {
            // Unlike LoadManifestInternal, this starts no bundle download; it only creates and
            // registers the operation.
            var operation = new AssetBundleLoadManifestOP(manifestName, "AssetBundleManifest", typeof(AssetBundleManifest));
            m_InProgressOperations.Add(operation);
            return operation;
        }
        /// <summary>
        /// 资源包下载进度
        /// </summary>
        public static float totalLocalResLen = 0f;
        /// <summary>
        /// 资源包下载的数量
        /// </summary>
        public static float curAllowResLen = 0f;

        /// <summary>
        /// Guards the one-time manifest load in InitManager.
        /// </summary>
        static bool s_bInit = false;

        /// <summary>
        /// When false, EventHandle sends nothing, so progress messages are suppressed.
        /// </summary>
        public static bool showLoadingProgress = true;

        /// <summary>
        /// Key passed back to listeners in the event sent when the download queue empties.
        /// </summary>
        static string showloadPartKey = "";
        public static CallFn call;
        /// <summary>
        /// Copy of the base URL at the last download request, used only in log text.
        /// </summary>
        static string _mBaseDownloadingURL = "";
        /// <summary>
        /// 是否需要资源昏迷提示框，还是只要资源更新的图片图标就可以的？
        /// </summary>
        public static bool showloadUI = false;
        public static void LoadAllFullAssetsBundlePackage(string partkey = "")
        {
            // Each name goes through LoadAssetBundle, so a bundle already loaded only gets its
            // count raised, and one already queued is skipped.
            showloadPartKey = partkey;

            if (AssetBundleLoadManifestOP.s_fullManifests == null)
            {
                DebugTool.LogError("s_fullManifests为空，资源包加载出现问题...");
                return;
            }
            // The full count becomes the progress denominator even if some names are already
            // loaded and never enter the queue.
            curAllowResLen = AssetBundleLoadManifestOP.s_fullManifests.Length;
            DebugTool.LogYellow("s_fullManifests资源包加载redio" + curAllowResLen);
            for (int i = 0; i < AssetBundleLoadManifestOP.s_fullManifests.Length; i++)
            {
                LoadAssetBundle(AssetBundleLoadManifestOP.s_fullManifests[i]);
            }
        }

        /// <summary>
        /// 加载需要的资源ab包
        /// </summary>
        /// <param name="s_allowedBundleNames"></param>
        public static void LoadAllAssetsBundlePackage(List<string> s_allowedBundleNames = null, string partkey = "")
        {
            showloadPartKey = partkey;

            if (AssetBundleLoadManifestOP.s_fullManifests == null)
            {
                DebugTool.LogError("s_fullManifests为空，资源包加载出现问题...");
                return;

            }
            if (s_allowedBundleNames == null)
            {
                DebugTool.LogError("s_allowedBundleNames为空，请传入需要加载的资源名");
                return;
            }
            if (s_allowedBundleNames != null)
            {
                curAllowResLen = s_allowedBundleNames.Count;
            }

            DebugTool.LogYellow("s_fullManifests资源包加载redio" + curAllowResLen);

            // Order follows the manifest list, not the allowed list; names in the allowed list
            // that the manifest lacks are never requested.
            for (int i = 0; i < AssetBundleLoadManifestOP.s_fullManifests.Length; i++)
            {
                var item = AssetBundleLoadManifestOP.s_fullManifests[i];
                if (s_allowedBundleNames != null && s_allowedBundleNames.Contains(item))
                {
                    LoadAssetBundle(item);
                }
                else
                {
                    DebugTool.LogYellow("不需要加载的资源___" + item);
                }
            }
        }

        /// <summary>
        /// 加载资源包主函数
        /// 加载AssetBund-->加载 AssetBundle Mainifast描述文件
        /// 根据所加载的每个包的Hash128 值来做判断。
        ///  ab 加载完成，加载它所依赖的包
        /// </summary>
        /// <param name="assetBundleName"></param>
        protected static void LoadAssetBundle(string assetBundleName, bool isLoadingAssetBundleManifest = false)
        {
            // Without a manifest there is no hash or dependency data, so only the manifest bundle
            // itself may load.
            if (!isLoadingAssetBundleManifest && s_AssetBundleManifest == null)
            {
                DebugTool.LogError("资源服务器地址没有设定");
                return;
            }
            // LoadAssetBundleInternal returns false only when it has just queued a new download.
            // Only then are dependencies requested, so a bundle already loaded or in flight does
            // not request them again.
            if (!LoadAssetBundleInternal(assetBundleName, isLoadingAssetBundleManifest))
            {
                if (!isLoadingAssetBundleManifest)
                {
                    //检测是否依赖其他包
                    LoadDependencies(assetBundleName);
                }
            }
        }

        /// <summary>
        /// 检测看是否有其他变种的ab包 第一步处理ab.bundle的变种
        /// </summary>
        /// <param name="assetBundleName"></param>
        /// <returns></returns>
        protected static string RemapVariantName(string assetBundleName)
        {
            if (s_AssetBundleManifest == null)
            {
                DebugTool.LogError("当前s_AssetBundleManifest描述文件为空，请检查资源包是否上传完整");
                return "";
            }
            string[] bundlesWithVariant = s_AssetBundleManifest.GetAllAssetBundlesWithVariant();
            string[] split = assetBundleName.Split('.');

            // Picks the variant entry whose part before the first dot matches the request and
            // whose variant comes earliest in s_ActiveVariants. Example: request a.x with active
            // variants {hd, sd}; entries a.sd and a.hd give indices 1 and 0, so a.hd is returned.
            int bestFit = int.MaxValue;
            int bestFitIndex = -1;
            // Loop all the assetBundles with variant to find the best variant.
            for (int i = 0; i < bundlesWithVariant.Length; i++)
            {
                string[] curSplit = bundlesWithVariant[i].Split('.');

                // If current assetBundle with variant is not the right variant skip it
                // Example:
                // [assets/tex/Armor_01.assetbundle,assets/tex/Armor_01.rs] = Wrong
                // [assets/tex/Armor_01.assetbundle,assets/tex/Armor_01.normalmap] = Good
                if (curSplit[0] != split[0])
                {
                    continue;
                }

                int found = System.Array.IndexOf(s_ActiveVariants, curSplit[1]);

                // If there is no active variant found. We still want to use the first
                if (found == -1)
                {
                    // Variants not in the active list rank just below int.MaxValue, so they still
                    // beat the starting value. Because the comparison is strict, the first such
                    // entry is kept unless an active variant appears.
                    found = int.MaxValue - 1;
                }

                if (found < bestFit)
                {
                    bestFit = found;
                    bestFitIndex = i;
                }
            }

            // With no entry sharing the base name, the input comes back unchanged, so bundles
            // without variants pass through.
            if (bestFitIndex != -1)
            {
                return bundlesWithVariant[bestFitIndex];
            }
            else
            {
                return assetBundleName;
            }
        }

        /// <summary>
        /// 加载每个Asset Bundle的资源包
        /// 1、先检测字典资源库中是否存在
        /// 2.如果不存在，查找asset bundle manifest 文件中找出该包的 hash字符串
        /// 3，Unity3d Cache如果有该资源文件就使用，如果没有、就去下载
        /// 加载ab包到开启一个协程的下载对象
        /// 加载描述文件
        /// </summary>
        /// <param name="assetBundleName"></param>
        /// <returns></returns>
        protected static bool LoadAssetBundleInternal(string assetBundleName, bool isLoadingAssetBundleManifest)
        {
            AssetBundleVO bundle = null;
            //先检测是否存在 存在则+1
            m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
            // A loaded bundle only gets its reference count raised; true tells the caller nothing
            // new was queued.
            if (bundle != null)
            {
                bundle.m_ReferencedCount++;
                DebugTool.LogPink("检测到该ab包已经缓存过本地" + assetBundleName + "-1 " + bundle.m_ReferencedCount);
                return true;
            }
            //不存在进行下载加载了

            if (m_downloadingAssetBundles.ContainsKey(assetBundleName))
            {
                // A queued or in-flight name is also reported as true, without a count increase,
                // so neither it nor its dependencies are requested twice.
                DebugTool.LogRed("(单独加载。。。)" + assetBundleName + "该Asset Bundle姑且认为已经正在加载中了。。");
                return true;
            }

            WWW download = null;
            // The URL is the base prefix plus the bundle name; for example, base B/P/ and name ui
            // give B/P/ui.
            string url = s_BaseDownloadingURL + assetBundleName;
            _mBaseDownloadingURL = s_BaseDownloadingURL;

            //加载之前鉴定每个ab是否存在。
            if (isLoadingAssetBundleManifest)
            {
                DebugTool.LogCyan("开始加载资源包Asset bundle 文件名称" + url + "本地Manifest描述文件 存储的资源包名称" + assetBundleName);
                // The manifest bundle is fetched without a hash. Setting s_InitManagerComplete
                // here is what lets Updated start working.
                download = new WWW(url);
                s_InitManagerComplete = true;
            }
            else
            {
                DebugTool.LogCyan("开始加载资源包Asset bundle 文件名称" + url + "本地Manifest描述文件 存储的资源包名称" + assetBundleName);
                // Other bundles use their manifest hash, so Unity's cache serves a matching copy
                // and downloads only when nothing cached matches that hash.
                Hash128 hash128 = s_AssetBundleManifest.GetAssetBundleHash(assetBundleName);
                download = WWW.LoadFromCacheOrDownload(url, hash128);
            }

            // The queue and the download table are filled together, because DownloadBundler needs
            // the WWW stored under the same name it dequeues.
            if (!m_downloadingAssetBundles.ContainsKey(assetBundleName))
            {
                m_downloadingAssetBundles.Add(assetBundleName, download);
                mDownloadQueue.Enqueue(assetBundleName);//载入加载队列
            }
            else
            {
                DebugTool.LogError("重复加载？" + assetBundleName);
            }
            //几个bundle 正在加载中
            DebugTool.LogCyan(m_downloadingAssetBundles.Count + "下载任务" + curAllowResLen+ "该ab包信息获取完成" + assetBundleName);
            // false signals that a new download was queued.
            return false;
        }

        /// <summary>
        /// 根据ab加载依赖其他模块
        /// </summary>
        /// <param name="assetBundleName"></param>
        protected static void LoadDependencies(string assetBundleName)
        {
            if (s_AssetBundleManifest == null)
            {
                DebugTool.LogError("对应该ab包的描述文件尚未获取，请检查资源包是否上传完毕" + assetBundleName);
                return;
            }

            //2017-06-25 获取该ab包所有的依赖
            string[] dependencies = s_AssetBundleManifest.GetAllDependencies(assetBundleName);

            DebugTool.LogPurple("AssetBundleVO bundle尚未获取到,该bundle为" + assetBundleName + "其依赖的长度" + dependencies.Length);
            // GetAllDependencies lists both direct and indirect dependencies, so no recursion is
            // needed. An empty array ends here with no record made, which GetBundle treats as
            // having none.
            if (dependencies.Length == 0)
            {
                return;
            }

            //如果有相应的依赖 开始加载指定依赖
            for (int i = 0; i < dependencies.Length; i++)
            {
                // Names are remapped in place to their chosen variant before being recorded, so
                // loads, checks and unloads all use the remapped names.
                dependencies[i] = RemapVariantName(dependencies[i]);
            }

            // Only the first request for a bundle records its dependencies; a repeat is logged and
            // loads nothing more.
            if (m_Dependencies.ContainsKey(assetBundleName))
            {
                DebugTool.LogError("依赖资源正在加载，请检查是否重复" + assetBundleName + "其依赖的长度" + dependencies.Length);
                return;
            }
            else
            {
                //记录当前ab包依赖生成的ab数量
                m_Dependencies.Add(assetBundleName, dependencies);
                for (int i = 0; i < dependencies.Length; i++)
                {
                    // A dependency already requested for another bundle is not requested again,
                    // and its reference count is not raised for this bundle.
                    if (s_LoadingBundles.ContainsKey(dependencies[i]))
                    {
                        DebugTool.LogError("依赖资源正在加载，请检查是否重复" + assetBundleName + "其依赖的长度" + dependencies.Length + "当前序号" + i);
                    }
                    else
                    {
                        // The return value of the load call is ignored, so a dependency that was
                        // already loaded still gets its count raised; its own dependencies are not
                        // requested from here.
                        DebugTool.LogPurple("checkloading " + assetBundleName + " 正在加载该ab " + dependencies[i] + "其依赖的长度" + dependencies.Length);
                        //加载依赖到缓存
                        LoadAssetBundleInternal(dependencies[i], false);
                        s_LoadingBundles.Add(dependencies[i], false);
                    }
                }
            }
        }
        #region 卸载单个资源包方法
        /// <summary>
        /// 卸载单个资源包方法
        ///是否卸载所依赖的资源包
        ///1默认使用引用资源计数器:使用一次则每次减1，直到最终减到0 ，执行卸载
        ///2如果要强制卸载调整至依赖包时释放，使用releaseDependence设置为true
        /// </summary>
        /// <param name="assetBundleName"></param>
        /// <param name="releaseDependence"></param>
        public static void UnloadAssetBundle(string assetBundleName, bool releaseDependence = false)
        {
            // The named bundle's count drops by one first. With releaseDependence, each recorded
            // dependency also drops by one and the record is removed.
            UnloadAssetBundleInternal(assetBundleName);
            //如果要卸载依赖包 则
            if (releaseDependence)
            {
                UnloadDependencies(assetBundleName);
            }
        }

        /// <summary>
        /// 卸载所依赖的资源包
        /// </summary>
        /// <param name="assetBundleName"></param>
        protected static void UnloadDependencies(string assetBundleName)
        {
            string[] dependencies = null;
            if (!m_Dependencies.TryGetValue(assetBundleName, out dependencies))
            {
                // A bundle with no dependency record has nothing more to release.
                return;
            }
            foreach (var dependency in dependencies)
            {
                UnloadAssetBundleInternal(dependency);
            }
            // Removing the record means a later release call for this bundle does not decrement
            // its dependencies again.
            m_Dependencies.Remove(assetBundleName);
        }

        /// <summary>
        /// 卸载资源包
        /// </summary>
        /// <param name="assetBundleName"></param>
        protected static void UnloadAssetBundleInternal(string assetBundleName)
        {
            // The lookup goes through GetBundle, so a bundle whose dependencies are not all loaded
            // comes back null and is left alone. A failed bundle or failed dependency is only
            // logged, and the count is left unchanged.
            string error;
            //尝试获取包
            AssetBundleVO bundle = GetBundle(assetBundleName, out error);

            //如果存在错误说明无此包
            if (!string.IsNullOrEmpty(error))
            {
                DebugTool.LogError(error + "Assetbundle" + assetBundleName + "-1 " + (bundle != null ? bundle.m_ReferencedCount : 0));
                return;
            }
            if (bundle == null)
            {
                return;
            }
            //不存在则引用次数-1
            if (--bundle.m_ReferencedCount == 0)
            {
                // At zero the bundle leaves both tables, so a later load downloads it again.
                // Unload(false) frees the bundle file but keeps objects already taken from it, and
                // UnloadUnusedAssets then frees what nothing references.
                DebugTool.LogCyan(assetBundleName + ":已无人引用，卸载它->");
                //移除对应该包的映射
                m_LoadedAssetBundles.Remove(assetBundleName);
                s_LoadingBundles.Remove(assetBundleName);
                //ab包的一次卸载
                bundle.m_AssetBundle.Unload(false);

                Resources.UnloadUnusedAssets();
            }
        }
        #endregion
        /// <summary>
        /// 每帧执行一次检查加载队列中的包是否下载完成
        /// </summary>
        public static void Updated()
        {
            /*清除字典中已下载的ab包
             *完成后从字典中移除，下载错误字典
            */
            if (s_InitManagerComplete)
            {
                // Order matters: DownloadBundler fills mDownloadOKBundles during the frame and
                // DelExist consumes it right after, so finished WWW entries are released in the
                // same frame.
                DownloadBundler();
                DelExist(mDownloadOKBundles);
            }
        }

        private static void DownloadBundler()
        {

            // This is the same list object, not a copy; names added here are the ones DelExist
            // disposes.
            List<string> keysToRemove = mDownloadOKBundles;
            // Only one bundle downloads at a time. The next name is dequeued only after the
            // current one is cleared, on success or failure.
            if (string.IsNullOrEmpty(selfDownloadingBundle) && mDownloadQueue.Count > 0)
            {
                selfDownloadingBundle = mDownloadQueue.Dequeue();
                DebugTool.LogCyan("开始下载该ab包" + selfDownloadingBundle + "下载队列剩余数:" + mDownloadQueue.Count);
            }

            WWW download = null;
            // With no active name the lookup fails and the frame does nothing more.
            if (m_downloadingAssetBundles.TryGetValue(selfDownloadingBundle, out download) && download != null)
            {
                int progressPercentNum = (int)(download.progress * 100);

                s_UpdateLoaded = false;
                string updateStr = "";
                // Example: curAllowResLen 10 with 6 names still queued gives 4/10 and a fraction
                // of 0.4. Messages are sent only while the percent is strictly between 0 and 100,
                // and not for the bundle named after the platform.
                if (progressPercentNum > 0 && progressPercentNum < 100 && !selfDownloadingBundle.Equals(Utility.m_Platform))
                {
                    updateStr = string.Format("正在下载第{0}/{1}个资源包---{2} {3}%", curAllowResLen - mDownloadQueue.Count, curAllowResLen, selfDownloadingBundle, progressPercentNum);
                    float updateLenProgress = (curAllowResLen - mDownloadQueue.Count) / curAllowResLen;
                    EventHandle(new object[] { updateStr, updateLenProgress });
                }

                // A failed bundle is recorded in m_DownloadingErrors, so GetBundle returns null
                // for it from then on; a retry that fails again replaces the record. Clearing the
                // current name lets the queue move on.
                if (download.error != null)// the AssetBundle could not be loaded
                {
                    m_DownloadingErrors[selfDownloadingBundle] = string.Format("加载Asset Bundle {0} 失败!!! 地址: {1} 原因: {2} ", selfDownloadingBundle, download.url, download.error);
                    keysToRemove.Add(selfDownloadingBundle);
                    DebugTool.LogError("下载进度" + " Downloading "

                    + selfDownloadingBundle + ": URL: "

                    + download.url

                    + ",Path: " + _mBaseDownloadingURL
                    + ",下载队列剩余数:" + mDownloadQueue.Count);

                    selfDownloadingBundle = "";

                }
                else if (download.isDone)
                {
                    // A finished download without an AssetBundle is a failure too. It is recorded
                    // the same way and its WWW disposed at once.
                    if (download.assetBundle == null)
                    {
                        //true downloaded but not loaded
                        m_DownloadingErrors[selfDownloadingBundle] = string.Format("加载Asset Bundle {0} 失败!!!原因： Bundle填写的路径有问题，或者资源在本地不存在", selfDownloadingBundle);
                        keysToRemove.Add(selfDownloadingBundle);
                        DebugTool.LogWhite("Downloading Successful!! Not Loaded "

                        + selfDownloadingBundle + ": URL: "

                        + download.url

                        + ",Path: " + _mBaseDownloadingURL
                        + ",下载队列剩余数:" + mDownloadQueue.Count);

                        selfDownloadingBundle = "";
                        download.Dispose();
                    }
                    else
                    {
                        //1加载到了loadedassetsbundle中，true downloaded and loaded
                        m_LoadedAssetBundles.Add(selfDownloadingBundle, new AssetBundleVO(download.assetBundle));
                        // Listing the name lets DelExist drop the download entry, so a later
                        // request finds the loaded copy instead of the in-flight check.
                        keysToRemove.Add(selfDownloadingBundle);
                        // Only dependencies have an entry in s_LoadingBundles; their flag now
                        // records that the download finished.
                        if (s_LoadingBundles.ContainsKey(selfDownloadingBundle))
                        {
                            s_LoadingBundles[selfDownloadingBundle] = true;
                        }
                        DebugTool.LogPurple("Downloading Successful"
                        + selfDownloadingBundle + ": URL: "
                        + download.url

                        + ",Path: " + _mBaseDownloadingURL
                          + ",下载队列剩余数:" + mDownloadQueue.Count);

                        // An empty queue after this bundle means the batch is done, and listeners
                        // get the part key. This event is sent directly, so it goes out even when
                        // showLoadingProgress is false.
                        if (mDownloadQueue.Count < 1)
                        {

                            DebugTool.LogRed("资源更新已经完成--显示广告" + showloadPartKey);
                            Facade.instance.DispatchEvent(new CEvent(Enum_BundleEvent.BundlerDownloading.ToString(), new object[] {
                                showloadPartKey
                            }));

                        }

                        // s_UpdateLoaded becomes true only on the frame the last queued bundle
                        // finishes, and the next frame with an active download resets it.
                        // checkABloaded therefore reports that single moment.
                        if (mDownloadQueue.Count < 1 && s_InitManagerComplete && !LoadingScene.isloadingScene && selfDownloadingBundle != Utility.m_Platform)
                        {
                            s_UpdateLoaded = true;
                            // The index wraps before the increment, so across completions it takes
                            // the values 0, 1, 2, 0 at this point.
                            s_WaitStrIndex %= WaitStrs.Length;
                            EventHandle(new object[] { "资源准备中", false });
                            s_WaitStrIndex++;

                        }

                        // Clearing the active name lets the next frame dequeue the following
                        // bundle.
                        selfDownloadingBundle = "";
                        download.Dispose();
                    }
                }
            }
        }

        #region 进度汇报
        static int s_WaitStrIndex = 0;
        /// <summary>
        /// Routes every progress report through the one showLoadingProgress check.
        /// </summary>
        static void EventHandle(object[] data)
        {
            if (showLoadingProgress)
            {
                Facade.instance.DispatchEvent(new CEvent(Enum_BundleEvent.BundlerDownloading.ToString(), data));
            }
        }
        #endregion
        /// <summary>
        /// 除下载列表中已经下载的包
        /// </summary>
        /// <param name="list"></param>
        static void DelExist(List<string> list)
        {
            // Each name listed here has its download entry removed and disposed. A name with no
            // entry is skipped. The list is then emptied, so a bundle loaded again keeps its entry.
            for (int i = 0; i < list.Count; i++)
            {
                string currentItem = list[i];
                if (m_downloadingAssetBundles.ContainsKey(currentItem))
                {
                    WWW tmpCur = m_downloadingAssetBundles[currentItem];
                    DebugTool.LogBlue("[DownloadComplete]下载完成remove" + currentItem);
                    m_downloadingAssetBundles.Remove(currentItem);
                    if (tmpCur != null)
                    {
                        tmpCur.Dispose();
                    }
                }
            }
            list.Clear();
            // The index advances only when an operation stays, so RemoveAt does not skip the
            // element that shifts into slot i. Operations are ticked after downloads are filed, so
            // one whose bundle finished this frame can find it in the loaded table.
            for (int i = 0; i < m_InProgressOperations.Count;)
            {
                if (!m_InProgressOperations[i].Update())
                {
                    m_InProgressOperations.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }
        static bool s_UpdateLoaded = false;//当前更新是否加载完毕。
        static string selfDownloadingBundle = "";
        static string[] WaitStrs = { "资源准备中.", "资源准备中..", "资源准备中..." };

        public static bool checkABloaded()
        {
            return s_UpdateLoaded;
        }
        #region 加载资源

        /// <summary>
        /// The operation is registered before it is returned, so it progresses through Updated
        /// whether or not a coroutine waits on it. A constructor exception is logged and null is
        /// returned.
        /// </summary>
        public static AssetBundleOP LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            AssetBundleOP operation = null;
            try
            {
                //对加载的资源进行包裹方便日后的引用计数
                operation = new AssetBundleLoadAssetFullOP(assetBundleName, assetName, type);
                m_InProgressOperations.Add(operation);
            }
            catch (Exception exception)
            {
                DebugTool.LogError("不支持带非法字符的关键字查询preProcessCMapFile 原因" + exception);
            }
            return operation;
        }

        public static AssetBundleOP LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            // Same pattern for scenes: isAdditive is passed to the operation, and a failed
            // construction gives null.
            AssetBundleOP operation = null;
            try
            {
                operation = new AssetBundleLoadLevelOP(assetBundleName, levelName, isAdditive);
                m_InProgressOperations.Add(operation);
            }
            catch (Exception exception)
            {
                DebugTool.LogError("不支持带非法字符的关键字查询preProcessCMapFile 原因" + exception);
            }
            return operation;
        }
        #endregion
    }
}
