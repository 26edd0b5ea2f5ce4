/*
 * Drives the fanser character shown during a live: a texture is loaded first, Play picks a rarity
 * from appeal and misses and starts the star or miss animation, and four seconds later the fanser
 * bonus is scored. PlaySound plays the star voice cue, while the miss voice is played from Play
 * itself. Show and Hide display the image and fade it out. State shared across calls is the rarity
 * chosen by Play plus LiveData's ActiveFanserData and MiniGameEvaluateData.
 */
using UniLinq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;

/// <summary>
/// ライブ中の2Dキャラクター(ファンサー含む)の操作
/// </summary>
public class LiveEventCharacter2d : MonoBehaviour
{

    // 星のアニメーション再生キー
    const string starAnimFormat = "Star_{0}";

    // ミスのアニメーション再生キー
    const string missAnim = "Miss";

    /// <summary>
    /// Filled with the oshimen value and rarity value, each zero-padded to two digits; e.g. 3 and 2
    /// give vo_fanser2d_03_02.
    /// </summary>
    const string fanser2DFormat = "vo_fanser2d_{0:D2}_{1:D2}";

    // ファンサーのアニメーション
    [SerializeField]
    Animator effectAnimator = default;

    // キャラクター画像
    [SerializeField]
    RawImage rawImage = default;

    /// <summary>
    /// Seconds from Play until CalcScoreByEvaluate runs; the next value is the delay before the
    /// miss voice and animation.
    /// </summary>
    float waitForEvaluateTime = 4f;  // アニメーション終了後の再生時間
    float missOffsetStartTime = 0.5f;  // ミス時の音声再生開始時間

    Vector3 resultOffsetPos = new Vector3(0f, -50f, 0f);
    Vector3 resultScale = new Vector3(0.75f, 0.75f, 0.75f);

    // プレイ時のステータス
    LiveFanser.Rarity rarity;    // ファンサーの星の数

    #region Event

    /// <summary>
    /// ファンサーを表示する
    /// </summary>
    public void Show()
    {
        effectAnimator.enabled = false;
        rawImage.color = new Color(1f, 1f, 1f, 1f);
        rawImage.gameObject.SetActive(true);
        rawImage.transform.parent.gameObject.SetActive(true);
        // The offset is added rather than assigned, so each Show call moves the image another 50
        // units down.
        rawImage.transform.localPosition += resultOffsetPos;
        rawImage.transform.localScale = new Vector3(1f, 1f, 1f);
        rawImage.transform.parent.localScale = resultScale;
    }

    /// <summary>
    /// ファンサーを非表示にする
    /// </summary>
    public void Hide()
    {
        effectAnimator.enabled = false;
        float elapsedTime = 0f;
        float alpha = 1f;
        // Alpha is lerped by elapsed seconds, which Mathf.Lerp clamps, so the fade takes about one
        // second; once alpha reaches zero TakeWhile completes and the animator object is
        // deactivated. AddTo ends the stream if this object is destroyed.
        this.UpdateAsObservable()
            .TakeWhile(_ => rawImage.color.a > 0)
            .Subscribe(_ =>
            {
                alpha = Mathf.Lerp(1f, 0f, elapsedTime);
                rawImage.color = new Color(1f, 1f, 1f, alpha);
                elapsedTime += Time.deltaTime;
            },
            () =>
            {
                effectAnimator.gameObject.SetActive(false);
            })
            .AddTo(gameObject);
    }

    /// <summary>
    /// テクスチャを設定
    /// </summary>
    /// <param name="finished">読み込み完了時の処理</param>
    public void SetTexture(Action finished)
    {
        LoadFanserTexture(finished);
    }

