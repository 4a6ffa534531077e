using UnityEngine;

namespace AssetBundles
{
	/// <summary>
	/// Class that holds the configured output path for AssetBundles.
	/// </summary>
	public class Utility
	{
		/// <summary>
		/// Null until assigned elsewhere; GetPlatformName returns it unchanged, so callers may
		/// receive null.
		/// </summary>
		internal static string AssetBundlesOutputPath=null;

		/// <summary>
		/// Gets the configured AssetBundle output path.
		/// </summary>
		/// <returns>The AssetBundle output path.</returns>
		internal static string GetPlatformName()
		{
			return AssetBundlesOutputPath;
		}
	}
}
