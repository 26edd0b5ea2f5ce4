/*
 * Keeps the live's song clock and analyzer peak levels in step with the music played through CRI
 * Atom. Init stops the current BGM, loads the song's cpk, requests the song through PlayMusic and
 * resets state; if loading fails it unbinds the menu and preview binders and shows an error popup
 * whose retry calls Init again. While the live runs and isn't paused, each LateUpdate first counts
 * CurLiveTime up to LiveData.StartBgmTime with bgmTime negative, then calls StartBgm. After that,
 * bgmTime advances by frame time and is snapped to the audio playback time when the two drift
 * apart, and FinalBgmTime, DeltaTime and the peak arrays are derived from it.
 */
using CRI.Adx2;
using System.Collections;
using UnityEngine;

/// <summary>ライブ音を管理します</summary>
public class LiveSound : SingletonMonoBehaviour<LiveSound>
{
    #region member

    /// <summary>曲経過時間を取得します</summary>
    public float CurLiveTime { get; private set; }

    /// <summary>BGMが開始してる</summary>
    public bool IsStartBgm { get; private set; }

    /// <summary>BGMの再生時間を取得します</summary>
    public float BgmTime
    {
        get
        {
            return bgmTime;
        }
    }

    /// <summary>リズムキャラ集中の最終的時間 下位を無視して採用した時間</summary>
    public float FinalBgmTime
    {
        get
        {
            // Subtracts output latency and the user's rhythm offset from bgmTime and keeps the
            // largest value seen, so the result never moves backward even when AdjustTime snaps
            // bgmTime back; reading it also updates finalBgmTime. Example: stored 10.00, bgmTime
            // 10.01, latency 0.05, offset 0 gives max(10.00, 9.96) = 10.00.
            return finalBgmTime = Mathf.Max(this.finalBgmTime, bgmTime - SingletonMonoBehaviour<CriSoundManager>.Instance.LatencyTime - adjustTime);
        }
    }
    
    /// <summary>前回フレームからの経過時間</summary>
    public float DeltaTime { get; private set; }

    public float ThresholdBase { get; set; }

    /// <summary>再生中の音源</summary>
    private CriAtomSource curSrc;

    /// <summary>アナライザからの入力</summary>
    private float[] basePeakLvs;

    public float[] BasePeakLvs
    {
        get
        {
            return basePeakLvs;
        }
    }

    private float[] highPeakLvs;
    public float[] HighPeakLvs
    {
        get
        {
            return highPeakLvs;
        }
    }

    /// <summary>ビート検出</summary>
    public bool IsBeat
    {
        get
        {
            // Averages channels 0 and 1 of the base bus peaks. basePeakLvs is assigned only by
            // LateUpdate after the BGM has started, so this needs at least one such frame first.
            return (((basePeakLvs[0] + basePeakLvs[1]) / 2.0f) > ThresholdBase);
        }
    }

    public bool IsFinishPrepPlay
    {
        get
        {
            // True only when the music source is reported as playing and the sound manager has
            // finished measuring its latency.
            var isFinish = SingletonMonoBehaviour<CriSoundManager>.Instance.IsPlaying(curSrc);

            if (isFinish)
            {
                isFinish = SingletonMonoBehaviour<CriSoundManager>.Instance.IsInitializedLatency;
            }
            return isFinish;
        }
    }

   

    [SerializeField]
    private string[] fanVoicesName;

    /// <summary>ライブ開始後の入力時間（補正値）</summary>
    private float bgmTime;

    /// <summary>リズム評価時間</summary> 
    private float finalBgmTime;

    private float criTime;

    private float previousTime;

    /// <summary>
    /// User rhythm offset in seconds, set in Init as RhythmAdjust steps of one frame each.
    /// </summary>
    private float adjustTime;

    /// <summary>thresholdBaseの初期値</summary>
    private float thresholdBaseDefaultValue = 0.26f;

