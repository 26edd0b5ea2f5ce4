/*
 * Drives the 3D stage effects: confetti, laser beams, spot lights, stage effects and drawing
 * animations, switched on and off by timeline events passed to ActionEvent. Init resets beams,
 * confetti and lights and gives every laser beam a shared cloned material. Update then cycles that
 * material's colour through beamColors: it holds each colour and fades to the next. ActionEvent
 * does nothing unless high quality is enabled. The Play and Stop methods mostly toggle GameObjects
 * in the serialized arrays.
 */
using System.Collections.Generic;
using Live;
using UnityEngine;

/// <summary>
/// ライブ演出に関するデータを司る
/// </summary>
public class LiveEffect3D : SingletonMonoBehaviour<LiveEffect3D>
{
    public MeshWave[] meshWaves;
    public ParticleSystem[] confettis;
    public LaserBeam[] laserBeams;
    public SpotLightMesh[] spotLights;
    /// <summary>
    /// Used by PlaySpotLight, so the effect matches the non-empty case only when its length equals
    /// spotLights.Length.
    /// </summary>
    public string[] defaultSpotLightAnimeNames;
    /// <summary>
    /// Activated all together by a Fire Play event.
    /// </summary>
    public LiveEffect[] effects;

    // 描画アニメ
    public DrawLine[] drawLines;
    /// <summary>
    /// Only the most recently created instance is kept here. GetDrawLine and StopDrawAnime act on
    /// it.
    /// </summary>
    private DrawLine createdDrawLine;

    // レーザー
    public Material beamMaterial;
    /// <summary>
    /// Seconds each colour is held after its fade completes.
    /// </summary>
    public float beamTime;
    /// <summary>
    /// Seconds spent fading from the previous colour to the next.
    /// </summary>
    public float beamChangeTime;
    /// <summary>
    /// Negative while fading, running from -beamChangeTime up to 0, then counts hold time up to
    /// beamTime.
    /// </summary>
    private float beamProgress;
    private int curBeamIndex;
    public Color[] beamColors;
    private Color beamPrevColor;
    private Color beamNextColor;
    private Color curBeamColor;

    void Update()
    {
        // Trace with beamTime 5 and beamChangeTime 2: after 5 s the next colour is chosen and
        // progress becomes -2. At -1 the lerp factor is 1 + (-1/2) = 0.5, and at 0 it reaches the
        // new colour, which is then held for 5 s. The material is written only during the fade.
        beamProgress += Time.deltaTime;
        if (beamProgress < 0)
        {
            curBeamColor = Color.Lerp(beamPrevColor, beamNextColor, 1 + beamProgress / beamChangeTime);
            beamMaterial.SetColor("_MainCol", curBeamColor);
        }
        else if (beamProgress > beamTime)
        {
            // The first switch moves to index 1, or 0 with a single colour, fading from the
            // default Color. An empty beamColors makes this modulo throw.
            curBeamIndex = (curBeamIndex + 1) % beamColors.Length;
            beamPrevColor = beamNextColor;
            beamNextColor = beamColors[curBeamIndex];
            beamProgress = -beamChangeTime;
        }
    }

    public void Init()
    {
        // Clears any beams, confetti and lights left active in the scene before the live starts.
        StopLaserBeam();
        StopConfetti();
        StopSpotLight();

        // ビームだけはマテリアルが別になっている
        beamMaterial = Material.Instantiate(beamMaterial);
        // Every beam shares the clone, so one SetColor in Update recolours all beams without
        // changing the material asset.
        foreach (var beam in laserBeams)
        {
            beam.SetCloneMaterial(beamMaterial);
        }
    }

