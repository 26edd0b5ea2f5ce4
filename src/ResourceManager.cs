/*
 * Caches assets loaded through Resources in static dictionaries, one per asset kind, keyed by
 * path. Each kind has a synchronous loader that fills its cache on a miss and a coroutine that
 * polls a ResourceRequest each frame, stores the result in the same dictionary and then calls
 * back; either path warms the cache for the other. Entries live until Clear, across all callers
 * and scenes.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
/// <summary>
/// リソースマネージャ
/// 重たいロードを非同期＆キャッシュで実現
/// </summary>
public class ResourceManager : MonoBehaviour
{
    /// <summary>
    /// キャッシュオブジェクト参照リスト
    /// </summary>
    private static Dictionary<string, UnityEngine.Object> loadedUnityObjects
        = new Dictionary<string, UnityEngine.Object>();
    /// <summary>
    /// キャッシュオブジェクト参照リスト
    /// </summary>
    private static Dictionary<string, GameObject> loadedObjects
        = new Dictionary<string, GameObject>();
    /// <summary>
    /// キャッシュテクスチャ2D参照リスト
    /// </summary>
    private static Dictionary<string, Texture2D> loadedTextures
        = new Dictionary<string, Texture2D>();
    /// <summary>
    /// キャッシュスプライト参照リスト
    /// </summary>
    private static Dictionary<string, Sprite> loadedSprites
        = new Dictionary<string, Sprite>();
    /// <summary>
    /// キャッシュスクリプタブルオブジェクト参照リスト
    /// </summary>
    private static Dictionary<string, ScriptableObject> loadedScript
        = new Dictionary<string, ScriptableObject>();
    /// <summary>
    /// キャッシュコントローラー参照リスト
    /// </summary>
    private static Dictionary<string, AnimatorOverrideController> loadedController
        = new Dictionary<string, AnimatorOverrideController>();
    /// <summary>
    /// スクリプタブルオブジェクトをロードして参照を返す(非同期キャッシュ)
    /// </summary>
    /// <typeparam name="T">スクリプトの型</typeparam>
    /// <param name="path">データパス</param>
    /// <returns>スクリプトのデータ</returns>
    public static T Load<T>(string path) where T : ScriptableObject
    {
        // A missing asset caches null, and later calls return that null without retrying until
        // Clear. The key is the path alone, so asking for a different T on a cached path yields
        // null from the as cast.
        if (!loadedScript.ContainsKey(path))
        {
            loadedScript.Add(path, Resources.Load<T>(path));
        }
        return loadedScript[path] as T;
    }

    /// <summary>
    /// Must be driven as a coroutine; on a cache hit the callback runs within the first step,
    /// without waiting a frame.
    /// </summary>
    public static IEnumerator LoadAsync<T>(string path, GameObject baseObj, Action<T> loadedEvent) where T : ScriptableObject
    {
        // Two coroutines started for the same uncached path both pass this check while loading,
        // and the later one then stores the same asset again under the key.
        if (!loadedScript.ContainsKey(path))
        {
            ResourceRequest resReq = null;
            resReq = Resources.LoadAsync<T>(path);

            // Yields one frame per check until the request completes.
            while (!resReq.isDone)
            {
                yield return null;
            }

            loadedScript[path] = resReq.asset as T;
        }

        // baseObj only gates the callback: Unity's == treats a destroyed GameObject as null, so
        // the callback is skipped when its owner was destroyed during the load.
        if (baseObj != null && loadedEvent != null)
        {
            loadedEvent(loadedScript[path] as T);
        }
    }
    /// <summary>
    /// One cache serves every T, so the same path requested as two types returns the first-loaded
    /// object, or null when the cast fails.
    /// </summary>
    public static T LoadObject<T>(string path) where T : UnityEngine.Object
    {
        if (!loadedUnityObjects.ContainsKey(path))
        {
            loadedUnityObjects.Add(path, Resources.Load<T>(path));
        }
        return loadedUnityObjects[path] as T;
    }
    /// <summary>
    /// オブジェクトを同期読みで返す(非同期キャッシュ)
    /// </summary>
    /// <param name="path">読み込みパス</param>
    /// <returns>オブジェクト</returns>
    public static GameObject LoadObject(string path)
    {
        // Separate from loadedUnityObjects, so a path loaded through both LoadObject overloads is
        // loaded and cached twice.
        if (!loadedObjects.ContainsKey(path))
        {
            loadedObjects.Add(path, Resources.Load<GameObject>(path));
        }
        return loadedObjects[path];
    }

    /// <summary>
    /// オブジェクトを非同期で取得する
    /// </summary>
    /// <param name="path">読み込みパス</param>
    /// <param name="baseObj">ベースにするゲームオブジェクト</param>
    /// <param name="loadedEvent">読み込み完了時のイベント</param>
    /// <returns>イテレータ</returns>
    public static IEnumerator LoadObjectAsync(string path, GameObject baseObj, Action<GameObject> loadedEvent)
    {

        if (!loadedObjects.ContainsKey(path))
        {
            ResourceRequest resReq = null;
            resReq = Resources.LoadAsync<GameObject>(path);

            while (!resReq.isDone)
            {
                yield return null;
            }

            // A failed load stores null here, which later calls return as a cache hit.
            loadedObjects[path] = resReq.asset as GameObject;
        }

        if (baseObj != null && loadedEvent != null)
        {
            loadedEvent(loadedObjects[path]);
        }
    }

    /// <summary>
    /// テクスチャを同期読みで取得する(非同期キャッシュ)
    /// </summary>
    /// <param name="path">読み込みパス</param>
    /// <returns>テクスチャ2D参照</returns>
    public static Texture2D LoadTexture(string path)
    {
        if (!loadedTextures.ContainsKey(path))
        {
            loadedTextures.Add(path, Resources.Load<Texture2D>(path));
        }
        return loadedTextures[path];
    }

    /// <summary>
    /// テクスチャを非同期読みで取得する
    /// </summary>
    /// <param name="path">読み込みパス</param>
    /// <param name="baseObj">ベースにするゲームオブジェクト</param>
    /// <param name="loadedEvent">読み込みが完了した時に呼ばれる</param>
    /// <returns>イテレータ</returns>
    public static IEnumerator LoadTextureAsync(string path, GameObject baseObj, Action<Texture2D> loadedEvent)
    {

        // Shares loadedTextures with LoadTexture, so after either finishes the other hits the
        // cache.
        if (!loadedTextures.ContainsKey(path))
        {
            ResourceRequest resReq = null;
            resReq = Resources.LoadAsync<Texture2D>(path);

            while (!resReq.isDone)
            {
                yield return null;
            }

            loadedTextures[path] = resReq.asset as Texture2D;
        }

        if (baseObj != null && loadedEvent != null)
        {
            loadedEvent(loadedTextures[path]);
        }
    }

    /// <summary>
    /// スプライトを同期読みで返す(非同期キャッシュ)
    /// </summary>
    /// <param name="path">読み込みパス</param>
    /// <returns>スプライト参照</returns>
    public static Sprite LoadSprite(string path)
    {
        // Keyed by plain path, while LoadSprites uses a path+name key in the same dictionary.
        if (!loadedSprites.ContainsKey(path))
        {
            loadedSprites.Add(path, Resources.Load<Sprite>(path));
        }
        return loadedSprites[path];
    }

    /// <summary>
    /// スプライトを非同期で取得する
    /// </summary>
    /// <param name="path">読み込みパス</param>
    /// <param name="baseObj">ベースにするゲームオブジェクト</param>
    /// <param name="loadedEvent">読み込みが終わった時のイベント</param>
    /// <returns>イテレータ</returns>
    public static IEnumerator LoadSpriteAsync(string path, GameObject baseObj = null, Action<Sprite> loadedEvent = null)
    {

        // With the default null arguments the coroutine only warms the cache.
        if (!loadedSprites.ContainsKey(path))
        {
            ResourceRequest resReq = null;
            resReq = Resources.LoadAsync<Sprite>(path);

            while (!resReq.isDone)
            {
                yield return null;
            }

            loadedSprites[path] = resReq.asset as Sprite;
        }

        if (baseObj != null && loadedEvent != null)
        {
            loadedEvent(loadedSprites[path]);
        }
    }
    /// <summary>
    /// 複数スプライトデータから特定のスプライトを同期読みで返す(非同期キャッシュ)
    /// </summary>
    /// <param name="path">複数スプライト埋め込みデータパス</param>
    /// <param name="spriteName">スプライト名</param>
    /// <returns>スプライト参照</returns>
    public static Sprite LoadSprites(string path, string spriteName, GameObject baseObj = null, Action<Sprite> loadedEvent = null)
    {
        // Example: path "UI/Icons" and name "star" give the key "UI/Icons+star".
        var keyName = string.Format("{0}+{1}", path, spriteName);
        if (!loadedSprites.ContainsKey(keyName))
        {
            // On a miss every sprite in the sheet is loaded; Array.Find takes the first with an
            // exact name match or null, and that null is cached too.
            var sprites = Resources.LoadAll<Sprite>(path);
            loadedSprites.Add(keyName, Array.Find(sprites, (sprite) => sprite.name.Equals(spriteName)));
        }
        // Unlike the coroutines, the callback runs synchronously before the return.
        if (baseObj != null && loadedEvent != null)
        {
            loadedEvent(loadedSprites[keyName]);
        }
        return loadedSprites[keyName];
    }
    /// <summary>
    /// コントローラー情報を同期読みで返す(非同期キャッシュ)
    /// </summary>
    /// <param name="path">読み込みパス</param>
    /// <returns>コントローラー参照</returns>
    public static AnimatorOverrideController LoadController(string path)
    {
        // A missing path, or an asset that is not an AnimatorOverrideController, caches null.
        if (!loadedController.ContainsKey(path))
        {
            loadedController.Add(path, Resources.Load<AnimatorOverrideController>(path));
        }
        return loadedController[path];
    }

    /// <summary>
    /// コントローラーを非同期で取得する
    /// </summary>
    /// <param name="path">読み込みパス</param>
    /// <param name="baseObj">ベースにするゲームオブジェクト</param>
    /// <param name="loadedEvent">終了時のコールバック</param>
    /// <returns>イテレータ</returns>
    public static IEnumerator LoadControllerAsync(string path, GameObject baseObj, Action<AnimatorOverrideController> loadedEvent)
    {

        if (!loadedController.ContainsKey(path))
        {
            ResourceRequest resReq = null;
            resReq = Resources.LoadAsync<AnimatorOverrideController>(path);

            while (!resReq.isDone)
            {
                yield return null;
            }

            loadedController[path] = resReq.asset as AnimatorOverrideController;
        }

        if (baseObj != null && loadedEvent != null)
        {
            loadedEvent(loadedController[path]);
        }
    }
    /// <summary>
    /// リソースキャッシュをすべてクリアする
    /// </summary>
    public static void Clear()
    {
        // Drops cached references in five dictionaries; loadedUnityObjects, filled by
        // LoadObject<T>, is left as is.
        loadedObjects.Clear();
        loadedTextures.Clear();
        loadedSprites.Clear();
        loadedScript.Clear();
        loadedController.Clear();
    }
}