    /// <summary>
    /// Drift tolerance in seconds before bgmTime is snapped to the audio time; Init replaces it
    /// with one frame's duration, about 0.0167 at 60 fps.
    /// </summary>
    private float maxDiffTime = 0.033f;

    #endregion

    #region MonoBehaviour Function

    /// <summary>ライブフレーム更新直後に行う処理</summary>
    private void LateUpdate()
    {
        // Nothing advances before the live starts or while paused, so time spent paused is not
        // counted.
        if (SingletonMonoBehaviour<LiveMain>.Instance == null || !LiveData.IsLiveStart || SingletonMonoBehaviour<LivePause>.Instance.IsPause)
        {
            return;
        }

        // ライブスタートしてからBGMが流れるまで
        if (!IsStartBgm)
        {
            // BGM starts on the first frame CurLiveTime passes StartBgmTime; nothing else advances
            // on that frame.
            if (CurLiveTime > LiveData.StartBgmTime)
            {
                StartBgm();
            }
            else
            {
                CurLiveTime += Time.deltaTime;
                // 初期値は　マイナス
                bgmTime = - (LiveData.StartBgmTime - CurLiveTime);
            }
        }
        else
        {
            bgmTime += Time.deltaTime;

            if (!SingletonMonoBehaviour<CriSoundManager>.Instance.IsEndMusic)
            {
                AdjustTime();
            }

            // Because FinalBgmTime never decreases, DeltaTime is never negative, and it is 0 on
            // frames where a snap moved bgmTime back.
            DeltaTime = FinalBgmTime - previousTime;

            previousTime = FinalBgmTime;

            // Bus 1 feeds the base levels used for beat detection and bus 2 the high levels.
            basePeakLvs = CriAtom.GetBusAnalyzerInfo(1).peakLevels;
            highPeakLvs = CriAtom.GetBusAnalyzerInfo(2).peakLevels;
            
            // After the start, CurLiveTime is rebuilt from the monotonic clock instead of being
            // accumulated.
            CurLiveTime = LiveData.StartBgmTime + FinalBgmTime;
        }
    }

    private void AdjustTime()
    {
        if (!SingletonMonoBehaviour<CriSoundManager>.Instance.IsEndMusic)
        {
            // The playback time is multiplied by 0.001 to turn milliseconds into seconds. A snap
            // needs criTime above 0 and drift beyond maxDiffTime: bgmTime 5.10 against criTime
            // 5.05 differs by 0.05, above 0.0167, so bgmTime becomes 5.05 and LiveMain resyncs.
            criTime = SingletonMonoBehaviour<CriSoundManager>.Instance.BgmPlayback.GetTimeSyncedWithAudio() * 0.001f;

            if (criTime > 0 && maxDiffTime < Mathf.Abs(bgmTime - criTime))
            {
                VELBEVEX.LHDebug.Log($"AdjustTime: {bgmTime}>{criTime}");
                bgmTime = criTime;
                SingletonMonoBehaviour<LiveMain>.Instance.SyncMusic();
            }
        }
    }

    #endregion

    /// <summary>イベント</summary>
    /// <param name="completedEvent">終了時イベント</param>
    public void Init(System.Action completedEvent)
    {
        maxDiffTime = 1.0f / Application.targetFrameRate;
        // Example: targetFrameRate 60 and RhythmAdjust 3 give adjustTime 3/60 = 0.05 seconds.
        adjustTime = UserDataLoader.SaveData.RhythmAdjust * maxDiffTime;
        CurLiveTime = 0.0f;

        SingletonMonoBehaviour<CriSoundManager>.Instance.StopBgm(true);

        LoaderManager.LoadCpkData(BinderType.Music, LiveData.MusicFilePath, LiveData.MusicName, (isSucceeded) =>
        {
            if (isSucceeded)
            {
                // ライブ中にBinderが破棄された時、再生中のAcbに紐づく情報が見つからずnullになる
                curSrc = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayMusic(LiveData.MusicName);
                InitBgmData();

                completedEvent.Invoke();
            }
            else
            {
                LoaderManager.UnbindAllCpk(BinderType.Menu);
                LoaderManager.UnbindAllCpk(BinderType.Preview);
                // The retry re-runs the whole Init with the same callback.
                PopupWindowManager.Error(SystemErrorType.FailedBind, () => { Init(completedEvent); }, PopupWindow.SizeType.Small);
            }


        });
    }

