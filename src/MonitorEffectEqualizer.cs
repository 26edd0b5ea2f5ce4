/*
 * Audio-driven equalizer. Init clones one bar for each entry in meshColors, each with its own mesh
 * copy so its vertex colors can differ, and Update sets each bar's lit height from LiveSound peak
 * levels. Stop fades every bar to zero through destroyProgress before reporting the end.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Random = UnityEngine.Random;

public class MonitorEffectEqualizer : MonitorEffect
{
    [SerializeField]
    private MeshRenderer origin;

    [SerializeField]
    private Color[] meshColors;

    [SerializeField]
    private float meshSpacing;

    [SerializeField]
    private Vector3 centerPos;

    private Mesh[] meshs;
    private float[] randomRates;
    private float destroyProgress;
    private float waveRate = 0.5f;
    private float destroyTime = 0.5f;
    private Vector2 textureScale = new Vector2(1, 6);

    private IDisposable disposable;

    void Update()
    {
        if (SingletonMonoBehaviour<LiveSound>.Instance == null) { return; }
        // Bars switch sound channel every quarter of the count: with 8 bars halfLength is 2, so
        // bars 0-1 and 4-5 read channel 0 and bars 2-3 and 6-7 read channel 1. meshColors needs at
        // least four entries, because a halfLength of 0 would divide by zero.
        var halfLength = meshs.Length / 4;
        for (int i = 0; i < meshs.Length; i++)
        {
            var soundIndex = ((i / halfLength) % 2);
            var basePeakLv = SingletonMonoBehaviour<LiveSound>.Instance.GetBasePeakLv(soundIndex) * 1.7f;
            var highPeakLv = SingletonMonoBehaviour<LiveSound>.Instance.HighPeakLvs == null ? 0 : SingletonMonoBehaviour<LiveSound>.Instance.HighPeakLvs[soundIndex] * 1;
            // The level blends from the scaled base peak at the first bar toward the high peak at
            // the last. Each bar's random rate (0.5 to 1) and the remaining 1 - destroyProgress
            // then scale it down.
            var peakLv = Mathf.Lerp(basePeakLv, highPeakLv, (float)i / meshs.Length);
            var rate = (peakLv * randomRates[i] * (1 - destroyProgress));
            SetColors(i, Mathf.Lerp(0, 0.9f, rate));
        }
        waveRate += Random.Range(-0.05f, 0.1f);
    }

    public override void Init(MonitorLoopEffectData effectData, float startTime)
    {
        var material = GetMonitorMaterial(effectData.MatType);
        material.mainTextureScale = textureScale;
        materials.Add(material);
        meshs = new Mesh[meshColors.Length];
        randomRates = new float[meshColors.Length];
        for (int i = 0; i < meshs.Length; i++)
        {
            var meshRender = Instantiate(origin);
            // Bars are centered on centerPos: four bars with spacing 1 sit at x -1.5, -0.5, 0.5
            // and 1.5.
            var centerX = meshSpacing * (i - (meshs.Length - 1) * 0.5f);
            meshRender.transform.SetParent(transform);
            meshRender.transform.localPosition = centerPos + new Vector3(centerX, 0, 0);
            meshRender.sharedMaterial = material;

            var meshFilter = meshRender.gameObject.GetComponent<MeshFilter>();
            meshs[i] = Instantiate(meshFilter.mesh);
            SetColors(i, 0.5f);
            randomRates[i] = Random.Range(0.5f, 1);
            meshFilter.mesh = meshs[i];
        }

        UpdateEffect(effectData, startTime);
    }

    public override void Stop()
    {
        disposable = this.UpdateAsObservable()
            .Subscribe(_ =>
            {
                // destroyTime is 0.5, so the bars fade over half a second before the subscription
                // ends and the end callback runs.
                destroyProgress += Time.deltaTime / destroyTime;
                if (1 < destroyProgress)
                {
                    disposable.Dispose();
                    base.Stop();
                }
            })
            .AddTo(gameObject);
    }

    public override void FadeOut()
    {
        SetDestroyEvent();
        Stop();
    }

    private void SetColors(int index, float alphaRate)
    {
        if (index < meshs.Length)
        {
            var mesh = meshs[index];
            var colors = new Color[mesh.vertexCount];
            // Vertices are treated as pairs along the bar. Pair i is transparent while alphaRate
            // is at most rate*(maxIndex - i) and opaque from one rate step above that. Example: 10
            // vertices give maxIndex 4 and rate 0.25, so alphaRate 0.5 makes pairs 3 and 4 opaque
            // and pairs 0-2 transparent.
            var maxIndex = mesh.vertexCount / 2 - 1;
            var rate = 1f / maxIndex;
            for (int i = 0; i < maxIndex + 1; i++)
            {
                var indexRate = rate * (maxIndex - i);
                var alpha = Mathf.Clamp((alphaRate - indexRate) / (rate * 1), 0, 1);
                colors[i * 2] = meshColors[index];
                colors[i * 2].a = alpha;
                colors[i * 2 + 1] = meshColors[index];
                colors[i * 2 + 1].a = alpha;
            }
            mesh.colors = colors;
        }
    }
}
