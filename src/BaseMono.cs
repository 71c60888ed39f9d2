/*
 * Base MonoBehaviour that loads asset bundles and scenes as coroutines. Each bundle loader first
 * asks AssetBundleManager for the bundle and downloads it only when none comes back. It then loads
 * the named asset from the bundle. Textures go onto a UITexture, and CSV text assets are parsed
 * into the caller's Hashtable by Helper.LoadCsv. DownLoadBags walks ResUpdate.AssetResList and
 * waits for each download before starting the next. The async field keeps the AsyncOperation of
 * the last LoadAsync call.
 */
using UnityEngine;
using System;
using System.Collections;

public class BaseMono : MonoBehaviour
{
    protected AsyncOperation async;
    protected Bag mBag;

    protected IEnumerator LoadTextureFromAssetBundle(UITexture tex, Vector3 scale, string url, int version, string assetName)
    {
        AssetBundle bundle = AssetBundleManager.getAssetBundle(url, version);
        if (!bundle)
        {
            yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url, version));
            bundle = AssetBundleManager.getAssetBundle(url, version);
            // StartCoroutine runs LoadTexAsync up to its first yield at once, so the texture is
            // already assigned when this returns, even though it is not awaited.
            StartCoroutine(LoadTexAsync(bundle, assetName, typeof(Texture), tex, scale));
        }
        else
        {
            StartCoroutine(LoadTexAsync(bundle, assetName, typeof(Texture), tex, scale));
        }
    }

    private IEnumerator LoadTexAsync(AssetBundle bundle, string assetName, Type type, UITexture tex, Vector3 scale)
    {
        tex.mainTexture = bundle.Load(assetName) as Texture;
        // Resetting the scale to one means the on-screen size comes only from the widget's width
        // and height set below.
        tex.transform.localScale = Vector3.one;
        // A zero scale keeps the texture's own pixel size. Otherwise x and y become width and
        // height, truncated: (128.7, 64, 0) gives 128 by 64.
        if (scale == Vector3.zero)
        {
            tex.MakePixelPerfect();
        }
        else
        {
            tex.width = (int)scale.x;
            tex.height = (int)scale.y;
        }
        yield return null;
    }

    protected IEnumerator LoadTextAssetFromAssetBundle<T>(Hashtable hashTable, string url, int version, string assetName, int keyType) where T : BaseEntity, new()
    {
        AssetBundle bundle = AssetBundleManager.getAssetBundle(url, version);
        if (!bundle)
        {
            yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url, version));
            bundle = AssetBundleManager.getAssetBundle(url, version);
            // The CSV load is awaited, so code yielding on this coroutine resumes after
            // hashTable is filled.
            yield return StartCoroutine(LoadTextAssetAsync<T>(bundle, assetName, typeof(TextAsset), hashTable, keyType));
        }
        else
        {
            yield return StartCoroutine(LoadTextAssetAsync<T>(bundle, assetName, typeof(TextAsset), hashTable, keyType));
        }
    }

    /// <summary>
    /// The type argument filters the asset load. keyType is passed unchanged to Helper.LoadCsv.
    /// </summary>
    private IEnumerator LoadTextAssetAsync<T>(AssetBundle bundle, string assetName, Type type, Hashtable hashTable, int keyType = 1) where T : BaseEntity, new()
    {
        AssetBundleRequest request = bundle.LoadAsync(assetName, type);
        yield return request;
        // If the loaded asset is not a TextAsset, the as-cast yields null and that null is what
        // LoadCsv receives.
        Helper.LoadCsv<T>(request.asset as TextAsset, hashTable, keyType);
    }

    protected void LoadSceneAsync(string sceneName)
    {
        StartCoroutine(LoadAsync(sceneName));
    }

    protected IEnumerator LoadAsync(string sceneName)
    {
        Debug.Log("LoadSceneAsync" + sceneName);
        async = Application.LoadLevelAsync(sceneName);
        yield return async;
    }

    protected IEnumerator DownLoad(string url, int version)
    {
        yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url, version));
    }

    protected IEnumerator DownLoadBags(string url)
    {
        string down_url = string.Empty;
        Debug.Log("ResUpdate.AssetResList" + ResUpdate.AssetResList.Count);
        foreach (DictionaryEntry di in ResUpdate.AssetResList)
        {
            string bagName = (string)di.Key;
            Bag bag = (Bag)di.Value;
            // mBag and Loading.mbagName are overwritten on every pass, so while a download runs
            // they name the bag being fetched.
            mBag = bag;
            string secondDir = Helper.GetAssetBundleSecondDir();
            // The bundle address is the base url, then the second directory, then the bag name
            // plus ".unity3d"; a bag "ui" ends in "ui.unity3d".
            down_url = url + secondDir + bagName + ".unity3d";
            Loading.mbagName = bagName;
            yield return StartCoroutine(DownLoad(down_url, bag.version));
        }
    }
}
