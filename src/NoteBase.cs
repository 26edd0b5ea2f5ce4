/*
 * Holds one note's timing and judgement state. Init derives absolute times and progress thresholds
 * from the chart entry and path. Each frame UpdateData turns BGM time into Progress, 0 at spawn
 * and 1 at the hit time, and fires DeleteEvent after the late window; LateUpdateData then lets the
 * image set alpha and the path set position from that Progress. The IsValid methods decide whether
 * an input side and flick direction apply now, and PlaySound picks the hit sound.
 */
using System;
using UnityEngine;

public class NoteBase : PreloadPrefab<NoteBase>
{
    [SerializeField]
    protected NoteImage noteImage;
    [SerializeField]
    protected NotePath notePath;

    public RhythmData Data { get; protected set; }
    public RhythmManager.PathData PathData { get; protected set; }
    public float StartTime { get; protected set; }
    public float ImpactTime { get; protected set; }
    public float MissTime { get; protected set; }
    public float Progress { get; protected set; }
    public float FastMissRate { get; protected set; }
    public float LateMissRate { get; protected set; }
    /// <summary>
    /// The late window as a fraction of moveTime; NoteImage uses it as the fade-in span from spawn.
    /// </summary>
    public float FadeInRate { get { return LateMissRate - 1f; } }
    /// <summary>
    /// True only strictly inside the judgement window, between FastMissRate and LateMissRate.
    /// </summary>
    public bool IsAction { get { return FastMissRate < Progress && Progress < LateMissRate && !IsUsedNote; } }
    protected bool IsUsedNote { get; set; }
    public NoteBase LinkNote { get; set; }
    /// <summary>
    /// An exact LongTapEndNote type check, so subclasses of it are not treated as flick ends.
    /// </summary>
    bool IsFlickNote { get { return Data.type == RhythmType.Flick || (GetType() == typeof(LongTapEndNote) && Data.endFlickType != FlickType.None); } }

    /// <summary>
    /// Defaults to a no-op so invoking it before Init does nothing; Init replaces it with the
    /// caller's handler.
    /// </summary>
    public Action<NoteBase> DeleteEvent = (a) => { };                          //消滅する際に実行されるイベント

    //毎フレームのデータ更新処理
    //phase of update
    public void UpdateData()
    {
        // Before the start time Progress stays 0 instead of going negative.
        if (StartTime < SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime)
            Progress = (SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime - StartTime) / PathData.moveTime;
        else
            Progress = 0f;

        // Fires on every call once the miss time has passed, not only the first.
        if (MissTime < SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime)
            DeleteEvent(this);
    }

    //毎フレームのデータ更新処理
    //phase of LateUpdate
    public void LateUpdateData()
    {
        // Both read the Progress that UpdateData set earlier in the frame.
        noteImage.LateUpdateData();
        notePath.LateUpdateData();
    }

    //初期化処理
    public virtual void Init(RhythmData data, RhythmManager.PathData pathData, Action<NoteBase> endEvent)
    {
        transform.SetParent(pathData.lane);
        Data = data;
        PathData = pathData;
        DeleteEvent = endEvent;

        Progress = 0f;
        // Spawn is one moveTime before the hit, so Progress reaches 1 exactly at Data.startTime.
        StartTime = Data.startTime - PathData.moveTime;
        ImpactTime = Data.startTime;
        MissTime = Data.startTime + PathData.lateMissTime;
        // Window edges as Progress values: moveTime 2, fastMissTime 0.2 and lateMissTime 0.1 give
        // FastMissRate 0.9, LateMissRate 1.05 and FadeInRate 0.05.
        FastMissRate = 1f - PathData.fastMissTime / PathData.moveTime;
        LateMissRate = 1f + PathData.lateMissTime / PathData.moveTime;
        IsUsedNote = false;
        notePath.Init(this);
        noteImage.SetImage(this);
        // Set after SetImage so fading out past the hit time is on for every freshly initialised
        // note.
        noteImage.IsFadeOut = true;
    }

    //指定されたCheckerTypeを持つかどうか
    public bool IsValidCheckerType(CheckerType checkerType)
    {
        return checkerType == Data.checkerType;
    }

    //Tap押下処理して有効かどうかを返す
    public bool IsValidTap(CheckerType checkerType)
    {
        if (checkerType != Data.checkerType) return false;
        // Flick notes and exact LongTapEndNote instances never accept a tap; those end notes are
        // judged by release or flick.
        if (Data.type == RhythmType.Flick || (GetType() == typeof(LongTapEndNote))) return false;

        if (!IsAction) return false;

        return true;
    }

    //Flick押下処理して有効かどうかを返す
    public bool IsValidFlick(CheckerType checkerType, FlickType[] flickTypes)
    {
        if (checkerType != Data.checkerType) return false;
        if (!IsAction) return false;

        // Expects exactly two candidate directions; the note matches if either equals its
        // direction.
        if (flickTypes.Length != 2) return false;

        if (Data.type == RhythmType.Flick)
        {
            if (Data.flickType != flickTypes[0] && Data.flickType != flickTypes[1]) return false;
        }
        else if (GetType() == typeof(LongTapEndNote))
        {
            if (Data.endFlickType == FlickType.None) return false;
            if (Data.endFlickType != flickTypes[0] && Data.endFlickType != flickTypes[1]) return false;
        }
        else
        {
            // Notes that are neither flicks nor long-tap ends reject every flick.
            return false;
        }

        return true;
    }

    //LongTapを離す処理して有効かどうかを返す
    public bool IsValidRelease(CheckerType checkerType)
    {
        if (checkerType != Data.checkerType) return false;
        if (GetType() != typeof(LongTapEndNote)) return false;
        if (!IsAction) return false;
        // An end note with a flick direction must be flicked, not released.
        if (Data.endFlickType != FlickType.None) return false;

        return true;
    }

    public void PlaySound(EvaluateData evaluate)
    {
        if (evaluate.Type == RhythmEvaluateType.Great || evaluate.Type == RhythmEvaluateType.Perfect)
        {
            // A positive seId overrides the sound for good hits; otherwise flick notes use the
            // flick perfect cue and others the evaluation's cue.
            if (Data.seId <= 0)
            {
                if (!IsFlickNote)
                    SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(evaluate.SeName, false);
                else
                    SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_rhythm_flick_perfect, true);
            }
            else
                SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(Data.SeName, false);
        }
        else
        {
            // Lower evaluations ignore seId.
            if (!IsFlickNote)
                SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(evaluate.SeName, false);
            else
                SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_rhythm_flick, true);
        }
    }

    public virtual void Action()
    {
        LinkNote = null;
        Release();
    }
}