    /// <summary>曲に関するパラメータを初期化する</summary>
    private void InitBgmData()
    {
        // ライブ開始前に必要な情報をリセット
        IsStartBgm = false;
        CurLiveTime = 0.0f;
        // Restores the beat threshold each time a song is loaded, since ThresholdBase has a public
        // setter.
        ThresholdBase = thresholdBaseDefaultValue;

        // リズムキャラのデータをリセット
        if (SingletonMonoBehaviour<RhythmManager>.Instance != null)
        {
            SingletonMonoBehaviour<RhythmManager>.Instance.Init();
        }
    }

    /// <summary>イベント再生</summary>
    /// <param name="eventData">楽曲イベント情報</param>
    public void ActionEvent(LiveEventSound eventData, int actionId)
    {
        switch (eventData.eventType)
        {
            // Manual events play nothing here; they are handled by PlayManual.
            case LiveEventSound.EventType.Manual:
                break;
            case LiveEventSound.EventType.FanVoice:
                // actionId is 1-based into fanVoicesName, so 1 plays the first name; 0, negative
                // values or values past the array length play nothing.
                if (0 < actionId && actionId <= fanVoicesName.Length)
                {
                    SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(fanVoicesName[actionId - 1]);
                }
                break;
            default:
                break;
        }
    }
    /// <summary>楽曲再生開始</summary>
    public void StartBgm()
    {
        SingletonMonoBehaviour<CriSoundManager>.Instance.ResumeBgm();
        IsStartBgm = true;
    }

    /// <summary>音イベント マニュアル モーションにあわせて、後付けで音を再生するイベント</summary>
    /// <param name="sheetName">シート名</param>
    /// <param name="actionName">音ファイル名</param>
    /// <param name="actionId">アクションID</param>
    /// <param name="actionTime">時間</param>
    /// <param name="isLoop">ループ再生するか</param>
    public IEnumerator PlayManual(string sheetName, string actionName, int actionId, float actionTime, bool isLoop)
    {
        // actionName is a format string that receives actionId. The sound runs for actionTime
        // seconds of frame time and then stops; if the object is gone, the loop exits without
        // calling Stop.
        var src = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(SoundCategory.BGM, sheetName, string.Format(actionName, actionId), isLoop);
        float time = 0.0f;
        while (time < actionTime)
        {
            yield return null;
            if (this.gameObject == null)
            {
                yield break;
            }
            time += Time.deltaTime;
        }
        src.Stop();
    }

    /// <summary>ピーク値を取得し、閾値を下回っていたら0を返す</summary>
    /// <param name="ch">チャンネル</param>
    /// <returns></returns>
    public float GetBasePeakLv(int ch)
    {
        float peakLv = 0;
        if (basePeakLvs != null)
        {
            // Levels at or below ThresholdBase count as 0, and 0 is returned until analyzer data
            // exists.
            peakLv = basePeakLvs[ch] > ThresholdBase ? basePeakLvs[ch] : 0;
        }

        return peakLv;
    }

    public void Resume()
    {
        // After a pause, the clock is resnapped and CurLiveTime recomputed only once BGM has
        // started, while LiveMain is resynced either way.
        if (IsStartBgm)
        {
            AdjustTime();
            CurLiveTime = LiveData.StartBgmTime + FinalBgmTime;
        }
        SingletonMonoBehaviour<LiveMain>.Instance.SyncMusic();
    }
}
