/*
 * Times the tail of a long note from endTime: e.g. endTime 10, moveTime 2, lateMissTime 0.2 give
 * start 8, impact 10, miss 10.2.
 */
using UnityEngine;
using System;

public class LongTapEndNote : NoteBase
{
    public override void Init(RhythmData data, RhythmManager.PathData pathData, Action<NoteBase> endEvent)
    {
        base.Init(data, pathData, endEvent);
        StartTime = Data.endTime - PathData.moveTime;
        ImpactTime = Data.endTime;
        MissTime = Data.endTime + PathData.lateMissTime;
    }
}
