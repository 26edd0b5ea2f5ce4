/*
 * Serializable settings for one loop effect in a MonitorScript: the effect prefab, its local
 * position, speed, density, color source, material type, textures and animator state name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MonitorLoopEffectData
{
    /// <summary>
    /// GetMonitorMaterial loads SpecialEffect/ plus the member name, so renaming a member breaks
    /// loading of its material.
    /// </summary>
    public enum MaterialType
    {
        Additive,
        AlphaBlended,
        ColorAdditive,
        ColorAlphaBlended,
    }

    [SerializeField]
    private MonitorEffect effect;
    public MonitorEffect Effect { get { return effect; } set { effect = value; } }

    [SerializeField]
    private Vector2 pos;
    public Vector2 Pos { get { return pos; } set { pos = value; } }

    /// <summary>
    /// Speed.y is the gravity for the particle effects, while MonitorEffectUV scrolls its texture
    /// by both components.
    /// </summary>
    [SerializeField]
    private Vector2 speed;
    public Vector2 Speed { get { return speed; } set { speed = value; } }

    /// <summary>
    /// Used as the emission rate by the particle effects and as texture tiling by MonitorEffectUV.
    /// </summary>
    [SerializeField]
    private int density = 1;
    public int Density { get { return density; } set { density = value; } }

    [SerializeField]
    private bool isApplyUnitColor = true;
    public bool IsApplyUnitColor { get { return isApplyUnitColor; } set { isApplyUnitColor = value; } }

    [SerializeField]
    private Color customColor = Color.white;
    public Color CustomColor { get { return customColor; } set { customColor = value; } }

    [SerializeField]
    private MaterialType matType;
    public MaterialType MatType { get { return matType; } set { matType = value; } }

    [SerializeField]
    private List<Texture> textures = new List<Texture>();
    public List<Texture> Textures { get { return textures; } set { textures = value; } }

    [SerializeField]
    private string animeName = string.Empty;
    public string AnimeName { get { return animeName; } set { animeName = value; } }
}
