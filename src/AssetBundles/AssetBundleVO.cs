/*
 * Pairs a loaded AssetBundle with a reference count that starts at one.
 */
using UnityEngine;

namespace AssetBundles
{
	public class AssetBundleVO
	{
		public AssetBundle m_AssetBundle;
		public int m_ReferencedCount;

		public AssetBundleVO(AssetBundle assetBundle)
		{
			m_AssetBundle = assetBundle;
			m_ReferencedCount = 1;
		}
	}
}
