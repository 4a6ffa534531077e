/*
 * Switches scenes asynchronously: GotoScene raises a global loading flag and runs loadScene on the
 * coroutine host kept by AssetBundleManager. That routine waits for the single-mode load to
 * finish, clears the flag, then calls the optional callback.
 */
using System.Collections;
using AssetBundles;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace melbeVo
{
    /// <summary>
    /// 场景加载中标记
    /// </summary>
    public class LoadingScene
    {
        public static bool isloadingScene = false;
    }

    /// <summary>
    /// 场景切换
    /// </summary>
    public class SceneLoadMgr
    {
        public static SceneLoadMgr instance = new SceneLoadMgr();

        public void GotoScene(string sceneName, CallBack onLoaded)
        {
            LoadingScene.isloadingScene = true;
            AssetBundleManager.StartCoroutine(loadScene(sceneName, onLoaded));
        }

        IEnumerator loadScene(string sceneName, CallBack onLoaded)
        {
            yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
            // The flag is cleared before the callback, so a callback that calls GotoScene again
            // sets it back and it stays raised.
            LoadingScene.isloadingScene = false;
            if (onLoaded != null)
            {
                onLoaded();
            }
        }
    }

    /// <summary>
    /// 资源服务器地址的本地存储键
    /// </summary>
    public class AssetBundlePath
    {
        public const string TEST_SERVER_ADDRESS = "TEST_SERVER_ADDRESS";
    }
}
