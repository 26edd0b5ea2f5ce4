/*
 * Stores, as a Unity asset, a mini game's body clip, mesh, start and effect times, and a list of
 * target positions, each with a progress value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
[CreateAssetMenu(menuName = "ScriptableObject/MiniGameData", fileName = "MiniGameData", order = 202)]
public class MiniGameData : ScriptableObject 
{
    [SerializeField]
    private AnimationClip bodyMotion;

    [SerializeField]
    private Mesh mesh;

    [SerializeField]
    private float startTime;

    [SerializeField]
    private float effectTime;

    [SerializeField]
    private List<TargetInfo> targetInfos;

    public AnimationClip BodyMotion { get { return bodyMotion; } }

    public Mesh Mesh { get { return mesh; } }

    public float StartTime { get { return startTime; } }

    public float EffectTime { get { return effectTime; } }

    public List<TargetInfo> TargetInfos { get { return targetInfos; } }

    /// <summary>
    /// Sets only the clip and the mesh; the times and targets keep their serialized values.
    /// </summary>
    public void Initialize(AnimationClip bodyMotion, Mesh mesh)
    {
        this.bodyMotion = bodyMotion;
        this.mesh = mesh;
    }

    /// <summary>
    /// Marked Serializable so that Unity stores each entry inline in the targetInfos list.
    /// </summary>
    [Serializable]
    public class TargetInfo
    {
        public Vector2 targetPos;

        public float progress;
    }
}
