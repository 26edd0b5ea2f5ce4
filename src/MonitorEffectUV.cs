/*
 * Scrolling-texture loop effect on a single mesh. The texture offset moves with Time.time times
 * the data's speed, and color changes blend over changeTime across the mesh's four vertex colors.
 * Stop starts a blend to transparent and reports the end once it completes.
 */
using UnityEngine;
using System;
using UniRx;
using UniRx.Triggers;
using UniLinq;

public class MonitorEffectUV : MonitorEffect
{
    [SerializeField]
    private float changeTime;

    private float uvSpeedX;
    private float uvSpeedY;

    private Mesh mesh;
    private float monitorAspectRate = 3f / 4f; // 暫定
    private Color curColor = Color.white;
    private Color nextColor;
    private float changeProgress;
    private bool isChange;
    private bool isDestroy;

    public override void Init(MonitorLoopEffectData effectData, float startTime)
    {
        var material = GetMonitorMaterial(effectData.MatType);
        gameObject.GetComponentInChildren<Renderer>().sharedMaterial = material;
        materials.Add(material);
        var meshFillter = gameObject.GetComponentInChildren<MeshFilter>();
        // A copy of the mesh is assigned so that vertex colors set here do not change the shared
        // mesh asset.
        mesh = Instantiate(meshFillter.mesh);
        meshFillter.mesh = mesh;

        UpdateEffect(effectData, startTime);

        this
            .UpdateAsObservable()
            .Do(_ => materials[0].mainTextureOffset = new Vector2(Time.time * uvSpeedX, Time.time * uvSpeedY))
            .Where(_ => isChange)
            .Subscribe(_ =>
            {
                UpdateAnime();
            })
            .AddTo(gameObject);
    }

    private void UpdateAnime()
    {
        var nextColors = new Color[4];
        // The vertices blend at different times: 0 and 1 over progress 0.25-0.75, 2 over 0.5-1,
        // and 3 over 0-0.5. The mesh must have exactly four vertices for this array to be
        // accepted.
        nextColors[0] = Color.Lerp(curColor, nextColor, Mathf.Clamp((changeProgress - 0.25f) * 2, 0, 1));
        nextColors[1] = Color.Lerp(curColor, nextColor, Mathf.Clamp((changeProgress - 0.25f) * 2, 0, 1));
        nextColors[2] = Color.Lerp(curColor, nextColor, Mathf.Clamp((changeProgress - 0.5f) * 2, 0, 1));
        nextColors[3] = Color.Lerp(curColor, nextColor, Mathf.Clamp(changeProgress * 2, 0, 1));
        mesh.colors = nextColors;
        // With changeTime 2 the blend takes two seconds. Once progress passes 1, a normal change
        // commits the color, while a stop keeps calling the end callback every frame.
        changeProgress += Time.deltaTime / changeTime;
        if (1 < changeProgress)
        {
            if (!isDestroy)
            {
                curColor = nextColor;
                isChange = false;
            }
            else
            {
                base.Stop();
            }
        }
    }

    public override void UpdateEffect(MonitorLoopEffectData effectData, float startTime)
    {
        base.UpdateEffect(effectData, startTime);
        // Density 4 tiles the texture 4 times across and 3 times down.
        materials[0].mainTextureScale = new Vector2(effectData.Density, effectData.Density * monitorAspectRate);

        uvSpeedX = effectData.Speed.x;
        uvSpeedY = effectData.Speed.y;
    }

    public override void Stop()
    {
        nextColor = curColor;
        nextColor.a = 0;
        changeProgress = 0;
        isChange = true;
        isDestroy = true;
    }

    public override void FadeOut()
    {
        SetDestroyEvent();
        Stop();
    }

    public override void SetUnitColor(MonitorLoopEffectData effectData)
    {
        var color = effectData.CustomColor;
        if (effectData.IsApplyUnitColor)
        {
            // 推し👼の設定読み込み
            var colorSet = GameMaster.GetData<UnitColorSet>();
            color = colorSet.GetMemberColor(LiveData.OshimenType.GetHashCode());
        }

        nextColor = color;
        changeProgress = 0;
        isChange = true;
    }
}
