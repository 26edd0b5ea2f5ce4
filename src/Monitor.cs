/*
 * Drives the live background monitor. This singleton caches MonitorScript assets by asset name,
 * starts each script's loop effects as child MonitorEffect instances, and fades the monitor
 * camera's background toward the script's color. LoadData gathers the monitor ids that the current
 * live script uses and loads them asynchronously, and PlayId then plays a cached script or loads
 * it on demand. Running effects live in curLoopEffects, which the index-based methods address and
 * which each effect's end event trims. Effects play only when high quality is set in the save data
 * and IsActive is true.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UniLinq;

/// <summary>
/// ライブ時の背景エフェクトを動作させるためのクラス
/// </summary>
public class Monitor : SingletonMonoBehaviour<Monitor>
{
    [SerializeField]
    private Camera monitorCamera;
    [SerializeField]
    private Texture2D lowMonitorTexture;

    /// <summary>
    /// Static flag backed by isActive. Setting it also shows or hides the monitor camera, and
    /// turning it off calls PlayId with id 0, which in high quality fades out the current effects
    /// and starts nothing.
    /// </summary>
    public static bool IsActive
    {
        get
        {
            return isActive;
        }

        set
        {
            isActive = value;
            Instance.monitorCamera.gameObject.SetActive(isActive);

            if (!isActive)
            {
                Instance.PlayId(0, 0);
            }
        }
    }

    public static string GetAssetName(int monitorId)
    {
        return string.Format(GameMaster.GetData<AssetName>().MonitorScriptNameFormat, monitorId);
    }

    public static void LoadData(Action<bool> endEvent)
    {
        var monitorIds = new List<int>();

        // Each element of a Stage event is paired with the action id at the same index, so the
        // elements and actionIds must line up.
        var liveEvents = LiveData.CurLiveScript.eventDatas;
        var stageEvents = liveEvents.Where(e => e.type == LiveEventType.Stage).ToList();
        foreach (var stageEvent in stageEvents)
        {
            var elms = LiveData.GetLiveElements(stageEvent);
            for (int i = 0; i < elms.Length; i++)
            {
                var stageLiveElm = elms[i] as LiveEventStage;
                if (stageLiveElm.objType == LiveEventStage.ObjectType.Monitor)
                {
                    monitorIds.Add(stageEvent.actionIds[i]);
                }
            }
        }

        // Distinct keeps a monitor used by several events from being loaded twice.
        LoadData(monitorIds.Distinct().ToArray(), endEvent);
    }
    public static void LoadData(int[] monitorIds, Action<bool> endEvent)
    {
        // The cache is cleared before any load starts, so after a call only the scripts requested
        // here remain cached, once they load.
        scripts.Clear();
        foreach (var monitorId in monitorIds)
        {
            // Ids of zero or below are logged and skipped, and endEvent is not called for them.
            if (0 < monitorId)
            {
                var path = string.Format(GameMaster.GetData<AssetName>().MonitorScriptPathFormat, monitorId);
                var scriptName = GetAssetName(monitorId);

                // The callback runs once per id, so endEvent is called once for each positive id
                // rather than once for the batch, and it receives whether that load returned an
                // asset.
                LoaderManager.LoadData<MonitorScript>(path, scriptName, (assetName, asset) =>
                {
                    var isSucceeded = (asset != null);
                    if (isSucceeded)
                    {
                        if (!scripts.ContainsKey(assetName))
                        {
                            scripts.Add(assetName, asset);
                        }
                    }
                    else
                    {
                        VELBEVEX.LHDebug.LogError(string.Format("Load MonitorScriptData: {0}", scriptName));
                    }

                    if (endEvent != null)
                    {
                        endEvent(isSucceeded);
                    }
                });
            }
            else
            {
                Debug.LogError(string.Format("Invalid monitorId: {0}", monitorId));
            }
        }
    }

    /// <summary>
    /// Scripts keyed by asset name, shared by all instances and emptied by LoadData and Release.
    /// </summary>
    private static Dictionary<string, MonitorScript> scripts = new Dictionary<string, MonitorScript>();
    private List<MonitorEffect> curLoopEffects = new List<MonitorEffect>();
    private Color curBackgroundColor = Color.black;
    private float backgroundChangeTime = 1.0f;

    private MonitorLoopEffectData nextEffectData;
    private static bool isActive = true;

    public void Initialize(int monitorId = 0)
    {
        if (UserDataLoader.SaveData.IsHighQuality)
        {
            // Starts the script two seconds into its effects. With the default id 0, this only
            // fades out what is running.
            PlayId(monitorId, 2);
        }
        else if (Stage.LiveStageMain.Instance != null)
        {
            // In low quality no effects play; instead the stage model's monitor gets the normal
            // shader and the fixed low-quality texture.
            Stage.LiveStageMain.Instance.StageModel.Monitor.SetNormalShader();
            Stage.LiveStageMain.Instance.StageModel.Monitor.SetTexture(lowMonitorTexture);
        }
    }

    public void PlayId(int monitorId, float startTime = 0)
    {
        if (!UserDataLoader.SaveData.IsHighQuality) { return; }

        // Current effects are told to fade out and then dropped from the list at once, so later
        // index-based calls address only the effects that this play starts.
        foreach (var fx in curLoopEffects)
        {
            fx.FadeOut();
        }
        curLoopEffects.Clear();

        if (monitorId <= 0 || !IsActive)
        {
            // 画面を暗転させて何も再生しない
            return;
        }

        var assetName = GetAssetName(monitorId);
        if (scripts.ContainsKey(assetName))
        {
            Play(scripts[assetName], startTime);
        }
        else
        {
            // Loading on demand goes through LoadData, which empties the cache first; the script
            // plays only if the load succeeds.
            LoadData(new int[] { monitorId }, isSucceeded =>
            {
                if (isSucceeded)
                {
                    Play(scripts[assetName], startTime);
                }
            });
        }
    }

    private void Play(MonitorScript effect, float startTime)
    {
        foreach (var loopEffect in effect.LoopEffects)
        {
            StartEffect(loopEffect, startTime);
        }

        // Each frame sets the color at time / backgroundChangeTime and then adds the frame time.
        // Once time exceeds 1 second, the final color is set, curBackgroundColor is updated and
        // Take(1) ends the subscription. At 60 frames per second this takes 61 frames.
        float time = 0;
        var afterColor = effect.BackgroundColor;
        this
            .UpdateAsObservable()
            .Do(_ =>
            {
                monitorCamera.backgroundColor = Color.Lerp(curBackgroundColor, afterColor, (time / backgroundChangeTime));
                time += Time.deltaTime;
            })
            .Where(_ => (backgroundChangeTime < time))
            .Take(1)
            .Subscribe(_ =>
            {
                curBackgroundColor = afterColor;
                monitorCamera.backgroundColor = curBackgroundColor;
            });
    }

    /// <summary>
    /// モニターを停止する
    /// </summary>
    public void Stop()
    {
        Stage.LiveStageMain.Instance.StageModel.Monitor.SetNormalShader();
    }

    #region Effect

    /// <summary>
    /// 背景エフェクトを再生する用のメソッド
    /// </summary>
    public void StartEffect(MonitorLoopEffectData effectData, float startTime)
    {
        if (effectData.Effect == null)
        {
            Debug.LogWarning("Error: Not found effect");
            return;
        }

        // Each effect is a new instance of the prefab, placed under the monitor at the data's
        // position. It is initialized before its end event is set. That event removes it from
        // curLoopEffects, and FadeOut replaces the event with self-destruction.
        var monitorEffect = Instantiate(effectData.Effect);
        monitorEffect.transform.SetParent(transform);
        monitorEffect.transform.localPosition = new Vector3(effectData.Pos.x, effectData.Pos.y, 0);
        monitorEffect.transform.localRotation = Quaternion.identity;
        monitorEffect.Init(effectData, startTime);
        monitorEffect.SetEndEvent(OnStopEvent);
        curLoopEffects.Add(monitorEffect);
    }

    /// <summary>
    /// index must be within curLoopEffects; the null check covers entries whose object has been
    /// destroyed.
    /// </summary>
    public void StopEffect(int index)
    {
        if (curLoopEffects[index] != null)
        {
            curLoopEffects[index].Stop();
        }
    }

    public void StopEffects()
    {
        for (int i = 0; i < curLoopEffects.Count; i++)
        {
            StopEffect(i);
        }
    }

    public void FadeOutEffect(int index)
    {
        if (curLoopEffects[index] != null)
        {
            curLoopEffects[index].FadeOut();
        }
    }

    public void UpdateEffect(int index, MonitorLoopEffectData effectData, float startTime = 0)
    {
        if (curLoopEffects[index] != null)
        {
            curLoopEffects[index].UpdateEffect(effectData, startTime);
        }
    }

    /// <summary>
    /// エフェクトが停止したときのイベント
    /// </summary>
    private void OnStopEvent(MonitorEffect effect)
    {
        if (curLoopEffects.Contains(effect))
        {
            curLoopEffects.Remove(effect);
        }
    }

    #endregion


    public void EaseIn()
    {
        Stage.LiveStageMain.Instance.StageModel.Monitor.EaseIn(OnEaseInFinished);
    }

    private void OnEaseInFinished()
    {
    }

    /// <summary>
    /// Stops the running effects, hides the monitor camera and empties the static script cache.
    /// </summary>
    public static void Release()
    {
        Instance.StopEffects();
        Instance.monitorCamera.gameObject.SetActive(false);
        scripts.Clear();
    }
}
