/*
 * Queues one background track at a time and keeps it playing across scene changes. Change, Prev
 * and Load only record the requested path and name in static fields, and the per-frame stream set
 * up in Start picks up a new request, loads its CPK data and starts playback through
 * CriSoundManager. The isLoading and isStop flags, together with the loading and next name pairs,
 * decide when a request is acted on. DownloadAll and ReleaseBgm walk every BgmType except None to
 * fetch or unbind the shared track files.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CRI.Adx2;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// BGM再生管理を行う
/// シーン遷移後もBGMを流し続ける由のコンポーネント
/// BGMのクロスフェード再生には対応していない、
/// シームレスな流し続けの対応は、adx2.prj側で行う
/// </summary>
public class BgmManager : SingletonMonoBehaviour<BgmManager>
{
    /// <summary>
    /// Path, name and playing source of the track most recently taken from the queue; the name is
    /// compared with nextBgmName so the same request is not loaded twice.
    /// </summary>
    static string loadingBgmPath;
    static string loadingBgmName;
    static CriAtomSource loadingAtomSource;

    /// <summary>
    /// Pending request written by Change, Prev, Load and Stop, and read each frame by the stream in
    /// Start.
    /// </summary>
    static string nextBgmPath;
    static string nextBgmName;
    static bool isLoading;
    static bool isStop;

    /// <summary>
    /// loadBgmType and prevBgmType are only updated by Change and Prev, which lets Prev toggle
    /// between the last two types.
    /// </summary>
    static BinderType loadBinderType;
    static BgmType loadBgmType, prevBgmType;

    void Start()
    {
        // Each frame, a load starts only when nothing is loading, playback has not been stopped,
        // and a non-empty requested name differs from the last taken one.
        SingletonMonoBehaviour<BgmManager>.Instance.UpdateAsObservable()
            .Where(_ => !isStop && !isLoading && loadingBgmName != nextBgmName && !String.IsNullOrEmpty(nextBgmName))
            .Subscribe(_ =>
                {
                    // ダウンロード開始
                    isLoading = true;
                    // Copied before the async call, so a Change made during the download updates
                    // only the next fields and is picked up after isLoading clears.
                    loadingBgmPath = nextBgmPath;
                    loadingBgmName = nextBgmName;
                    LoaderManager.LoadCpkData(
                        loadBinderType, loadingBgmPath, loadingBgmName, (isSucceeded) =>
                        {
                            // On success the track loops from the start, with a 1.25 second
                            // fade-in and a 2 second fade-out.
                            if (isSucceeded)
                            {
                                // ダウンロード完了
                                loadingAtomSource
                                    = SingletonMonoBehaviour<CriSoundManager>
                                        .Instance.PlayBgm(loadingBgmName, isLoop: true, pitch: 1f,
                                            volume: 1f, startTime: 0f,
                                            fadeInTime: 1.25f, fadeOutTime: 2f,
                                            isPrep: false);
                            }
                            else
                            {
                                // ダウンロード失敗
                                // retry用条件
                                if (loadingBgmName == nextBgmName)
                                {
                                    // Dropping a failed request that is still the current one
                                    // stops the stream from reloading it every frame; a later
                                    // Change to the same type then passes its duplicate check
                                    // again.
                                    nextBgmPath = null;
                                    nextBgmName = null;
                                }

                                // 再度ロードできるようにクリアしておく
                                loadingBgmPath = null;
                                loadingBgmName = null;
                            }
                            // Cleared on both paths, so the next frame can act on any request
                            // queued meanwhile.
                            isLoading = false;
                        });
                })
            .AddTo(this.gameObject);
    }

    /// <summary>
    /// BGMを最後のもの含めすべてダウンロードする
    /// </summary>
    /// <param name="completedEvent">Completed event.</param>
    /// <param name="errorEvent">Error event.</param>
    public static void DownloadAll(Action completedEvent, Action errorEvent)
    {
        // BgmType.None is skipped below, so it is never requested.
        var list = ((BgmType[]) Enum.GetValues(typeof(BgmType))).Cast<BgmType>().ToArray();
        for (var i = 0; i < list.Length; i++)
        {
            // bgm未指定はスルー
            if (list[i] == BgmType.None) continue;

            // ダウンロード済み
            if (LoaderManager.IsLoadedCpkData(
                    string.Format(GameMaster.GetData<AssetName>().CommonBgmFileFormat, list[i].ToString().ToLower()))) continue;

            // Only files not already loaded are fetched, and the same two callbacks are handed to
            // each download started.
            LoaderManager.DownloadCpkData(
                string.Format(GameMaster.GetData<AssetName>().CommonBgmFileFormat, list[i].ToString().ToLower()), completedEvent, errorEvent);
        }
    }

    /// <summary>
    /// 即シャットダウンするパターンがあったので、
    /// Stop処理を独立させた
    /// BGMを停止する
    /// </summary>
    public static void Stop()
    {
        // Does nothing unless a track was started by the load stream.
        if (loadingAtomSource == null || loadingBgmName == null)
            return;

        // isStop blocks the load stream until Change, Prev or Load clears it again.
        isStop = true;
        SingletonMonoBehaviour<CriSoundManager>.Instance.StopBgm(false);
        loadingAtomSource = null;

        loadingBgmPath = string.Empty;
        loadingBgmName = BgmType.None.ToString();

        // An empty nextBgmName fails the stream's IsNullOrEmpty check, so nothing reloads even
        // though isStop is later cleared.
        nextBgmPath = BgmType.None.ToString();
        nextBgmName = string.Empty;
    }

    /// <summary>
    /// BGMを変更する
    /// 変更後のファイルは、ダウンロード完了間で実行されない
    /// </summary>
    /// <param name="bgmType">BGMの種類</param>
    public static void Change(BgmType bgmType)
    {
        var bgmName = bgmType.ToString().ToLower();
        // Requests for the already queued name or for None are ignored.
        if (nextBgmName == bgmName || bgmType == BgmType.None)
            return;

        prevBgmType = loadBgmType;
        loadBgmType = bgmType;

        isStop = false;
        loadBinderType = BinderType.Menu;
        nextBgmName = bgmName;
        nextBgmPath = string.Format(GameMaster.GetData<AssetName>().CommonBgmFileFormat, nextBgmName);
    }

    public static void Prev()
    {
        // Swaps the current and previous types, so calling Prev twice returns to the starting
        // type; if both are equal, nothing is queued.
        var nextBgmType = loadBgmType;
        loadBgmType = prevBgmType;
        prevBgmType = nextBgmType;
        var bgmName = loadBgmType.ToString().ToLower();
        if (loadBgmType == prevBgmType)
            return;

        isStop = false;
        loadBinderType = BinderType.Menu;
        nextBgmName = bgmName;
        nextBgmPath = string.Format(GameMaster.GetData<AssetName>().CommonBgmFileFormat, nextBgmName);
    }

    /// <summary>
    /// BGMを変更する
    /// 変更後のファイルは、ダウンロード完了間で実行されない
    /// </summary>
    /// <param name="musicPath">ファイルパス</param>
    /// <param name="musicName">ファイル名</param>
    public static void Load(BinderType binderType, string musicPath, string musicName)
    {
        // Unlike Change, takes any binder, path and name, and queues them without a duplicate
        // check.
        isStop = false;
        loadBinderType = binderType;
        nextBgmPath = musicPath;
        nextBgmName = musicName;
    }

    public static void ReleaseBgm()
    {
        var list = ((BgmType[]) Enum.GetValues(typeof(BgmType))).Cast<BgmType>().ToArray();
        foreach (var bgm in list)
        {
            // bgm未指定はスルー
            if (bgm == BgmType.None) continue;
            // Builds each file name the same way as Change and DownloadAll, then unbinds it from
            // the Menu binder.
            var con = string.Format(GameMaster.GetData<AssetName>().CommonBgmFileFormat, bgm.ToString().ToLower());
            LoaderManager.UnbindCpkSafe(BinderType.Menu, con);
        }

    }
}
