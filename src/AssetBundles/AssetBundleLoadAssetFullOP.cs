/*
 * Loads one named asset of a given type from an asset bundle as an asynchronous operation. Update
 * asks AssetBundleManager for the bundle on each call and returns true while it is unavailable or
 * an error is reported. Once the bundle is available, Update starts LoadAssetAsync and returns
 * false. IsDone reports true only after a request exists, no error string is set and that request
 * has finished.
 */
using UnityEngine;
using System;

namespace AssetBundles
{
    public class AssetBundleLoadAssetFullOP : AssetBundleOP
    {
        protected string m_DownloadingError;
        protected System.Type m_Type;

        public AssetBundleLoadAssetFullOP(string bundleName, string assetName, System.Type type)
        {
            m_AssetBundleName = bundleName;
            m_AssetName = assetName;
            m_Type = type;

            // Only a null or empty asset name is reported, and the operation is built anyway.
            if (string.IsNullOrEmpty(assetName))
            {
                DebugTool.LogError("Invalid assetName (" + m_AssetName + ") and/or type (" + m_Type + ") and/or bundleName (" + m_AssetBundleName + ")");
            }
        }

        public override bool Update()
        {
            AssetBundleVO bundle = AssetBundleManager.GetBundle(m_AssetBundleName, out m_DownloadingError);

            if (bundle != null && string.IsNullOrEmpty(m_DownloadingError))
            {
                try
                {
                    // Each call that finds the bundle starts a new request and replaces any
                    // earlier one.
                    m_abRequest = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
                }
                catch (Exception ex)
                {
                    DebugTool.LogError(" 有报错  " + ex.Message + "   (" + m_AssetName + ") and/or type (" + m_Type + ") and/or bundleName (" + m_AssetBundleName + ")");
                }

                // False is returned after an attempt even when LoadAssetAsync threw, because the
                // exception is only logged.
                return false;
            }
            else
            {
                return true;
            }
        }

        public override bool IsDone()
        {
            if (m_abRequest == null || m_DownloadingError != null)
                return false;

            return m_abRequest.isDone;
        }
    }
}
