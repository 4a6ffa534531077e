/*
 * Loads the bundle manifest asset and, once its request finishes, stores it in
 * AssetBundleManager.s_AssetBundleManifest. It also keeps the full bundle list in s_fullManifests
 * and records the list's length as totalLocalResLen.
 */
using UnityEngine;

namespace AssetBundles
{
    public class AssetBundleLoadManifestOP : AssetBundleLoadAssetFullOP
    {
        public static string[] s_fullManifests;

        public AssetBundleLoadManifestOP(string bundleName, string assetName, System.Type type) : base(bundleName, assetName, type)
        {
        }

        public override bool Update()
        {
            // Runs the asset load until it has started a request, then waits on that request.
            if (m_abRequest == null)
            {
                // Calling the base only while no request exists stops it from starting a new
                // LoadAssetAsync on every call.
                base.Update();
            }

            if (m_abRequest != null && m_abRequest.isDone)
            {
                AssetBundleManager.s_AssetBundleManifest = GetAsset<AssetBundleManifest>();

                // When no manifest comes back, the list and count keep their old values and Update
                // still returns false.
                if (AssetBundleManager.s_AssetBundleManifest != null)
                {

                    s_fullManifests = AssetBundleManager.s_AssetBundleManifest.GetAllAssetBundles();

                    DebugTool.LogPurple(m_AssetBundleName + " 资源包几个资源需要加载  长度： " + s_fullManifests.Length);
                    AssetBundleManager.totalLocalResLen = s_fullManifests.Length;

                }
                return false;
            }
            else
            {
                return true;

            }
        }

    }
}
