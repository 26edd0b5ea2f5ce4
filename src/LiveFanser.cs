/*
 * Runs the fan-service interlude of a live. SetDatas builds a static list of candidate
 * performances, sorted from highest to lowest rarity with a Failed fallback, and LoadData fetches
 * each candidate's asset and sound. Play picks an entry from the earned AP and miss count and
 * stages the model, camera and lighting. Once the sound bank binds, OnBindFinished starts motions,
 * effects, voice and SE, then Evaluate adds the bonus and OnFanserFinished restores the stage and
 * clears the list. SetDatas or PlayId must therefore run again before the next Play.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using MonoBehaviourExtension;

public class LiveFanser : SingletonMonoBehaviour<LiveFanser>
{
    //----------------------------
    // public, private members...
    //----------------------------
    [Serializable]
    public class Data
    {
        public int id;
        public Rarity rarity;
        public int targetAp;
        public int bonusScore;
        public string assetPath;
        public string assetName;
        public string soundPath;
        public string soundName;
        public string voiceFileName;
        public FanserData assetData;

        /// <summary>
        /// Derives everything but assetData from the id and rarity. bonusScore is FanserPoints
        /// indexed by the rarity's integer value (Failed 0 up to SuperRare 4), each path is an
        /// AssetName format filled with the id, and the voice file also takes the lowercased
        /// OshimenType name.
        /// </summary>
        public Data(int id, Rarity rarity, int targetAp)
        {
            this.id = id;
            this.rarity = rarity;
            this.targetAp = targetAp;

            bonusScore = LiveData.ScoreConfig.FanserPoints[(int)rarity];
            assetPath = string.Format(GameMaster.GetData<AssetName>().FanserDataPathFormat, id);
            assetName = string.Format(GameMaster.GetData<AssetName>().FanserNamePathFormat, id);
            soundPath = string.Format(GameMaster.GetData<AssetName>().FanserSoundPathFormat, id);
            soundName = string.Format(GameMaster.GetData<AssetName>().FanserSoundNameFormat, id);
            voiceFileName = string.Format(GameMaster.GetData<AssetName>().FanserVoiceFileFormat, id,
                                          LiveData.OshimenType.ToString().ToLower());
        }

        public Data()
        {
        }

        /// <summary>
        /// Treats OshimenType value 1 as index 0 and returns null when that index is at or past the
        /// list's count, so callers fall back to FaceMotionDatas.
        /// </summary>
        public AnimationClip FaceMotion
        {
            get
            {
                var i = (int)LiveData.OshimenType - 1;
                return i < assetData.FaceMotions.Count ? assetData.FaceMotions[i] : null;
            }
        }
    }
    public enum Rarity { Failed, Normal, Rare, HighRare, SuperRare }

    /// <summary>
    /// Delays in seconds, counted from OnBindFinished, for Evaluate and for the stage restore.
    /// </summary>
    private float waitForEvaluateTime = 4.0f;
    private float waitForEndTime      = 4.85f;

    /// <summary>
    /// Static and shared by every caller; Release empties it, which is also what PlayId's
    /// completion observer waits for.
    /// </summary>
    private static List<Data> fanserList = new List<Data>();
    public static List<Data> FanserList { get { return fanserList; } }

    /// <summary>
    /// A miss count at or above this selects the Failed entry; while it is 0, even zero misses do.
    /// </summary>
    private static int limitMissCount = 0;

    /// <summary>
    /// Sorting by descending rarity leaves the Failed entry (targetAp 0) last. A first-match search
    /// by targetAp then returns the highest rarity reached, or Failed for any non-negative AP.
    /// List.Sort is unstable, so entries of equal rarity may come out in any order.
    /// </summary>
    public static void SetDatas()
    {
        // 失敗フラグ用に先頭に追加しておく.
        limitMissCount = LivePlayData.MissFanServiceCount;
        fanserList.Clear();
        fanserList.Add(new Data(0, Rarity.Failed, 0));

        if (LivePlayData.FanServiseList != null)
        {
            foreach (var fs in LivePlayData.FanServiseList)
            {
                fanserList.Add(new Data(fs.FanServiceId, (Rarity)fs.Rare, fs.TargetAp));
            }
        }

        // 入替処理
        fanserList.Sort((a, b) => (int)b.rarity - (int)a.rarity);
    }

    /// <summary>
    /// Starts asynchronous loads for every listed entry, so SetDatas must run first. Each callback
    /// finds its entry again by assetName, and errorEvent may fire once per failing asset or sound.
    /// </summary>
    public static void LoadData(Action errorEvent)
    {
        foreach (var fs in FanserList)
        {
            // 各fansarのアセットを読み込み
            LoaderManager.LoadData<FanserData>(fs.assetPath, fs.assetName,
                                               (string assetName, FanserData asset) =>
                                               {
                                                   if (asset != null)
                                                   {
                                                       var fs2 = fanserList.FirstOrDefault(l => l.assetName == assetName);
                                                       fs2.assetData = asset;
                                                   }
                                                   else errorEvent();
                                               });

            // 各fansarのサウンドを読み込み
            LoaderManager.DownloadCpkData(fs.soundPath, null, errorEvent);
        }
    }

    /// <summary>
    /// The chosen entry's assetData must already be loaded, since HasMike is read at once.
    /// OnBindFinished runs even when binding fails, which only logs an error.
    /// </summary>
    public void Play(int getAp, int missCount)
    {
        SingletonMonoBehaviour<SpecialEffectManager>.Instance.Init();
        SingletonMonoBehaviour<LiveUnit>.Instance.HideDanceUnits();

        LiveUnit.EventModel.Show();
        LiveUnit.EventModel.SetSpringEnabled(true);
        LiveUnit.EventModel.SetOutlineLength(0.001f);
        LiveUnit.EventModel.SetCustomTrans(SingletonMonoBehaviour<Stage.LiveStageMain>.Instance.StageModel.FanserCenter);
        LiveCameraManager.MainLiveCamera.SetCustomTrans(SingletonMonoBehaviour<Stage.LiveStageMain>.Instance.StageModel.FanserCenter);
        SingletonMonoBehaviour<LiveLightingManager>.Instance.SetCustomPosition(new Vector3(0, -1, 0));

        var fanserData = GetFanserData(getAp, missCount);
        LiveData.ActiveFanserData = fanserData;

        if (fanserData.assetData.HasMike) LiveUnit.EventModel.ShowMike();
        else LiveUnit.EventModel.HideMike();
        LoaderManager.LoadCpkData(CRI.Adx2.BinderType.Music, fanserData.soundPath, fanserData.soundName,
                                  (isSucceeded) =>
                                  {
                                      if (!isSucceeded) VELBEVEX.LHDebug.LogError("Fanser voice binding...");
                                      OnBindFinished(fanserData);
                                  });
    }

    void OnBindFinished(Data fanserData)
    {
        SingletonMonoBehaviour<LiveLightingManager>.Instance.SetCustomRotation(fanserData.assetData.LightingRotation);

        // モニターに表示エフェクトをセット
        if (0 < fanserData.assetData.MonitorEffectId)
            SingletonMonoBehaviour<Monitor>.Instance.PlayId(fanserData.assetData.MonitorEffectId);

        // ブルーム調整
        LiveCameraManager.MainLiveCamera.Settings.UpdateBloomIntensity(LiveCameraSettings.BloomType.Normal);

        // With a background texture, the stage and cyalume are hidden so only the texture shows;
        // OnFanserFinished shows them again either way.
        var isBgImageAvailable = fanserData.assetData.BgTexture != null;
        LiveUnit.EventModel.SetShadowAvailable(false);
        if (isBgImageAvailable)
        {
            SingletonMonoBehaviour<Stage.LiveStageMain>.Instance.Hide();
            SingletonMonoBehaviour<Stage.LiveStageMain>.Instance.CyalumeHide();
            SingletonMonoBehaviour<SpecialEffectManager>.Instance.SetBgTexture(fanserData.assetData.BgTexture);
        }

        LiveUnit.EventModel.MyMotionController.OverrideMotion(CharacterMotions.Body.Fanser, fanserData.assetData.BodyMotion);
        if (fanserData.FaceMotion != null)
            LiveUnit.EventModel.MyMotionController.OverrideMotion(CharacterMotions.Facial.Custom, fanserData.FaceMotion);
        LiveUnit.EventModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.Fanser);
        // A custom face clip wins; only without one are FaceMotionDatas played, each in its own
        // coroutine.
        if (fanserData.FaceMotion != null) LiveUnit.EventModel.MyMotionController.PlayCustomFacialMotion();
        else foreach (var f in fanserData.assetData.FaceMotionDatas) StartCoroutine(SingletonMonoBehaviour<SpecialEffectManager>.Instance.PlayFacial(f));

        // ズーム処理
        LiveCameraManager.MainLiveCamera.SetScale(LiveUnit.EventModel.TallRate);

        // カメラの再生
        SingletonMonoBehaviour<LiveCameraManager>.Instance.PlayOverAnimation(LiveCamera.AnimeType.Fanser,
                                                                             fanserData.assetData.CameraMotion);

        // UI再生
        SingletonMonoBehaviour<LiveEffect2D>.Instance.PlayFanserAnime(fanserData.assetData.TitleTex,
                                                                      fanserData.rarity,fanserData.assetData.FanserName);

        // エフェクト再生
        foreach (var e in fanserData.assetData.Effect2DList)
            StartCoroutine(SingletonMonoBehaviour<SpecialEffectManager>.Instance.PlayEffect2D(e));
        foreach (var e in fanserData.assetData.Effect3DList)
            StartCoroutine(SingletonMonoBehaviour<SpecialEffectManager>.Instance.PlayEffect3D(e));

        // 音声再生.
        StartCoroutine(
            SingletonMonoBehaviour<SpecialEffectManager>.Instance.PlayVoice(
                fanserData.assetData.VoiceDelayTime, fanserData.soundName, fanserData.voiceFileName));

        // SE files are numbered from 1, so three delay times give file numbers 1, 2 and 3, each
        // played after its own delay.
        for (var i = 0; i < fanserData.assetData.SeDelayTimes.Count; i++)
        {
            var fileName = string.Format(GameMaster.GetData<AssetName>().FanserSeFileFormat, fanserData.id, i + 1);
            StartCoroutine(
                SingletonMonoBehaviour<SpecialEffectManager>.Instance.PlaySe(
                    fanserData.assetData.SeDelayTimes[i], fanserData.soundName, fileName));
        }

        // フレームずらしたもの
        this.DelayTime(waitForEvaluateTime, Evaluate);
        this.DelayTime(waitForEndTime, () => {
            this.DelayFrame(1, () => { OnFanserFinished(); });
        });
    }

    /// <summary>
    /// Undoes the staging done by Play and OnBindFinished; dance units reappear only if a LiveSound
    /// instance exists. The final Release triggers PlayId's endEvent.
    /// </summary>
    void OnFanserFinished()
    {
        if (SingletonMonoBehaviour<LiveSound>.Instance != null)
            SingletonMonoBehaviour<LiveUnit>.Instance.ShowDanceUnits();
        SingletonMonoBehaviour<Stage.LiveStageMain>.Instance.Show();
        SingletonMonoBehaviour<Stage.LiveStageMain>.Instance.CyalumeResume();

        SingletonMonoBehaviour<SpecialEffectManager>.Instance.Release();

        LiveUnit.EventModel.ResetTrans();
        LiveCameraManager.MainLiveCamera.ResetTrans();
        LiveUnit.EventModel.SetSpringEnabled(false);
        LiveUnit.EventModel.Hide();
        LiveCameraManager.MainLiveCamera.ResetScale();
        LiveCameraManager.MainLiveCamera.Settings.ResetBloomIntensity();
        SingletonMonoBehaviour<LiveLightingManager>.Instance.ResetCustomRotation();
        SingletonMonoBehaviour<LiveLightingManager>.Instance.ResetCustomPosition();

        if (SingletonMonoBehaviour<LiveMain>.Instance != null)
            SingletonMonoBehaviour<LiveMain>.Instance.IsDanceMotion = true;
        SingletonMonoBehaviour<LiveUnit>.Instance.ResumeDanceMotion();

        // キャッシュクリア
        Release();
    }

    /// <summary>
    /// Reads LiveData.ActiveFanserData, which Play sets. For example, bonusScore 1000 at scoreRate
    /// 0.55 truncates to 550. Skill handlers get it by ref with the rarity and may change it, and
    /// score and UI apply only if it stays above 0.
    /// </summary>
    void Evaluate()
    {
        if (LiveData.MiniGameEvaluateData != null)
        {
            var bonusScore = (int)(LiveData.ActiveFanserData.bonusScore * LiveData.MiniGameEvaluateData.scoreRate);
            Skill.EventRegister.FanserBonusEvent.Invoke(ref bonusScore, new int[] { (int)LiveData.ActiveFanserData.rarity });
            Skill.EventRegister.FanserTriggerEvent.Invoke(new int[] { (int)LiveData.ActiveFanserData.rarity });
            if (0 < bonusScore)
            {
                SingletonMonoBehaviour<LiveMain>.Instance.GetScore(bonusScore, true);
                SingletonMonoBehaviour<LiveUI>.Instance.PlayFanserBonus(LiveData.MiniGameEvaluateData.bonusId);
            }
        }
    }

    /// <summary>
    /// Misses outrank AP: with limitMissCount 3, three misses give Failed. Otherwise, with
    /// SuperRare at targetAp 80 ahead of Rare at 40, getAp 50 yields Rare.
    /// </summary>
    private Data GetFanserData(int getAp, int missCount)
    {
        var data = limitMissCount <= missCount ?
                       fanserList.FirstOrDefault(l => l.rarity == Rarity.Failed) :
                       fanserList.FirstOrDefault(l => l.targetAp <= getAp);
        LiveData.ActiveFanserData = data;
        return data;
    }

    /// <summary>
    /// Same selection without an instance. On an empty list, data is null and reading rarity
    /// throws.
    /// </summary>
    public static Rarity GetFanserRarity(int getAp, int missCount)
    {
        var data = limitMissCount <= missCount ?
                       fanserList.FirstOrDefault(l => l.rarity == Rarity.Failed) :
                       fanserList.FirstOrDefault(l => l.targetAp <= getAp);
        LiveData.ActiveFanserData = data;
        return data.rarity;
    }

    public static void Release()
    {
        fanserList.Clear();
    }    


    protected override void OnDestroy()
    {
        if (0 < fanserList.Count) Release();
        base.OnDestroy();
    }

    /// <summary>
    /// Replaces the list with one SuperRare entry at targetAp 0 and sets limitMissCount to 20, so
    /// Play(1, 0) selects it. Play starts a frame after the asset arrives; if the asset never
    /// loads, the list stays filled and endEvent is never called.
    /// </summary>
    public void PlayId(int fanserId, Action endEvent = null)
    {
        fanserList.Clear();
        fanserList.Add(new Data(fanserId, Rarity.SuperRare, 0));
        limitMissCount     = 20;

        LoaderManager.LoadData<FanserData>(fanserList[0].assetPath, fanserList[0].assetName,
                                           (string assetName, FanserData asset) => {
                                               if (asset != null)
                                               {
                                                   fanserList[0].assetData = asset;
                                                   this.DelayFrame(1, () => {
                                                       Play(1, 0);
                                                   });
                                               }
                                               else Debug.LogWarning(string.Format("Error: PlayId({0})", fanserId));
                                           });

        // Checks the count every frame and calls endEvent once, the first time it is 0.
        this.ObserveEveryValueChanged(x => fanserList.Count)
            .Where(count => count == 0)
            .First()
            .Subscribe(_ => {
                if(endEvent != null) endEvent();
            });
    }
}
