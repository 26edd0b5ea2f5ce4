/*
 * Drives the home screen's card illustration panel: it loads the illustrations, slides the panel
 * in and out vertically, and runs a pulsing scale loop. CreateMonitor gathers a fixed number of
 * textures from the selected deck and tops them up with random character defaults. Once all the
 * asynchronous loads have reached the card view, it prepares the view. Show and Hide move the
 * panel between y 0 and -640 and then call back. PlayMonitor pulses the view while it is active,
 * and all per-frame work runs through UniRx UpdateAsObservable streams.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using UniRx;
using UniRx.Triggers;
using Card;

/// <summary>
/// ホーム画面の立ち絵表示用クラス
/// </summary>
public class Live2DMonitor : SingletonMonoBehaviour<Live2DMonitor>
{
    private const float showYPos = 0f;
    private const float hideYPos = -640f;

    [SerializeField]
    private MonitorCardViewController cardViewController;

    [SerializeField]
    private float showTransitTime = 1f;
    [SerializeField]
    private float hideTransitTime = 1f;

    [SerializeField]
    private Vector3 minScale = new Vector3(0.98f, 0.98f, 1f);
    [SerializeField]
    private float animationTime = 1f;

    /// <summary>
    /// 画像を表示する際の初期化関数
    /// </summary>
    public void CreateMonitor()
    {
        cardViewController.Init();

        // データの読み込み
        SingletonClass<DeckDataManager>.Instance.SelectIdx = LivePlayData.SaveData.DeckId - 1;
        // Reads the deck selected above, where the saved 1-based DeckId became the 0-based
        // SelectIdx (deck 1 gives index 0).
        var deckCardData = SingletonClass<DeckDataManager>.Instance.GetSelectDeckCards();
        var transitTexCnt = 0;

        // 一時処理
        if (SingletonClass<DeckDataManager>.Instance.HasTopsAndBottoms())
        {
            // Sets the expected texture count: 3 when the deck has tops and bottoms, otherwise 4.
            // The view is prepared only once exactly this many textures have arrived.
            transitTexCnt = 3;
        }
        else
        {
            transitTexCnt = 4;
        }

        // カードデータから画像を取得する
        int i = 0;
        foreach (var data in deckCardData)
        {
            // Uses only non-null cards whose base rarity value is at least Rare's, taken in deck
            // order until the count is reached. An enum's GetHashCode yields its underlying value,
            // so this compares rarities numerically.
            if (data != null && i < transitTexCnt && data.BaseRarity.GetHashCode() >= Card.Rarity.Rare.GetHashCode())
            {
                LoadDeckHomeCardTexture(data.Values.CardId);
                i++;
            }
        }

        // 画像が足りない場合ダミー画像で対応
        int missCnt = transitTexCnt - i;
        // Card loading stops at the expected count, so missCnt is never negative and no filler is
        // added when the deck already supplies enough cards.
        if (missCnt > 0)
        {
            // Draws random values from all GameUnit.Name entries until missCnt distinct ones are
            // collected, and each one then loads its default illustration. For example, with 4
            // expected and 2 loaded, two different characters are picked.
            var charaIdList = Enum.GetValues(typeof(GameUnit.Name)).Cast<GameUnit.Name>().ToList();
            var tmpList = new List<int>();
            
            while (tmpList.Count != missCnt)
            {
                int r = UnityEngine.Random.Range(0, charaIdList.Count);
                if (!tmpList.Contains(charaIdList[r].GetHashCode()))
                {
                    tmpList.Add(charaIdList[r].GetHashCode());
                }
            }

            for(int j = 0; j < tmpList.Count; j++)
            {
                LoadDefaultTexture(tmpList[j]);
            }
        }

        // 画像が揃ったらカード画像を表示開始する
        this.UpdateAsObservable().Where(_ => transitTexCnt == cardViewController.TextureList.Count).Take(1)
        .Subscribe(_ => 
        {
            // The condition is polled every frame, and the first frame where TextureList holds
            // exactly transitTexCnt textures runs Prepare once because of Take(1). The
            // subscription is tied to this game object.
            cardViewController.Prepare();
        })
        .AddTo(gameObject);
    }

    /// <summary>
    /// 画面をスライドしつつ表示させる
    /// </summary>
    public void Show(Action finished = null)
    {
        float currentTime = 0;
        // The slide starts from the hidden position. Each frame moves currentTime/showTransitTime
        // of the remaining gap, so motion starts slowly and speeds up; with 1 s, at 0.5 s it
        // covers half of what is left. The callback runs once currentTime reaches the transit
        // time.
        transform.localPosition = new Vector3(0, hideYPos, 0);
        Vector3 aimPosition = new Vector3(0, showYPos, 0);

        this.UpdateAsObservable().TakeWhile(_ => showTransitTime > currentTime).Subscribe(_ =>
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, aimPosition, currentTime / showTransitTime);
            currentTime += Time.deltaTime;
        },
        () =>
        {
            if(finished != null)
            {
                finished();
            }
        });
    }

    /// <summary>
    /// 画面を非表示しつつスライドする
    /// </summary>
    public void Hide(Action finished = null)
    {
        float currentTime = 0;
        // Uses the same stepping as Show in the opposite direction, timed by hideTransitTime.
        transform.localPosition = new Vector3(0, showYPos, 0);
        Vector3 aimPosition = new Vector3(0, hideYPos, 0);

        this.UpdateAsObservable().TakeWhile(_ => hideTransitTime > currentTime).Subscribe(_ =>
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, aimPosition, currentTime / hideTransitTime);
            currentTime += Time.deltaTime;
        },
        () =>
        {
            if (finished != null)
            {
                finished();
            }
        });
    }

    /// <summary>
    /// 画像を上下に拡大縮小させるアニメーション
    /// </summary>
    public void PlayMonitor()
    {
        // モーションを再生
        cardViewController.PlayAllLoop(MonitorCardViewController.FadeStateName.Idle);

        // The scale alternates between maxScale and minScale over animationTime in each direction,
        // starting by shrinking. With 0.98 and 1 s, the scale is about 0.99 after 0.5 s. At each
        // turn, elapsedTime resets without adding that frame's time.
        var maxScale = new Vector3(1f, 1f, 1f);
        var elapsedTime = 0f;
        var isIncrement = false;

        // The loop stops once the card view's game object is inactive.
        this.UpdateAsObservable().TakeWhile(_ => cardViewController.gameObject.activeSelf).Subscribe(_ =>
        {
            var rate = elapsedTime / animationTime;
            if (isIncrement)
            {
                cardViewController.transform.localScale = Vector3.Lerp(minScale, maxScale, rate);
            }
            else
            {
                cardViewController.transform.localScale = Vector3.Lerp(maxScale, minScale, rate);
            }

            if(elapsedTime >= animationTime)
            {
                isIncrement = !isIncrement;
                elapsedTime = 0;
            }
            else
            {
                elapsedTime += Time.deltaTime;
            }
        })
        .AddTo(gameObject);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// デフォルト画像を読み込むメソッド
    /// </summary>
    /// <param name="charaId">読み込む画像のキャラのID</param>
    private void LoadDefaultTexture(int charaId)
    {
        // Substitutes the character ID into the configured file name format.
        var fileName = string.Format(GameMaster.GetData<AssetName>().HomeDefaultCharaFileFormat, charaId);

        LoaderManager.LoadData(fileName, (string assetName, Texture2D asset) =>
        {
            // A null asset is not passed on, so that load never counts toward the expected texture
            // total.
            if (asset != null)
            {
                cardViewController.SetTexture(asset);
            }
        });
    }

    /// <summary>
    /// カードの画像を読み込むメソッド
    /// </summary>
    /// <param name="deckCardId">ライブで使用するすべてのカービID</param>
    private void LoadDeckHomeCardTexture(string deckCardId)
    {
        // The texture comes from the card's home data, which arrives through the callback.
        SingletonClass<CardDataManager>.Instance.GetHomeData(deckCardId, (string assetName, CardDataHome asset) =>
        {
            if(asset != null)
            {
                cardViewController.SetTexture(asset.HomeTexture);
            }
        });
    }
}