    /// <summary>
    /// ファンサー演出を再生する
    /// </summary>
    public void Play(int getAp, int missCount)
    {
        rarity = LiveFanser.GetFanserRarity(getAp, missCount);
        effectAnimator.gameObject.SetActive(true);

        // Failed is the miss path: the voice plays from the CPK after a 0.5 s delay, while star
        // rarities use the local cue in PlaySound.
        if (rarity == LiveFanser.Rarity.Failed)
        {
            // ミスの流れ
            LoaderManager.LoadCpkData(CRI.Adx2.BinderType.Music, LiveData.ActiveFanserData.soundPath, LiveData.ActiveFanserData.soundName, (bool isSucceeded) =>
            {
                // A failed bind is only logged; the voice and miss animation are still attempted
                // after the delay.
                if (!isSucceeded)
                {
                    VELBEVEX.LHDebug.LogError("Fanser voice binding...");
                }
                Observable.Timer(TimeSpan.FromSeconds(missOffsetStartTime))
                    .Subscribe(_ =>
                {
                    SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(CRI.Adx2.SoundCategory.VOICE, LiveData.ActiveFanserData.soundName, LiveData.ActiveFanserData.voiceFileName, false);
                    effectAnimator.Play(missAnim);
                }).AddTo(this.gameObject);
            });
        }
        else
        {
            // Star rarities play the animator state named by the rarity value, e.g. Star_3.
            effectAnimator.Play(string.Format(starAnimFormat, rarity.GetHashCode()));
        }

        // Animator通知CharacterMotionManagerで呼び出されていたが、
        //  ライブ時に至近距離のファンサーアイテムを取った場合、2D、3Dモーションに
        //  ずれが生じるため、2D側が先終了でも評価最終処理の実行を遅延させた。
        Observable.Timer(TimeSpan.FromSeconds(waitForEvaluateTime))
            .Subscribe(_ =>
            {
                // This timer runs for every rarity, Failed included.
                CalcScoreByEvaluate();
            }).AddTo(this.gameObject);
    }

    /// <summary>
    /// ファンサー表示と音源再生を同時に行う
    /// </summary>
    public void PlaySound()
    {
        // A Failed rarity plays nothing here because its voice was already scheduled in Play.
        if (rarity != LiveFanser.Rarity.Failed)
        {
            var cueId = string.Format(fanser2DFormat, (int)GameData.Instance.UserData.OshimenType, rarity.GetHashCode());
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(cueId, false);
        }
    }

    /// <summary>
    /// オーディションの評価に応じてファンサーのスコアを計算する
    /// </summary>
    void CalcScoreByEvaluate()
    {
        // Without evaluate data no score is given. Otherwise bonusScore times scoreRate is
        // truncated to int, e.g. 1000 × 1.25 gives 1250, and skill events may change it through
        // ref before it is added.
        if (LiveData.MiniGameEvaluateData != null)
        {
            // ファンサーのスコア計算
            var fanserScore = (int)(LiveData.ActiveFanserData.bonusScore * LiveData.MiniGameEvaluateData.scoreRate);
            Skill.EventRegister.FanserBonusEvent(ref fanserScore, LiveData.ActiveFanserData.rarity.GetHashCode());
            Skill.EventRegister.FanserTriggerEvent(LiveData.ActiveFanserData.rarity.GetHashCode());
            // スコアアップ
            if (0 < fanserScore)
            {
                // Score gain and the bonus display happen only for a positive result.
                SingletonMonoBehaviour<LiveMain>.Instance.GetScore(fanserScore);
                SingletonMonoBehaviour<LiveUI>.Instance.PlayFanserBonus(LiveData.MiniGameEvaluateData.bonusId);
            }
        }
    }

    /// <summary>
    /// ファンサーテクスチャ読み込みを行う
    /// </summary>
    /// <param name="finished">終了処理</param>
    void LoadFanserTexture(Action finished)
    {
        // ホームデータの保存値が空白(ホームにレア以下のカードを設定している)の場合は
        // デフォルトのテクスチャ画像から読み込む
        if (string.IsNullOrEmpty(LivePlayData.SaveData.HomeCardId))
        {
            // Same choice as LiveData.DownloadFanserHomeCard: with no saved home card id, the
            // default texture is chosen by the oshimen value.
            var idx = GameData.Instance.UserData.OshimenType.GetHashCode();
            var fileName = string.Format(GameMaster.GetData<AssetName>().HomeDefaultCharaFileFormat, idx);
            LoaderManager.LoadData<Texture>(fileName, (assetName,asset)=>
            {
                if (asset != null)
                {
                    // finished is called only for a non-null asset; if loading fails it is never
                    // invoked.
                    rawImage.texture = asset;
                    if (finished != null)
                    {
                        finished();
                    }
                }
            });
        }
        else
        {
            // UGUI時点でキャッシュは取得されているはず
            SingletonClass<CardDataManager>.Instance.GetHomeData(LivePlayData.SaveData.HomeCardId, (assetName, asset) =>
            {
                if (asset != null)
                {
                    // The card data's HomeTexture becomes the displayed image.
                    rawImage.texture = asset.HomeTexture;
                    if (finished != null)
                    {
                        finished();
                    }
                }
            });
        }
    }
    #endregion
}
