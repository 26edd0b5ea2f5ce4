/*
 * Base class for the monitor's loop effects. Init gives the first child renderer a fresh copy of a
 * material loaded from Resources and applies the data's textures, and UpdateEffect reapplies color
 * and textures. Stop reports the end through a single replaceable callback. Monitor sets that
 * callback to drop the effect from its list, and SetDestroyEvent swaps it for destroying the game
 * object, which the subclasses use for FadeOut.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using Random = UnityEngine.Random;

public class MonitorEffect : MonoBehaviour
{
    protected ParticleUnitColor[] particleUnitColors;

    private readonly string materialNameFormat = "SpecialEffect/{0}";
    protected List<Material> materials = new List<Material>();

    private Action<MonitorEffect> stopEvent = a => { };
    protected event Action<MonitorEffect> StopEvent
    {
        add { stopEvent += value; }
        remove { stopEvent -= value; }
    }

    void Awake()
    {
        // Collected once in Awake, so unit-color components added to children later are not
        // colored.
        particleUnitColors = gameObject.GetComponentsInChildren<ParticleUnitColor>();
    }

    virtual public void Init(MonitorLoopEffectData effectData, float startTime)
    {
        var rend = gameObject.GetComponentInChildren<Renderer>();
        if (rend == null){Debug.LogWarning("Cound not find renderer...");return;}
        var material = GetMonitorMaterial(effectData.MatType);
        rend.sharedMaterial = material;
        materials.Add(material);
        SetTextures(effectData.Textures);
    }

    public void SetEndEvent(Action<MonitorEffect> stopEvent)
    {
        // Replaces any earlier callback, including a destroy event, rather than adding to it.
        this.stopEvent = stopEvent;
    }

    public void SetDestroyEvent()
    {
        stopEvent = OnDestroyEvent;
    }

    virtual public int GetTextureNum()
    {
        return 1;
    }

    virtual public void Stop()
    {
        stopEvent(this);
    }

    virtual public void FadeOut()
    {
        OnDestroyEvent(this);
    }

    virtual public void UpdateEffect(MonitorLoopEffectData effectData, float startTime)
    {
        SetUnitColor(effectData);
        SetTextures(effectData.Textures);
    }

    virtual public void SetUnitColor(MonitorLoopEffectData effectData)
    {
        var color = effectData.CustomColor;
        if (effectData.IsApplyUnitColor)
        {
            // 推し👼の設定読み込み
            var colorSet = GameMaster.GetData<UnitColorSet>();
            color = colorSet.GetMemberColor(LiveData.OshimenType.GetHashCode());
        }

        foreach (var item in particleUnitColors)
        {
            item.SetColor(color);
        }
    }

    protected Material GetMonitorMaterial(MonitorLoopEffectData.MaterialType matType)
    {
        // Loads by the enum member's name, so AlphaBlended becomes SpecialEffect/AlphaBlended, and
        // returns a new copy so per-effect texture changes leave the loaded asset untouched.
        return Instantiate(Resources.Load<Material>(string.Format(materialNameFormat, matType.ToString())));
    }

    protected void SetTextures(List<Texture> textures)
    {
        // Textures are matched to materials by index. Extra textures are ignored, and materials
        // beyond the texture count keep their current texture.
        for (int i = 0; i < materials.Count; i++)
        {
            if (i < textures.Count && materials[i] != null)
            {
                materials[i].mainTexture = textures[i];
            }
        }
    }

    private void OnDestroyEvent(MonitorEffect effect)
    {
        Destroy(gameObject);
    }
}
