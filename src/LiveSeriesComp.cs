/*
 * Singleton that runs the series-complete performance. SetData or PlayId builds the static Data.
 * LoadData then fills in its asset and starts the sound download. Play binds the sound and starts
 * OnBindFinished, which sets motions, camera, effects and sounds, waits, fades, calls Release and
 * then the end callback. Release clears the shared Data, and the coroutine stops if it finds it
 * cleared after a wait.
 */
using System;
using System.Collections;
using UnityEngine;
using CRI.Adx2;
using VELBEVEX;

public class LiveSeriesComp : SingletonMonoBehaviour<LiveSeriesComp>
{
    /// <summary>
    /// The data is static and shared by every instance. Release sets it to null.
    /// </summary>
    private static Data seriesCompData;
    public static Data SeriesCompData { get { return seriesCompData; } }

    event Action EndEvent;

    public static void SetData()
    {
        // The rarity comes from the Tops card of the selected deck.
        int rark = SingletonClass<DeckDataManager>.Instance.GetSelectDeckCards()[(int)PartsType.Tops].Values.Rare;
        seriesCompData = new Data(LivePlayData.SeriesCompAnimeId, (Card.Rarity)rark);
    }

    /// <summary>
    /// SetData must run first, because a null seriesCompData throws here. errorEvent runs when the
    /// asset loads as null. The sound download is started right away without waiting for the asset
    /// callback.
    /// </summary>
    public static void LoadData(Action errorEvent)
    {
        LoaderManager.LoadData<SeriesCompleteData>(seriesCompData.assetPath, seriesCompData.assetName, (assetName, asset) =>
        {
            if (asset != null)
            {
                SeriesCompData.assetData = asset;
            }
            else
            {
                errorEvent();
            }
        });

        LoaderManager.DownloadCpkData(SeriesCompData.soundPath);
    }

    public void Play(Action endEvent)
    {
        SingletonMonoBehaviour<SpecialEffectManager>.Instance.Init();
        LiveUnit.EventModel.HideMike();
        LiveUnit.EventModel.SetSpringEnabled(false);
        EndEvent = endEvent;
        LoaderManager.LoadCpkData(BinderType.Music, seriesCompData.soundPath, seriesCompData.soundFileName, (isSucceeded) =>
        {
            // A failed bind is only logged, and the performance still goes on.
            if(!isSucceeded) LHDebug.LogError("Fanser voice binding...");
            base.StartCoroutine(OnBindFinished());
        });
    }

    /// <summary>
    /// The background is replaced only at rarity GracefulSummerNight or higher, and only when the
    /// asset has a BgTexture; Release shows the stage again.
    /// </summary>
    IEnumerator OnBindFinished()
    {
        //3D演出処理
        if ((int)seriesCompData.rarity >= (int)Card.Rarity.GracefulSummerNight &&
            seriesCompData.assetData.BgTexture != null)
        {
            SingletonMonoBehaviour<Stage.LiveStageMain>.Instance.Hide();
            SingletonMonoBehaviour<SpecialEffectManager>.Instance.SetBgTexture(seriesCompData.assetData.BgTexture);
        }

        LiveUnit.EventModel.MyMotionController.OverrideMotion(CharacterMotions.Body.SeriesComp, seriesCompData.assetData.BodyMotion);

        // FaceMotion depends on OshimenType. When it is null, the asset's FaceMotionDatas are
        // played as separate coroutines instead.
        if (seriesCompData.FaceMotion != null)
        {
            LiveUnit.EventModel.MyMotionController.OverrideMotion(CharacterMotions.Facial.Custom, seriesCompData.FaceMotion);
        }

        LiveUnit.EventModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.SeriesComp);

        if (seriesCompData.FaceMotion != null)
        {
            LiveUnit.EventModel.MyMotionController.PlayCustomFacialMotion();
        }
        else
        {
            foreach (SpecialEffect.FaceMotionData facialMotionData in seriesCompData.assetData.FaceMotionDatas)
            {
                StartCoroutine(SingletonMonoBehaviour<SpecialEffectManager>.Instance.PlayFacial(facialMotionData));
            }
        }

        // The camera is scaled to the model's TallRate; Release resets it.
        LiveCameraManager.MainLiveCamera.SetScale(LiveUnit.EventModel.TallRate);

        if (seriesCompData.isComplete == false)
        {
            SingletonMonoBehaviour<LiveCameraManager>.Instance.PlayMainAnimation(LiveCamera.AnimeType.SeriesCompA);
        }
        else
        {
            SingletonMonoBehaviour<LiveCameraManager>.Instance.PlayMainAnimation(LiveCamera.AnimeType.SeriesCompB);
        }

        if (seriesCompData.isComplete)
        {
            if (SingletonMonoBehaviour<LiveUI>.Instance != null)
            {
                SingletonMonoBehaviour<LiveEffect2D>.Instance.PlaySeriesAnime();
            }
        }

        if (SingletonMonoBehaviour<LiveUI>.Instance != null)
        {
            SingletonMonoBehaviour<LiveUI>.Instance.PlayBonusAp(LiveData.FinalAppealPoint, 0);
        }