    /// <summary>
    /// アクションイベント
    /// </summary>
    /// <param name="eventData"></param>
    public void ActionEvent(LiveEventEffect3D eventData, int actionId)
    {
        // 画質関係のデータ取得
        var isHighQuality = UserDataLoader.SaveData.IsHighQuality;
        // On low quality every 3D event is ignored, including Stop events.
        if (!isHighQuality) return;

        switch (eventData.objType)
        {
            case LiveEventEffect3D.ObjectType.Confetti:
                switch (eventData.eventType)
                {
                    case LiveEventEffect3D.EventType.Play:
                        // actionId selects which confetti system to show.
                        PlayConfetti(actionId);
                        break;
                    case LiveEventEffect3D.EventType.Stop:
                        StopConfetti();
                        break;
                    default:
                        break;
                }
                break;
            case LiveEventEffect3D.ObjectType.LaserBeam:
                switch (eventData.eventType)
                {
                    case LiveEventEffect3D.EventType.Play:
                        PlayLaserBeam();
                        break;
                    case LiveEventEffect3D.EventType.Stop:
                        StopLaserBeam();
                        break;
                    default:
                        break;
                }
                break;
            case LiveEventEffect3D.ObjectType.SpotLight:
                switch (eventData.eventType)
                {
                    case LiveEventEffect3D.EventType.Play:
                        PlaySpotLight(eventData.actionNames);
                        break;
                    case LiveEventEffect3D.EventType.Stop:
                        StopSpotLight();
                        break;
                }
                break;
            case LiveEventEffect3D.ObjectType.Fire:
                switch (eventData.eventType)
                {
                    case LiveEventEffect3D.EventType.Play:
                        // Fire activates every entry in effects. Its Stop event does nothing.
                        PlayEffect();
                        break;
                    case LiveEventEffect3D.EventType.Stop:
                        break;
                }
                break;
            case LiveEventEffect3D.ObjectType.DrawAnime:
                switch (eventData.eventType)
                {
                    case LiveEventEffect3D.EventType.Play:
                        // actionId chooses the DrawLine prefab, and isAction is passed on to its
                        // SetTexture.
                        PlayDrawAnime(actionId, eventData.isAction);
                        break;
                    case LiveEventEffect3D.EventType.Stop:
                        StopDrawAnime(eventData.actionTime);
                        break;
                }
                break;
        }
    }

    public void PlayEffect()
    {
        foreach (var effect in effects)
        {
            effect.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 描画アニメ
    /// </summary>
    public void PlayDrawAnime(int actionId, bool isAction)
    {
        // An out-of-range id skips the animation silently. Negative ids are not checked.
        if (drawLines.Length <= actionId)
        {
            return;
        }

        var model = LiveUnit.OshimenUnit;
        var pos = model.EffectTarget.position;
        // The clone is placed at the featured unit's effect target and textured with that unit's
        // Index.
        var o = Instantiate(drawLines[actionId]);
        o.transform.position = pos;
        o.SetTexture(model.Index, isAction);
        o.transform.SetParent(this.transform);

        // Replaces the reference to any earlier instance without destroying that instance.
        createdDrawLine = o;
    }

    public DrawLine GetDrawLine()
    {
        return createdDrawLine;
    }

    public void StopDrawAnime(float time = 0)
    {
        // A positive time hands removal to DrawLine.Remove as a coroutine. Otherwise the object is
        // destroyed at once.
        if (0 < time)
        {
            StartCoroutine(createdDrawLine.Remove(time));
        }
        else
        {
            Destroy(createdDrawLine.gameObject);
        }
    }

    public void PlayLaserBeam()
    {
        foreach (var o in laserBeams)
        {
            o.gameObject.SetActive(true);
        }
    }

    public void StopLaserBeam()
    {
        foreach (var o in laserBeams)
        {
            o.gameObject.SetActive(false);
        }
    }

    public void PlayConfetti(int actionId)
    {
        // No bounds check: an actionId outside confettis throws.
        confettis[actionId].gameObject.SetActive(true);
    }

    public void StopConfetti()
    {
        foreach (var o in confettis)
        {
            o.gameObject.SetActive(false);
        }
    }

    public void PlayDefaultSpotLight()
    {
        PlaySpotLight(defaultSpotLightAnimeNames);
    }

    public void PlaySpotLight(string[] actionNames)
    {
        // With one name per light, light i plays actionNames[i]. An empty array makes lights
        // follow units instead. Any other length does nothing.
        if (actionNames.Length == spotLights.Length)
        {
            for (var i = 0; i < spotLights.Length; i++)
            {
                spotLights[i].gameObject.SetActive(true);
				spotLights[i].Play(actionNames[i]);
            }
        } else if (actionNames.Length == 0)
        {
			// Light i follows unit i. With 4 lights and 2 units, lights 0 and 1 are aimed and
			// lights 2 and 3 keep their current state.
			var units = LiveUnit.Instance.GetUnits;
	        for (var i = 0; i < spotLights.Length; i++)
	        {
		        if (units.Count <= i) continue;
		        spotLights[i].gameObject.SetActive(true);
		        spotLights[i].SetTarget(units[i].EffectTarget);
            }
        }
    }

    public void StopSpotLight()
    {
        for (var i = 0; i < spotLights.Length; i++)
        {
            spotLights[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ライブが終わったのでエフェクトを後処理
    /// </summary>
    public void EndLive()
    {
        // Confetti is not stopped here.
        StopLaserBeam();
        StopSpotLight();
    }
}
