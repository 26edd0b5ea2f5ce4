/*
 * Records the peak level of one channel of a DSP bus while a music track plays, plots that level
 * as a running line, reduces the recording to a few volume steps, and plays those steps back by
 * scaling an object. Start turns on the bus analyzer, and Update reads it every frame. Update
 * either appends samples to tmpDatas (recording) or steps through reductionDatas (sync playback).
 * The OnGUI buttons are meant to be used in order: Play, then Stop or let the track end, then
 * Reduction, then SyncPlay. Reduction depends on maxVolume, which is only computed when recording
 * ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CRI.Adx2;

public class LevelMeter : MonoBehaviour
{
    [SerializeField] private LipSyncData saveData;
    [SerializeField] private int musicId;
    [SerializeField] private Transform syncObject;
    [SerializeField] private float height = 400f;

    private CriAtomSource curSound;		//現在の音楽
    private bool isPlaying;				//音楽再生中かどうか
    private bool isSyncPlay;
    /// <summary>
    /// Raw samples from recording: time in seconds and the raw peak level, one entry per frame
    /// while recording.
    /// </summary>
    private List<LipData> tmpDatas = new List<LipData>();
    private float maxVolume;
    private Vector2 scrollPos;
    private Vector2 reductionScrollPos;

    /// <summary>
    /// Number of quantization steps used by Reduction; the GUI slider keeps it between 3 and 10.
    /// </summary>
    private int divideNum = 10;
    private int curSyncIndex;
    private float curSyncRate;
    /// <summary>
    /// Quantized samples that SyncPlay replays; each entry's volume is a multiple of 1/divideNum.
    /// </summary>
    private List<LipData> reductionDatas = new List<LipData>();
    private bool isShowDatas;

    /// <summary>
    /// The music id is zero-padded to three digits, so id 7 gives the path "lip_sync/df007_sync"
    /// and the name "df007_sync".
    /// </summary>
    private readonly string dataPathFormat = "lip_sync/df{0:D3}_sync";
    private readonly string dataNameFormat = "df{0:D3}_sync";

    [SerializeField] private int monitoredChannelId = 0;         //!< モニタリングチャンネルID
    [SerializeField] private int analyzedDspBusId = 0;        //!< モニタリング対象のDSPバスID
    [SerializeField] private LineRenderer lineRenderer;
    private int lineIndex = 0;                                    //!< 書き込み位置

    void Start()
    {
        CriAtom.AttachDspBusSetting("DspBusSetting_0");
        CriAtom.SetBusAnalyzer(true);
    }

    private void Update()
    {
        // Wraps after 801 points (indices 0..800), so x runs from -400 to 400. Setting the vertex
        // count back to 1 on the next line restarts the line from the left.
        if (lineIndex > 800)
        {
            lineIndex = 0;
        }
        // モニタリング情報を取得する
        CriAtomExAsr.BusAnalyzerInfo analyzerInfo = CriAtom.GetBusAnalyzerInfo(analyzedDspBusId);
        // With the default height of 400, a peak of 0 plots at y = -300 and a peak of 1 plots at y
        // = 100.
        Vector3 pos = new Vector3(lineIndex-400,analyzerInfo.peakLevels[monitoredChannelId]*height-300,0);
        lineRenderer.SetVertexCount(lineIndex + 1);
        lineRenderer.SetPosition(lineIndex, pos);
        lineIndex++;
        if (isSyncPlay)
        {
            // curSound.time is in milliseconds and sample times are in seconds, hence the 0.001.
            // The index advances at most one entry per frame, and the last reached volume is held
            // until the next entry's time passes.
            if (curSyncIndex < reductionDatas.Count && reductionDatas[curSyncIndex].time < curSound.time * 0.001f)
            {
                curSyncRate = reductionDatas[curSyncIndex].volume;
                curSyncIndex++;
            }
            // A step volume of 0.7 gives a y scale of 70; x and z stay at 200.
            syncObject.localScale = new Vector3(200, curSyncRate * 100, 200);

            // When the track ends, sync mode stops and the object keeps its last scale.
            if (curSound != null && curSound.status == CriAtomSource.Status.PlayEnd)
            {
                isSyncPlay = false;
            }
        }
        else
        {
            // A recording that reaches its natural end is finished the same way as Stop: the BGM
            // is stopped and the peak is taken over all samples.
            if (curSound != null && curSound.status == CriAtomSource.Status.PlayEnd)
            {
                SingletonMonoBehaviour<CriSoundManager>.Instance.StopBgm(false);
                curSound = null;
                isPlaying = false;
                foreach (var data in tmpDatas)
                {
                    if (maxVolume < data.volume)
                    {
                        maxVolume = data.volume;
                    }
                }
            }

            // No sample is taken until the load callback has set isPlaying, or when no saveData is
            // assigned.
            if (!isPlaying || saveData == null)
            {
                return;
            }

            LipData lipData = new LipData();
            lipData.time = curSound.time * 0.001f;
            lipData.volume = analyzerInfo.peakLevels[monitoredChannelId];
            tmpDatas.Add(lipData);
        }

    }

    private void Play()
    {
        // Starting a new recording discards the previous samples, any reduction and the old peak.
        tmpDatas.Clear();
        reductionDatas.Clear();
        maxVolume = 0;

        string path = string.Format(dataPathFormat, musicId);
        string dataName = string.Format(dataNameFormat, musicId);

        // Playback starts only inside the load callback. isPlaying is set only on success, so
        // Update records nothing before or without a loaded track.
        LoaderManager.LoadCpkData(BinderType.Menu, path, dataName, (bool isSucceeded) =>
        {
            if (isSucceeded)
            {
                curSound = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayBgm(dataName, false);
                isPlaying = true;
                isSyncPlay = false;
            }
        });
    }

    private void Stop()
    {
        SingletonMonoBehaviour<CriSoundManager>.Instance.StopBgm(false);
        curSound = null;
        isPlaying = false;

        // maxVolume is reset in Play, so this finds the largest raw peak of the current recording.
        foreach (var data in tmpDatas)
        {
            if (maxVolume < data.volume)
            {
                maxVolume = data.volume;
            }
        }
    }

    private void Reduction()
    {
        reductionDatas.Clear();
        // Worked case: maxVolume 0.8 and divideNum 10 give a bucket width of 0.08. A sample of
        // 0.35 falls in bucket (int)4.375 = 4 and is stored as 0.4; the loudest sample lands in
        // bucket 10 and is stored as 1.0.
        float divideValue = maxVolume / divideNum;
        // Starts at -1 so the first sample is always kept. After that, a sample is kept only when
        // its bucket differs from the previous kept one, which records each change time.
        int prevValue = -1;
        foreach (var data in tmpDatas)
        {
            int reductionValue = (int)(data.volume / divideValue);
            if (reductionValue == prevValue)
            {
                continue;
            }

            LipData lipData = new LipData();
            lipData.time = data.time;
            lipData.volume = reductionValue*1.0f/divideNum;
            reductionDatas.Add(lipData);
            prevValue = reductionValue;
        }
    }

    private void SyncPlay()
    {
        string path = string.Format(dataPathFormat, musicId);
        string dataName = string.Format(dataNameFormat, musicId);

        LoaderManager.LoadCpkData(BinderType.Menu, path, dataName, (bool isSucceeded) =>
        {
            // Resets the step index and the held volume so replay starts from the first reduced
            // entry. reductionDatas is reused as it is.
            curSound = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayBgm(dataName, false);
            isSyncPlay = true;
            curSyncIndex = 0;
            curSyncRate = 0f;
        });
    }

    private void OnGUI()
    {
        GUILayout.Label((saveData == null) ? "Missing..." : saveData.name);

        if (GUILayout.Button("Play"))
        {
            Play();
        }

        if (GUILayout.Button("Stop"))
        {
            Stop();
        }

        isShowDatas = GUILayout.Toggle(isShowDatas, "ShowData");
        if (isShowDatas)
        {
            GUILayout.BeginArea(new Rect(100, 0, 200, Screen.height - 200));
            scrollPos = GUILayout.BeginScrollView(scrollPos);

            // The delta column compares each sample with the one before it; the first row shows 0.
            LipData prevData = null;
            foreach (var data in tmpDatas)
            {
                float diff = 0f;
                if (prevData != null)
                {
                    diff = data.volume - prevData.volume;
                }
                // Shows the time in milliseconds, and the volume and its change as percentages of
                // full scale.
                GUILayout.Label(String.Format("{0:F0}ms: {1:F2}% ({2:F1}%)", data.time * 1000, data.volume * 100, diff * 100));
                prevData = data;
            }

            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }
        // The reduction controls appear only after at least one sample exists.
        if (tmpDatas.Count > 0)
        {
            GUILayout.BeginArea(new Rect(350, 0, 100, Screen.height));
            GUILayout.Label(String.Format("TotalData: {0}", tmpDatas.Count));
            GUILayout.Label(String.Format("MaxVolume: {0:F5}", maxVolume));

            GUILayout.Label(String.Format("DivideNum: {0}", divideNum));
            // The cast truncates the slider's float, so divideNum is a whole number from 3 to 10.
            divideNum = (int)GUILayout.HorizontalSlider(divideNum, 3, 10);

            if (GUILayout.Button("Reduction"))
            {
                Reduction();
            }
            GUILayout.EndArea();
        }
        // The sync controls appear only after Reduction has produced entries.
        if (reductionDatas.Count > 0)
        {
            if (isShowDatas)
            {
                GUILayout.BeginArea(new Rect(500, 0, 200, Screen.height - 200));
                reductionScrollPos = GUILayout.BeginScrollView(reductionScrollPos);

                foreach (var data in reductionDatas)
                {
                    GUILayout.Label(String.Format("{0:F0}ms: {1:F2}%", data.time * 1000, data.volume * 100));
                }

                GUILayout.EndScrollView();
                GUILayout.EndArea();
            }

            GUILayout.BeginArea(new Rect(750, 0, 100, Screen.height));
            GUILayout.Label(String.Format("TotalData: {0}", reductionDatas.Count));

            if (GUILayout.Button("SyncPlay"))
            {
                SyncPlay();
            }
            if (GUILayout.Button("Export"))
            {
            }
            GUILayout.EndArea();
        }
    }
}
