/*
 * Loads a scene held in an asset bundle, either additively through SceneManager.LoadSceneAsync or
 * as a single scene through SceneLoadMgr.GotoScene. Update returns true while the bundle is not
 * yet available and then starts the load. IsDone reads the flag set by SceneLoadMgr's callback or
 * the additive request's isDone. GetAsset yields default, since a scene has no asset to hand back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using melbeVo;

namespace AssetBundles
{
    public class AssetBundleLoadLevelOP : AssetBundleOP
    {
        protected bool m_IsAdditive;
        protected string m_DownloadingError;
        protected bool m_SceneLoaded;

        public AssetBundleLoadLevelOP(string assetbundleName, string levelName, bool isAdditive)
        {
            m_AssetBundleName = assetbundleName;
            m_LevelName = levelName;
            m_IsAdditive = isAdditive;
        }

        public override bool Update()
        {
            // Once the additive request exists, Update returns false. A single load returns false
            // at once, and SceneLoadMgr's callback then marks it done.
            if (m_levlRequest != null)
            {
                DebugTool.LogCyan("  m_levlRequest is null " + m_AssetBundleName + "    " + m_LevelName);

                return false;
            }

            bool result = false;

            AssetBundleVO bundle = AssetBundleManager.GetBundle(m_AssetBundleName, out m_DownloadingError);
            if (bundle != null)
            {
                // The additive path returns true on the call that creates the request, and later
                // calls take the early return above.
                if (m_IsAdditive)
                {
                    m_levlRequest = SceneManager.LoadSceneAsync(m_LevelName, LoadSceneMode.Additive);
                    result = true;
                }
                else
                {
                    //0910 修改启用异步加载
                    SceneLoadMgr.instance.GotoScene(m_LevelName, delegate ()
                    {
                        DebugTool.LogPurple("   场景加载完成  " + m_LevelName);
                        m_SceneLoaded = true;
                    });
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        public override bool IsDone()
        {
            // The single-scene path never sets m_levlRequest, so this flag is its only way to
            // report done.
            if (m_SceneLoaded)
                return true;
            // An additive load counts as done only when no download error string was recorded and
            // its request has finished.
            if (m_levlRequest == null || m_DownloadingError != null)
                return false;

            return m_levlRequest.isDone;
        }

        public override T GetAsset<T>()
        {
            return default(T);
        }
    }
}
