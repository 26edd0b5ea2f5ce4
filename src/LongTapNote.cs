/*
 * Head of a long note that draws a trail spanning endTime minus startTime; Impact moves its miss
 * time to the end, and Action ends it after the trail's lifetime.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using MonoBehaviourExtension;


public class LongTapNote : NoteBase
{
    [SerializeField]
    private GameObject trailObj;
    [SerializeField]
    private Material trailMaterial;
    [SerializeField]
    private float trailWidth = 7.5f;
    [SerializeField]
    private Image longSprite;
    [SerializeField]
    private AnimationCurve longEffectCurve;
    

    private MyTrailRenderer trail;

    public override void Init(RhythmData data, RhythmManager.PathData pathData, Action<NoteBase> endEvent)
    {
        base.Init(data, pathData, endEvent);
        
        trail = trailObj.AddComponent<MyTrailRenderer>();
        trail.Init(data.endTime - data.startTime , trailWidth, trailMaterial);
        if (data.checkerType == CheckerType.Right )
        {
            trail.ReverseUV = true;

        }

        noteImage.IsFadeOut = false;
    }
    public void Impact()
    {
        // Replaces the miss time set by base.Init with endTime plus the late window.
        MissTime = Data.endTime + PathData.lateMissTime;
        IsUsedNote = true;
    }
    public override void Action()
    {
        noteImage.SetDisabled();
        // trail.LifeTime is read here, before DestroyImmediate removes the trail component on the
        // next line.
        this.DelayTime(trail.LifeTime, base.Action);
        DestroyImmediate(trail);
    }

}
