/*
 * One row of a BGM playlist. Init fills in the name and a zeroed time, forwards play-button clicks
 * to a callback owned by the list, and starts a per-frame timer update. Play loads the track
 * asynchronously and, on success, starts it and switches to Play. Pause, Resume and Stop then act
 * on the sound source that Play stored, flipping the button sprite between the play and pause
 * images. The list reads the status field to decide which of these to call on the next press.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Icon;

/// <summary>
/// BGM再生リストの１つの要素
/// </summary>
public class BgmListItem : MonoBehaviour
{
    /// <summary>
    /// 秒表示閾値
    /// </summary>
    private const float secondMax = 60f;

    /// <summary>
    /// Text shown before playback starts and again after Stop resets the counter.
    /// </summary>
    private const string displayDefaultTimeStr = "00 : 00";

    /// <summary>
    /// 再生ボタン
    /// </summary>
    [SerializeField]
    Button playButton;

    /// <summary>
    /// BGM経過時間
    /// </summary>
    [SerializeField]
    Text timeText;

    /// <summary>
    /// BGM名
    /// </summary>
    [SerializeField]
    Text nameText;

    /// <summary>
    /// 再生ボタン切り替え時の再生マーク画像
    /// </summary>
    [SerializeField]
    Sprite playSprite;

    /// <summary>
    /// 再生ボタン切り替え時の一時停止マーク画像
    /// </summary>
    [SerializeField]
    Sprite playingSprite;

    [SerializeField]
    Transform iconParent;


    /// <summary>
    /// 流した曲の時間（秒表記）
    /// </summary>
    private float timerSeconds = 0;

    /// <summary>
    /// 曲の再生，一時停止状態フラグ
    /// </summary>
    private PlayStatus status = PlayStatus.Stop;


    /// <summary>
    /// 再生ボタンハンドラ
    /// </summary>
    private Image playButtonImage;

    /// <summary>
    /// 音楽ファイルパス
    /// </summary>
    private string MusicFilePath;

    /// <summary>
    /// 音楽ファイル名
    /// </summary>
    private string MusicName;

    /// <summary>
    /// Assigned only in Play's success callback, so Pause, Resume and Stop need a successful Play
    /// first; the list only calls them for rows whose status is not Stop.
    /// </summary>
    private CriAtomSource loadingAtomSource;

    public Transform IconParent { get { return iconParent; } }
    public PlayStatus Status { get { return status; } }

    public void Init(NwDataMyroomBgmList.OutParameter.Bgm data,Action buttonPushEvent) 
    {
        playButtonImage = playButton.gameObject.GetComponent<Image>();

        nameText.text = data.bgm_name;

        MusicFilePath = string.Format(GameMaster.GetData<AssetName>().MusicPathFormat, data.bgm_id);

        MusicName = string.Format(GameMaster.GetData<AssetName>().MusicNameFormat, data.bgm_id);

        timeText.text = displayDefaultTimeStr;

        // The click does not change state by itself; the owner's callback decides whether to play,
        // pause or resume this row.
        playButton.OnClickAsObservable()
            .Subscribe(x =>
           {
               buttonPushEvent();
           })
            .AddTo(this.gameObject);

        // Runs every frame while playing; if the sound manager reports that the music has ended,
        // Stop resets the row.
        this.UpdateAsObservable()
            .Where(_ => status == PlayStatus.Play)
            .Subscribe(_ => {
                timerSeconds = loadingAtomSource.time;
                if (SingletonMonoBehaviour<CriSoundManager>.Instance.IsEndMusic)
                {
                    Stop();
                }

                // The source time is divided as milliseconds: 125000 gives minutes 125000/60000 =
                // 2, shown as "02", and seconds 125 % 60 = 5, shown as "05".
                var min = ((int)(timerSeconds / 60000)).ToString("D2");
                var sec = ((int)(timerSeconds / 1000 % secondMax)).ToString("D2");

                timeText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.Common.TimeCountFormat), min, sec);
            })
            .AddTo(this.gameObject);
    }

    /// <summary>
    /// 再生
    /// </summary>
    public void Play()
    {
        LoaderManager.LoadCpkData(CRI.Adx2.BinderType.Music, MusicFilePath, MusicName, isSucceeded =>
        {
            // On failure nothing changes and the status stays Stop, just as it does until this
            // callback arrives.
            if (isSucceeded)
            {
                // 音楽ファイルの再生
                loadingAtomSource = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayBgm(MusicName, false, 1f, 1f, 0f, 0.5f, 0.0f, false);
                VELBEVEX.LHDebug.Log("Play BGMPlayer");

                status = BgmListItem.PlayStatus.Play;
                playButtonImage.sprite = playingSprite;
            }
        });
    }



    /// <summary>
    /// 一時停止
    /// </summary>
    public void Pause()
    {
        loadingAtomSource.Pause(true);

        status = BgmListItem.PlayStatus.Pause;
        playButtonImage.sprite = playSprite;
    }

    /// <summary>
    /// 再開
    /// </summary>
    public void Resume()
    {
        loadingAtomSource.Pause(false);

        status = BgmListItem.PlayStatus.Play;
        playButtonImage.sprite = playingSprite;
    }

    /// <summary>
    /// 楽曲の再生停止
    /// </summary>
    public void Stop()
    {
        status = PlayStatus.Stop;
        playButtonImage.sprite = playSprite;

        loadingAtomSource.Stop();

        timerSeconds = 0;
        timeText.text = displayDefaultTimeStr;
    }




    public enum PlayStatus
    {
        Stop,               //!< 停止
        Pause,              //!< 一時停止
        Play,               //!< 再生
    }
}
