using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AssetBundleBuilder;

/// <summary>
/// Downloads one bundle and its direct dependencies into the cache, sharing a single manifest
/// download across overlapping loads.
/// </summary>
public class AssetBundleDownLoader : BaseLoader
{
    /// <summary>
    /// Number of LoadAssetBundle runs currently using manifestWWW; the manifest is released only
    /// when this returns to zero.
    /// </summary>
    int referenceCount;
    WWW manifestWWW;
    /// <summary>
    /// URLs being fetched right now, so a second request for the same target skips its download.
    /// </summary>
    List<string> downloadingWWWs = new List<string>();

    /// <summary>
    /// 初期化
    /// </summary>
    public AssetBundleDownLoader()
    {
    }

    /// <summary>
    /// ロード開始.
    /// </summary>
    /// <param name="assetBundleName"></param>
    public void Load(string assetBundleName)
    {
        StartCoroutine(Loading(assetBundleName));
    }


    /// <summary>
    /// 読み込み中処理
    /// </summary>
    /// <param name="bundleName"></param>
    /// <returns></returns>
    IEnumerator Loading(string bundleName)
    {
        // The name stays in waitList until a request slot is granted.
        waitList.Add(bundleName);

        int requestId = -1;
        yield return StartCoroutine(WaitForGetFreeRequest(bundleName, (int id) =>
        {
            requestId = id;
        }));

        waitList.Remove(bundleName);
        StartCoroutine(LoadAssetBundle(requestId, bundleName));

    }

    /// <summary>
    /// AssetBundleのダウンロード
    /// </summary>
    /// <param name="requestId">リクエストID</param>
    /// <param name="fileName">ターゲットファイル名</param>
    /// <returns></returns>
    IEnumerator LoadAssetBundle(int requestId, string fileName)
    {
        // Waits until Unity's cache is ready and the loader allows loading before any request is
        // made.
        while (!Caching.ready || !CanLoad)
        {
            Debug.Log("AssetBundleDownLoader");
            yield return null;
        }

        string manifestAssetBundleName = AssetBundleUtil.PlatformFolderForAssetBundles;
        string manifestUrl = AssetBundleUtil.PlatformBaseUrl.UrlCombine(manifestAssetBundleName);
        string targetUrl = AssetBundleUtil.PlatformBaseUrl.UrlCombine(fileName);

        // Reuses the manifest download if another run already started it, so the manifest is
        // fetched once per overlapping batch.
        manifestWWW = manifestWWW ?? WWW.LoadFromCacheOrDownload(manifestUrl + ".unity3d", AssetBundleManager.ManifestVersion);
        // Counted before the first yield so a run finishing early cannot unload the manifest while
        // this one still needs it.
        referenceCount++;

        yield return manifestWWW;
        while (!manifestWWW.isDone)
        {
            yield return null;
        }
        if (!string.IsNullOrEmpty(manifestWWW.error))
        {
            // The reference is released before throwing, so a failed manifest is not kept for
            // later loads.
            string manifestError = manifestWWW.error;
            referenceCount--;
            if (referenceCount == 0)
            {
                manifestWWW.Dispose();
                manifestWWW = null;
            }
            ResetOnRequest(fileName);
            throw new Exception("WWW download had an error : " + manifestError);
        }
        AssetBundle manifestBundle = manifestWWW.assetBundle;
        AssetBundleManifest manifest = manifestBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");

        // If the same target is already in flight, this run skips straight to releasing its
        // manifest reference.
        if (!downloadingWWWs.Contains(targetUrl))
        {
            // The manifest hash serves as the cache version, so a bundle is downloaded again only
            // when its hash changes.
            using (var targetWWW = WWW.LoadFromCacheOrDownload(targetUrl, manifest.GetAssetBundleHash(fileName)))
            {
                downloadingWWWs.Add(targetUrl);

                while (!targetWWW.isDone)
                {
                    yield return null;
                }
                if (!string.IsNullOrEmpty(targetWWW.error))
                {
                    downloadingWWWs.Remove(targetUrl);
                    ReleaseManifest(manifestBundle, fileName);
                    throw new Exception("WWW download had an error : " + targetWWW.error);
                }

                // Only direct dependencies are fetched; deeper ones are not walked here.
                string[] dependencies = manifest.GetDirectDependencies(fileName);
                foreach (var dependent in dependencies)
                {
                    string dependentUrl = AssetBundleUtil.PlatformBaseUrl.UrlCombine(dependent);

                    using (var dependentWWW = WWW.LoadFromCacheOrDownload(dependentUrl, manifest.GetAssetBundleHash(dependent)))
                    {
                        downloadingWWWs.Add(dependentUrl);

                        while (!dependentWWW.isDone)
                        {
                            yield return null;
                        }
                        if (!string.IsNullOrEmpty(dependentWWW.error))
                        {
                            downloadingWWWs.Remove(dependentUrl);
                            downloadingWWWs.Remove(targetUrl);
                            ReleaseManifest(manifestBundle, fileName);
                            throw new Exception("WWW download had an error : " + dependentWWW.error);
                        }

                        // Unload(false) frees the bundle and keeps the file in the cache; loaded
                        // assets are not destroyed.
                        dependentWWW.assetBundle.Unload(false);
                        downloadingWWWs.Remove(dependentUrl);
                    }
                }

                targetWWW.assetBundle.Unload(false);
                downloadingWWWs.Remove(targetUrl);
            }
        }

        ReleaseManifest(manifestBundle, fileName);
    }

    /// <summary>
    /// Releases this run's manifest reference and its request slot.
    /// </summary>
    void ReleaseManifest(AssetBundle manifestBundle, string fileName)
    {
        referenceCount--;

        // The last run out releases the manifest bundle and clears the field, so the next load
        // fetches it again.
        if (referenceCount == 0)
        {
            manifestBundle.Unload(false);
            manifestWWW.Dispose();
            manifestWWW = null;
        }

        ResetOnRequest(fileName);
    }
}
