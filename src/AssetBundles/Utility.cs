using UnityEngine;

namespace AssetBundles
{
	/// <summary>
	/// Class that holds the platform whose AssetBundles are loaded.
	/// </summary>
	public class Utility
	{
		/// <summary>
		/// Set by AssetBundleManager.InitManager; null until then. The platform's manifest bundle
		/// is named after it.
		/// </summary>
		internal static string m_Platform=null;

		/// <summary>
		/// Gets the platform InitManager set.
		/// </summary>
		/// <returns>The platform name.</returns>
		internal static string GetPlatformName()
		{
			return m_Platform;
		}
	}
}
