/*
 * Shows downloaded banner textures in two RawImages that crossfade on a repeating timer.
 * InitBanner hides both images, clears the cache and starts one download per banner, keyed by
 * position. A coroutine polls until no download is pending, then reports an error or shows the
 * current banner and starts the timer. Each tick advances the index modulo the texture count and
 * restarts the timer, and IsFix freezes the rotation.
 */
using VELBEVEX.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ShopBanner : MonoBehaviour
{
    /// <summary>
    /// Entry 0 shows the outgoing texture with the "Out" animation and entry 1 the incoming one
    /// with "In"; the code uses exactly two entries.
    /// </summary>
    [SerializeField] private RawImage[] bannerImage;
    //表示中のデフォルト画像インデックス
    private int currentBannerIndex = 0;
    //更新間隔時間
    [SerializeField] private float updateTime = 5;

    [SerializeField] private Texture2D[] defaultImages;
    //画像更新用のテクスチャ格納先
    private Dictionary<int, Texture2D> bannerTextures = new Dictionary<int, Texture2D>();

    /// <summary>
    /// Downloads started but not yet answered; it goes up before each load and down on both success
    /// and failure.
    /// </summary>
    int loadingNum = 0;

    private Vector2 oldBeginPos = Vector2.zero;

    /// <summary>
    /// Set by any failed download and cleared only by ResetBannerTexture.
    /// </summary>
    private bool isError = false;
    //画像更新用同期スクリプト
    private IDisposable timer = null;

    //更新をストップする
    private bool isFix = false;

    //更新のフラグ
    public bool IsFix
    {
        get { return isFix; }
        set { isFix = value; }
    }
    //バナーの初期化
    public void InitBanner(NwDataShopList.OutParameter.EventBanner[] shopBanner, Action errorEvent)
    {
        //表示OFF
        bannerImage[0].enabled = false;
        // Both images stay hidden until every download has finished successfully.
        bannerImage[1].enabled = false;

        // Clearing the cache makes every position download again instead of reusing textures from
        // an earlier banner set.
        ResetBannerTexture();

        for (int i = 0; i < shopBanner.Length; ++i)
        {
            Action error = errorEvent;
            GetBannerTexture(i, shopBanner[i].image_id, null, error);
        }

        StartCoroutine(InitBannerCoroutine(shopBanner, errorEvent));
    }

    private IEnumerator InitBannerCoroutine(NwDataShopList.OutParameter.EventBanner[] shopBanner, Action errorEvent)
    {
        // Waits one frame before the first check of the pending download count.
        yield return null;
        // Polls once per frame; any failure seen while downloads are pending ends the wait early
        // with the error callback.
        while (0 < loadingNum)
        {
            if (isError)
            {
                Debug.Log("errorEvent callback");
                errorEvent();
                yield break;
            }
            yield return null;
        }
        // A failure of the last pending download ends the loop without the in-loop check, so the
        // error has to be tested again here.
        if (isError)
        {
            Debug.Log("errorEvent callback");
            errorEvent();
            yield break;
        }

        // With no banners both images stay hidden and no timer starts. currentBannerIndex keeps
        // its old value unless a reload with fewer banners leaves it past the new set.
        if (0 < bannerTextures.Count)
        {
            if (!bannerTextures.ContainsKey(currentBannerIndex))
                currentBannerIndex = 0;
            //表示ON
            bannerImage[0].enabled = true;
            bannerImage[1].enabled = true;

            //初期画像挿入
            bannerImage[0].texture = bannerTextures[currentBannerIndex];
            bannerImage[1].texture = bannerTextures[currentBannerIndex];
            // Both images start with the same texture, and only the "In" animation plays for the
            // first display.
            bannerImage[1].gameObject.GetComponent<Animator>().Play("In", 0, 0);

            //タイマー起動
            ResetTimer();
        }
    }

    /// <summary>
    /// テクスチャ切り替え
    /// </summary>
    /// <param name="nextIndex"></param>
    private void SetCurrentIndex(int nextIndex)
    {
        //更新時間をリセット
        ResetTimer();

        // The previous texture goes to the outgoing image and the new one to the incoming image,
        // then both animations restart from time zero.
        int oldIndex = currentBannerIndex;
        currentBannerIndex = nextIndex;

        //テクスチャ切り替え
        bannerImage[0].texture = bannerTextures[oldIndex];
        bannerImage[1].texture = bannerTextures[currentBannerIndex];

        //アニメーション開始
        bannerImage[0].gameObject.GetComponent<Animator>().Play("Out", 0, 0);
        bannerImage[1].gameObject.GetComponent<Animator>().Play("In", 0, 0);
    }

    /// <summary>
    /// タイマーを初期化
    /// </summary>
    private void ResetTimer()
    {
        //今までのタイマーを解除
        if (timer != null)
        {
            // Disposing the old subscription keeps a single timer running.
            timer.Dispose();
        }
        //隠し　更新　繰り返しセット
        timer =
            Observable.Timer(System.TimeSpan.FromSeconds(updateTime)).Repeat()
                .Subscribe(_ =>
                {
                    // Timer plus Repeat fires every updateTime seconds. UpdateBannerTexture calls
                    // ResetTimer itself, so each switch restarts the full interval, and AddTo ends
                    // the timer with the object.
                    UpdateBannerTexture();
                })
                .AddTo(gameObject);
    }

    /// <summary>
    /// テクスチャを破棄する
    /// </summary>
    public void ResetBannerTexture()
    {
        // Clears only the error flag and the cache; currentBannerIndex and loadingNum keep their
        // values.
        isError = false;
        //テクスチャリストの破棄
        bannerTextures.Clear();
    }

    /// <summary>
    /// 直接Indexを指定して画像表示する
    /// </summary>
    /// <param name="index"></param>
    public void SetBannerTextureImmediately(int index)
    {
        // Switches textures without playing any animation, but still restarts the timer interval.
        ResetTimer();
        int oldIndex = currentBannerIndex;
        currentBannerIndex = index;

        bannerImage[0].texture = bannerTextures[oldIndex];
        bannerImage[1].texture = bannerTextures[currentBannerIndex];
    }
    /// <summary>
    /// ダウンロードされた画像をリストにセットする
    /// </summary>
    /// <param name="index"></param>
    void GetBannerTexture(int index, int bannerId, Action<Texture2D> successEvent = null, Action errorEvent = null)
    {
        // A cached position answers immediately instead of downloading again.
        if (bannerTextures.ContainsKey(index))
        {
            successEvent(bannerTextures[index]);
            return;
        }

        // The asset name comes from a format string and the banner's image_id.
        string assetName = string.Format(GameMaster.GetData<AssetName>().ShortBannerPathFormat, bannerId);
        loadingNum++;

        LoaderManager.LoadData<Texture2D>(assetName, (assetname, asset) => 
        {
            if (asset != null)
            {
                loadingNum--;
                // Keyed by position, so display order follows the banner array whatever order the
                // downloads finish in.
                bannerTextures.Add(index, asset);
                if (successEvent != null)
                {
                    successEvent(bannerTextures[index]);
                }
            }
            else
            {
                // One failure marks the whole load as failed; the waiting coroutine stops on
                // isError.
                loadingNum--;
                if (isError == false)
                    isError = true;
            }
        });
    }

    /// <summary>
    /// 画像を切り替えるときに使用する
    /// </summary>
    private void UpdateBannerTexture()
    {
        // Returning before ResetTimer keeps the timer firing while nothing changes on screen.
        if (isFix == true)
            return;

        if (bannerTextures.Count == 0)
            return;

        //更新時間をリセット
        ResetTimer();

        int oldIndex = currentBannerIndex;

        //次のインデックス設定
        currentBannerIndex++;
        // Wraps around; with 3 textures, index 2 becomes 3 % 3 = 0. This relies on the keys being
        // 0 to Count-1, which holds when every download succeeded.
        currentBannerIndex %= bannerTextures.Count;

        //テクスチャ切り替え
        bannerImage[0].texture = bannerTextures[oldIndex];
        bannerImage[1].texture = bannerTextures[currentBannerIndex];

        //切り替え開始
        bannerImage[0].gameObject.GetComponent<Animator>().Play("Out", 0, 0);
        bannerImage[1].gameObject.GetComponent<Animator>().Play("In", 0, 0);
    }
}
