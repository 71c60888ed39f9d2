using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cache of downloaded asset bundles, keyed by url and version, so each bundle is fetched once.
/// </summary>
public class AssetBundleManager
{
	private static Dictionary<string, AssetBundle> bundleTable = new Dictionary<string, AssetBundle>();

	private static string GetKey(string url, int version)
	{
		return url + "_" + version;
	}

	// Null when that url and version has not been downloaded.
	public static AssetBundle getAssetBundle(string url, int version)
	{
		AssetBundle bundle;
		if (bundleTable.TryGetValue(GetKey(url, version), out bundle))
		{
			return bundle;
		}
		return null;
	}

	public static IEnumerator downloadAssetBundle(string url, int version)
	{
		string key = GetKey(url, version);
		if (bundleTable.ContainsKey(key))
		{
			yield break;
		}
		WWW w = new WWW(url);
		yield return w;
		// A failed download is not cached, so a later call tries again.
		if (w.error != null)
		{
			Debug.Log("downloadAssetBundle error:" + url + "," + w.error);
			yield break;
		}
		if (w.assetBundle != null)
		{
			bundleTable[key] = w.assetBundle;
		}
	}
}