        foreach (SpecialEffect.Effect2D effect2D in seriesCompData.assetData.Effect2DList)
        {
            StartCoroutine(SingletonMonoBehaviour<SpecialEffectManager>.Instance.PlayEffect2D(effect2D));
        }

        foreach (SpecialEffect.Effect3D effect3D in seriesCompData.assetData.Effect3DList)
        {
            StartCoroutine(SingletonMonoBehaviour<SpecialEffectManager>.Instance.PlayEffect3D(effect3D));
        }

        if (seriesCompData.isComplete)
        {
            StartCoroutine(SingletonMonoBehaviour<SpecialEffectManager>.Instance.PlayVoice(seriesCompData.assetData.VoiceDelayTime, seriesCompData.soundFileName));
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_seriescomp_04);
        }
        else
        {
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_seriescomp_00);
        }

        // Springs were turned off in Play and come back on after one second.
        yield return new WaitForSeconds(1.0f);
        LiveUnit.EventModel.SetSpringEnabled(true);
        // Release may have run during the wait, for example from OnDestroy. In that case the
        // coroutine stops here.
        if (seriesCompData == null)
        {
            yield break;
        }
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_cheer_02);

        // The wait after the cheer is one second for an incomplete series and three for a complete
        // one.
        if (seriesCompData.isComplete == false)
        {
            yield return new WaitForSeconds(1.0f);
        }
        else
        {
            yield return new WaitForSeconds(3.0f);
        }

        if (seriesCompData == null)
        {
            yield break;
        }
        if (SingletonMonoBehaviour<LiveStartAction>.Instance != null)
        {
            SingletonMonoBehaviour<LiveStartAction>.Instance.HideSkip();

            yield return StartCoroutine(SingletonMonoBehaviour<LiveStartAction>.Instance.FadeOut(2.0f));
        }

        // Release runs before EndEvent, so the callback already sees SeriesCompData as null.
        Release();
        if (EndEvent != null)
        {
            EndEvent();
        }
    }

    /// <summary>
    /// Checks each singleton before use, except SpecialEffectManager, so it can still run when
    /// those others are absent.
    /// </summary>
    public void Release()
    {
        SingletonMonoBehaviour<SpecialEffectManager>.Instance.Release();

        if (SingletonMonoBehaviour<Stage.LiveStageMain>.Instance != null)
        {
            SingletonMonoBehaviour<Stage.LiveStageMain>.Instance.Show();
        }

        if (SingletonMonoBehaviour<LiveCameraManager>.Instance != null)
        {
            LiveCameraManager.MainLiveCamera.ResetScale();
        }
        if (SingletonMonoBehaviour<LiveUnit>.Instance != null)
        {
            LiveUnit.EventModel.MyMotionController.PlayFacialMotion(CharacterMotions.Facial.Default, false);
        }
        if (seriesCompData != null)
        {
            seriesCompData = null;
        }
    }

    protected override void OnDestroy()
    {
        Release();
        base.OnDestroy();
    }

    /// <summary>
    /// Always uses SuperRare rarity. Play starts only when the asset loads. With a null asset
    /// nothing happens, and endEvent is never called.
    /// </summary>
    public void PlayId(int seriescompId, Action endEvent = null)
    {
        seriesCompData = new Data(seriescompId, Card.Rarity.SuperRare);

        LoaderManager.LoadData<SeriesCompleteData>(seriesCompData.assetPath, seriesCompData.assetName, (assetName, asset) =>
        {
            if (asset != null)
            {
                seriesCompData.assetData = asset;
                Play(endEvent);
            }
        });
    }

    [Serializable]
    public class Data
    {

        public int id;
        public bool isComplete;
        public int seriesCompId;
        public Card.Rarity rarity;
        public string assetPath;
        public string assetName;
        public string soundPath;
        public string soundFileName;

        public SeriesCompleteData assetData;

        public Data(int id, Card.Rarity rarity)
        {
            this.id = id;
            // Only an id above 0 counts as complete and reads the deck's SeriesCompId. Otherwise
            // seriesCompId stays 0, so the sound path and file name are built from 0.
            this.isComplete = 0 < this.id;
            if (this.isComplete)
            {
                this.seriesCompId = SingletonClass<DeckDataManager>.Instance.SelectDeck.SeriesCompId;
            }
            this.rarity = rarity;

            assetPath = string.Format(GameMaster.GetData<AssetName>().SeriesCompPathFormat, this.id);
            assetName = string.Format(GameMaster.GetData<AssetName>().SeriesCompNameFormat, this.id);
            soundPath = string.Format(GameMaster.GetData<AssetName>().SeriesCompSoundPathFormat, seriesCompId);
            soundFileName = string.Format(GameMaster.GetData<AssetName>().SeriesCompSoundFileFormat, seriesCompId);
        }

        public AnimationClip FaceMotion
        {
            get
            {
                // OshimenType is 1-based into FaceMotions. For example, OshimenType 3 with two
                // motions gives index 2, which is not below Count 2, so the result is null.
                return ((int)LiveData.OshimenType - 1 >= assetData.FaceMotions.Count) ? null : assetData.FaceMotions[(int)LiveData.OshimenType - 1];
            }
        }
    }
}
