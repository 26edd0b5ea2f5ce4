/*
 * ScriptableObject holding one live's facial and saccade timing settings, its event list and its
 * dance placements; UpdateData copies another instance's contents into this one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using VELBEVEX;

public class LiveScript : ScriptableObject
{
    public int[] facialRates; //0で空、その他番号がForceで保存してある表情Enumと一致
    public float facialMinChangedTime = 5f; //指定フレーム以上動かさなかったら動かす
    public float facialMaxChangedTime = 10f; //指定フレーム以上動かさなかったら動かす
    public float basicDifferentTime;
    public bool isRandom = true; //ランダムに行うならばtrue
    public NewFacialData[] newFacialDatas;

    public int[] saccadesRates; //0,1の数字でPlayにかけるかどうか決める
    public float saccadesMinChangedTime = 1f; //指定フレーム以上動かさなかったら動かす
    public float saccadesMaxChangedTime = 2f; //指定フレーム以上動かさなかったら動かす
    public List<LiveEventData> eventDatas = new List<LiveEventData>();
    public List<DanceInfo> danceInfos = new List<DanceInfo>();

    /// <summary>
    /// Only the events get fresh copies. DanceInfo and NewFacialData are classes, so their objects
    /// end up shared with the clone. The three arrays are copied into the existing arrays with
    /// CopyTo, so each target must be at least as long as its source or CopyTo throws
    /// ArgumentException. Entries past the source length keep their old values.
    /// </summary>
    public void UpdateData(LiveScript clone)
    {
        this.eventDatas.Clear();
        foreach (LiveEventData data in clone.eventDatas)
        {
            // The constructor copies the index and action lists, so these events do not share
            // lists with the clone.
            this.eventDatas.Add(new LiveEventData(data.type, data.indexes, data.actionIds, data.time));
        }

        this.danceInfos.Clear();
        foreach (DanceInfo data in clone.danceInfos)
        {
            // Adds the same DanceInfo object, so later edits show up in both scripts.
            this.danceInfos.Add(data);
        }

        clone.facialRates.CopyTo(this.facialRates, 0);
        clone.newFacialDatas.CopyTo(this.newFacialDatas, 0);
        clone.saccadesRates.CopyTo(this.saccadesRates, 0);

        this.basicDifferentTime = clone.basicDifferentTime;
        this.facialMinChangedTime = clone.facialMinChangedTime;
        this.facialMaxChangedTime = clone.facialMaxChangedTime;
        this.isRandom = clone.isRandom;
        this.saccadesMinChangedTime = clone.saccadesMinChangedTime;
        this.saccadesMaxChangedTime = clone.saccadesMaxChangedTime;
    }
}

[Serializable]
public class DanceInfo
{
    public GameUnit.Name unitType = GameUnit.Name.Kanade;
    public int danceId = 1;
    public Vector3 unitPos = Vector3.zero;
    public Vector3 unitRot = Vector3.zero;
}

[Serializable]
public class NewFacialData
{
    /// <summary>
    /// facialType is Default unless another is given.
    /// </summary>
    public NewFacialData(float liveTime, float playTime, CharacterMotions.NewFacialType facialType = CharacterMotions.NewFacialType.Default)
    {
        this.liveTime = liveTime;
        this.playTime = playTime;
        this.facialType = facialType;
    }

    public void SetFacialType(CharacterMotions.NewFacialType facialType)
    {
        this.facialType = facialType;
    }

    public float liveTime;
    public float playTime;
    public CharacterMotions.NewFacialType facialType;
}

[Serializable]
public class LiveEventData
{
    public LiveEventType type;
    public float time;
    public List<int> indexes = new List<int>();
    public List<int> actionIds = new List<int>();

    public LiveEventData(LiveEventType type, List<int> indexes, List<int> actionIds, float time)
    {
        this.type = type;

        this.time = time;

        // Each element is copied into this instance's own list, so later changes to the caller's
        // list don't reach this event. A null list makes the foreach throw NullReferenceException.
        this.indexes.Clear();
        foreach (int index in indexes)
        {
            this.indexes.Add(index);
        }
        
        this.actionIds.Clear();
        foreach (int id in actionIds)
        {
            this.actionIds.Add(id);
        }
    }
}
