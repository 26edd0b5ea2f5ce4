/*
 * Central audio control for CRI ADX2 playback, kept as a singleton component: one background-music
 * source plus SE and voice source pools that grow on demand. Category volumes combine a saved user
 * level on a 0–10 scale with a per-category multiplier from CriVolumeSettings. Start attaches the
 * music fader, pushes those volumes and starts a latency measurement that fills LatencyTime.
 * PauseSounds records the sources it pauses in pausedSrcs and ResumeSounds unpauses exactly that
 * set and empties it. The pools are pruned only by UpdateSoundSrcList and UpdateSoundSrc.
 */
using System.Collections;
using UniLinq;
using UnityEngine;

public class CriSoundManager : SingletonMonoBehaviour<CriSoundManager>
{
    /// <summary>
    /// Cue sheet used by every PlayLocal overload.
    /// </summary>
    const string localCueSheetName = "DRLAP";
    public string LocalCueSheetName
    {
        get { return localCueSheetName; }
    }

    [SerializeField]
    CriAtomSource bgmSrc;
    public CriAtomSource BgmSrc
    {
        get { return bgmSrc; }
    }
    /// <summary>
    /// Set by the private PlayBgm and by RestartBgm; PlayBgm(CriAtomSource) leaves it unchanged.
    /// </summary>
    public CriAtomExPlayback BgmPlayback { get; private set; }

    /// <summary>
    /// Seconds, and zero until CheckLatency ends with status Done; IsInitializedLatency becomes
    /// true at the same point.
    /// </summary>
    public float LatencyTime { get; private set; }

    bool isEditorPause;

    [SerializeField]
    System.Collections.Generic.List<CriAtomSource> seSrcList = new System.Collections.Generic.List<CriAtomSource>();

    [SerializeField]
    System.Collections.Generic.List<CriAtomSource> voiceSrcList = new System.Collections.Generic.List<CriAtomSource>();

    /// <summary>
    /// Sources paused by PauseSounds. A non-empty list marks the paused state and makes further
    /// PauseSounds calls return early.
    /// </summary>
    System.Collections.Generic.List<CriAtomSource> pausedSrcs = new System.Collections.Generic.List<CriAtomSource>();

    /// <summary>
    /// Only stored through UpdateBgmRate; ResumeBgm passes it back through that same method.
    /// </summary>
    float bgmSpeedRate = 1.0f;
    public float BgmSpeedRate
    {
        get { return bgmSpeedRate; }
    }

    public bool IsBgmPlaying { get; private set; }
    public bool IsEndMusic
    {
        // Becomes true once bgmSrc reports PlayEnd, for example after a non-looping music cue has
        // finished.
        get { return bgmSrc != null && bgmSrc.status == CriAtomSource.Status.PlayEnd; }
    }

    float scenarioBgmVolume = 1f;

    /// <summary>
    /// Saved levels are divided by this, so level 10 gives the full category rate and level 5 gives
    /// half of it.
    /// </summary>
    static float maxValue = 10;
    public static float BgmVolumeRate
    {
        get { return GameMaster.GetData<CriVolumeSettings>().BgmVolume; }
    }
    public static float MusicVolumeRate
    {
        get { return GameMaster.GetData<CriVolumeSettings>().MusicVolume; }
    }
    public static float SeVolumeRate
    {
        get { return GameMaster.GetData<CriVolumeSettings>().SeVolume; }
    }
    public static float VoiceVolumeRate
    {
        get { return GameMaster.GetData<CriVolumeSettings>().VoiceVolume; }
    }
    /// <summary>
    /// Example: saved level 7 and a BgmVolumeRate of 0.8 give 7 / 10 * 0.8 = 0.56. MusicVolume
    /// reads the same slot 0; slot 1 is SE and slot 2 is voice.
    /// </summary>
    public static float BgmVolume
    {
        get { return UserDataLoader.SaveData.SoundVolumes[0] / maxValue * BgmVolumeRate; }
    }
    public static float MusicVolume
    {
        get { return UserDataLoader.SaveData.SoundVolumes[0] / maxValue * MusicVolumeRate; }
    }
    public static float SeVolume
    {
        get { return UserDataLoader.SaveData.SoundVolumes[1] / maxValue * SeVolumeRate; }
    }
    public static float VoiceVolume
    {
        get { return UserDataLoader.SaveData.SoundVolumes[2]/maxValue * VoiceVolumeRate; }
    }
    
    public bool IsInitializedLatency { get; set; }

    
    /// <summary>
    /// The fader must be attached before PlayBgm sets fade in and fade out times on bgmSrc.player.
    /// </summary>
    void Start()
    {
        CriAtom.AttachDspBusSetting("DspBusSetting_0");
        CriAtom.SetBusAnalyzer(true);
        bgmSrc.player.AttachFader();
        UpdateSoundVolumeSetting();

        StartCoroutine(CheckLatency());
    }

    /// <summary>
    /// Polls once per frame until the estimator reports Error or Done. The estimate is in
    /// milliseconds, so 120 becomes 0.12 s. FinalizeModule runs in both cases. After Error,
    /// LatencyTime stays 0 and IsInitializedLatency stays false.
    /// </summary>
    IEnumerator CheckLatency()
    {
        CriAtomExLatencyEstimator.InitializeModule();
        CriAtomExLatencyEstimator.EstimatorInfo info = CriAtomExLatencyEstimator.GetCurrentInfo();
        while (info.status != CriAtomExLatencyEstimator.Status.Error && CriAtomExLatencyEstimator.GetCurrentInfo().status != CriAtomExLatencyEstimator.Status.Done)
        {
            yield return null;
            info = CriAtomExLatencyEstimator.GetCurrentInfo();
        }
        CriAtomExLatencyEstimator.EstimatorInfo info3 = CriAtomExLatencyEstimator.GetCurrentInfo();
        if (info3.status == CriAtomExLatencyEstimator.Status.Done)
        {
            LatencyTime = (float)CriAtomExLatencyEstimator.GetCurrentInfo().estimated_latency * 0.001f;
            IsInitializedLatency = true;
            VELBEVEX.LHDebug.LogCustom("LatencyTime(s) : ", LatencyTime, VELBEVEX.LogOperation.Update);
        }
        CriAtomExLatencyEstimator.FinalizeModule();
    }

    /// <summary>
    /// Pushes all four category volumes from the saved levels; call it again after those levels
    /// change.
    /// </summary>
    public void UpdateSoundVolumeSetting()
    {
        CriAtom.SetCategoryVolume(CRI.Adx2.SoundCategory.BGM.ToString(), BgmVolume);
        CriAtom.SetCategoryVolume(CRI.Adx2.SoundCategory.MUSIC.ToString(), MusicVolume);
        CriAtom.SetCategoryVolume(CRI.Adx2.SoundCategory.SE.ToString(), SeVolume);
        CriAtom.SetCategoryVolume(CRI.Adx2.SoundCategory.VOICE.ToString(), VoiceVolume);
    }

    /// <summary>
    /// Uses the caller's localVolume in place of the saved level, with no division by maxValue, so
    /// it is on the 0–1 scale: 0.5 with a rate of 0.8 sets 0.4. A category outside the four cases
    /// changes nothing.
    /// </summary>
    public void UpdateSoundVolumeSetting(CRI.Adx2.SoundCategory category, float localVolume)
    {
        switch (category)
        {
            case CRI.Adx2.SoundCategory.BGM:
                CriAtom.SetCategoryVolume(CRI.Adx2.SoundCategory.BGM.ToString(), localVolume * BgmVolumeRate);
                break;
            case CRI.Adx2.SoundCategory.MUSIC:
                CriAtom.SetCategoryVolume(CRI.Adx2.SoundCategory.MUSIC.ToString(), localVolume * MusicVolumeRate);
                break;
            case CRI.Adx2.SoundCategory.SE:
                CriAtom.SetCategoryVolume(CRI.Adx2.SoundCategory.SE.ToString(), localVolume * SeVolumeRate);
                break;
            case CRI.Adx2.SoundCategory.VOICE:
                CriAtom.SetCategoryVolume(CRI.Adx2.SoundCategory.VOICE.ToString(), localVolume * VoiceVolumeRate);
                break;
        }
    }
    /// <summary>
    /// Sets the volume of the BGM source itself, not the BGM category volume.
    /// </summary>
    public void UpdateVolumeBgm(float localVolume)
    {
        bgmSrc.volume = localVolume * BgmVolumeRate;
    }

    /// <summary>
    /// Uses cueName as the sheet name too, with no loop, volume 1 and no BgmVolume scaling. isPrep
    /// is true, so the cue is loaded but left paused until ResumeBgm.
    /// </summary>
    public CriAtomSource PlayMusic(string cueName)
    {
        return PlayBgm(cueName, cueName, false, 1f, 1f, 0f, 0f, 0f, true);
    }

    /// <summary>
    /// Loops at scenarioBgmVolume, which the public overload below then multiplies by BgmVolume.
    /// </summary>
    public CriAtomSource PlayScenarioBgm(string cueName, float fadeInTime = 0.5f, float fadeOutTime = 2f)
    {
        return PlayBgm(cueName, true, scenarioBgmVolume, 1f, 0f, fadeInTime, fadeOutTime);
    }

    /// <summary>
    /// Example: volume 0.5 with BgmVolume 0.56 plays at 0.28. The cue name also serves as the sheet
    /// name.
    /// </summary>
    public CriAtomSource PlayBgm(string cueName, bool isLoop = true, float volume = 1f, float pitch = 1f, float startTime = 0, float fadeInTime = 0.5f, float fadeOutTime = 2f, bool isPrep = false)
    {
        volume *= BgmVolume;
        return PlayBgm(cueName, cueName, isLoop, volume, pitch, startTime, fadeInTime, fadeOutTime, isPrep);
    }

    /// <summary>
    /// Returns null when cueName is null or bgmSrc has no player. startTime is in seconds and
    /// becomes milliseconds, so 1.5 becomes 1500.
    /// </summary>
    CriAtomSource PlayBgm(string cueSheetName, string cueName, bool isLoop = true, float volume = 1, float pitch = 1, float startTime = 0, float fadeInTime = 0.5f, float fadeOutTime = 2f, bool isPrep = false)
    {
        if (cueName == null||bgmSrc.player==null)
            return null;

        bgmSrc.cueSheet = cueSheetName;
        bgmSrc.cueName = cueName;
        bgmSrc.volume = volume;
        bgmSrc.loop = isLoop;
        bgmSrc.player.Loop(isLoop);
        bgmSrc.startTime = (int)(startTime * 1000f);

        // Prep path: starts the cue and pauses it at once, so ResumeBgm can begin playback without
        // a load delay. IsBgmPlaying stays false until then.
        if (isPrep)
        {
            BgmPlayback = bgmSrc.Play();
            bgmSrc.Pause(true);
            IsBgmPlaying = false;
        }
        else
        {
            // Fade times are in seconds and are converted to milliseconds before Play.
            // Pause(false) clears a pause left by an earlier prep.
            bgmSrc.player.SetFadeOutTime((int)(fadeOutTime * 1000f));
            bgmSrc.player.SetFadeInTime((int)(fadeInTime * 1000f));
            bgmSrc.Pause(false);
            BgmPlayback = bgmSrc.Play();
            IsBgmPlaying = true;
        }

        return bgmSrc;
    }

    /// <summary>
    /// Replaces the managed BGM source with the caller's source and plays it as already configured.
    /// BgmPlayback is not updated here.
    /// </summary>
    public CriAtomSource PlayBgm(CriAtomSource bgmSrc)
    {
        if(this.bgmSrc!=bgmSrc)
            this.bgmSrc = bgmSrc;

        bgmSrc.Play();
        IsBgmPlaying = true;

        return this.bgmSrc;
    }

    public void UpdateBgmRate(float rate)
    {
        bgmSpeedRate = rate;
    }

    /// <summary>
    /// Reuses the first pooled source that is neither preparing nor playing. If there is none, adds
    /// a new CriAtomSource to this GameObject and keeps it in the pool.
    /// </summary>
    CriAtomSource GetIdleSeSrc()
    {
        var src = seSrcList.FirstOrDefault((CriAtomSource s)=>s.status!=CriAtomSource.Status.Prep && s.status != CriAtomSource.Status.Playing);
        if (src == null)
        {
            src = gameObject.AddComponent<CriAtomSource>();
            seSrcList.Add(src);
        }
        return src;
    }

    CriAtomSource GetIdleVoiceSrc()
    {
        var src = voiceSrcList.FirstOrDefault((CriAtomSource s) => s.status != CriAtomSource.Status.Prep && s.status != CriAtomSource.Status.Playing);
        if (src == null)
        {
            src = gameObject.AddComponent<CriAtomSource>();
            voiceSrcList.Add(src);
        }
        return src;
    }

    /// <summary>
    /// MUSIC, BGM and any other category all draw from the SE pool; only VOICE uses the voice pool.
    /// </summary>
    CriAtomSource GetAtomSource(CRI.Adx2.SoundCategory category)
    {
        CriAtomSource retSrc = null;
        switch (category)
        {
            case CRI.Adx2.SoundCategory.SE:
                retSrc = GetIdleSeSrc();
                break;
            case CRI.Adx2.SoundCategory.VOICE:
                retSrc = GetIdleVoiceSrc();
                break;
            case CRI.Adx2.SoundCategory.MUSIC:
            default:
                retSrc = GetIdleSeSrc();
                break;
        }

        return retSrc;
    }


    /// <summary>
    /// isLowLatency ends up in androidUseLowLatencyVoicePool on the chosen source.
    /// </summary>
    public CriAtomSource PlayLocal(CRI.Adx2.SoundSe seType, bool isLowLatency = false)
    {
        var isLow = isLowLatency;

        return Play(GetAtomSource(CRI.Adx2.SoundCategory.SE), LocalCueSheetName, seType.ToString(), false, 1, 1, 0, 0, isLow);
    }

    public CriAtomSource PlayLocal(CRI.Adx2.SoundVoice voiceType)
    {
        return Play(GetAtomSource(CRI.Adx2.SoundCategory.VOICE), LocalCueSheetName, voiceType.ToString(), false, 1, 1, 0, 0, false);
    }

    /// <summary>
    /// Plays the BGM-enum cue on a non-looping SE pool source, not on bgmSrc.
    /// </summary>
    public CriAtomSource PlayLocal(CRI.Adx2.SoundBgm bgmType, float volume, bool isLowLatency = false)
    {
        var vol = volume;
        bool isLow = isLowLatency;

        return Play(GetAtomSource(CRI.Adx2.SoundCategory.SE), LocalCueSheetName, bgmType.ToString(), false, vol, 1, 0, 0, isLow);
    }

    public CriAtomSource PlayLocal(string name, bool isLoop = false, float volume = 1, float pitch = 1, float fadeInTime = 0, float fadeOutTime = 0, bool isLowLatency = false)
    {
        return Play(GetIdleSeSrc(), LocalCueSheetName, name, isLoop, volume, pitch, fadeInTime, fadeOutTime, isLowLatency);
    }
    
    /// <summary>
    /// Only SE and VOICE volumes are scaled by the saved level; MUSIC keeps the caller's volume.
    /// The cue name doubles as the sheet name.
    /// </summary>
    public CriAtomSource PlayCpk(CRI.Adx2.SoundCategory category, string cueName, bool isLoop = false, float volume = 1, float pitch = 1, float fadeInTime = 0, float fadeOutTime = 0, bool isLowLatency = false)
    {
        switch (category)
        {
            case CRI.Adx2.SoundCategory.SE:
                volume *= SeVolume;
                break;
            case CRI.Adx2.SoundCategory.VOICE:
                volume *= VoiceVolume;
                break;
        }

        return Play(GetAtomSource(category), cueName, cueName, isLoop, volume, pitch, fadeInTime, fadeOutTime, isLowLatency);
    }

    public CriAtomSource PlayCpk(CRI.Adx2.SoundCategory category, string cueSheetName, string cueName, bool isLoop = false, float volume = 1, float pitch = 1, float fadeInTime = 0, float fadeOutTime = 0, bool isLowLatency = false)
    {
        switch (category)
        {
            case CRI.Adx2.SoundCategory.SE:
                volume *= SeVolume;
                break;
            case CRI.Adx2.SoundCategory.VOICE:
                volume *= VoiceVolume;
                break;
        }

        return Play(GetAtomSource(category), cueSheetName, cueName, isLoop, volume, pitch, fadeInTime, fadeOutTime, isLowLatency);
    }


    /// <summary>
    /// An empty or null cue returns null and leaves src untouched. The fade times go to the
    /// envelope attack and release. Pause(false) clears any pause flag left on a reused source
    /// before Play.
    /// </summary>
    CriAtomSource Play(CriAtomSource src, string cueSheetName,string cueName, bool isLoop = false, float volume = 1, float pitch = 1, float fadeInTime = 0, float fadeOutTime = 0, bool isLowLatency = false)
    {
        if (string.IsNullOrEmpty(cueName))
            return null;
       
        src.cueSheet = cueSheetName;
        src.cueName = cueName;
        src.loop = isLoop;
        src.player.Loop(isLoop);
        src.volume = volume;
        src.pitch = pitch;
        src.androidUseLowLatencyVoicePool = isLowLatency;
        src.player.SetEnvelopeAttackTime(fadeInTime);
        src.player.SetEnvelopeReleaseTime(fadeOutTime);
        src.Pause(false);
        src.Play();

        return src;
    }

    /// <summary>
    /// Stops pooled SE and voice sources only; the BGM source keeps playing.
    /// </summary>
    public void Stop()
    {
        foreach (var src in seSrcList)
        {
            if(src.player!=null)
                src.Stop();
        }

        foreach (var src in voiceSrcList)
        {
            if (src.player != null)
                src.Stop();
        }


        // Removing the stopped sources here stops ResumeSounds from unpausing them; bgmSrc is not
        // stopped, so it stays recorded.
        pausedSrcs.RemoveAll(src => src != bgmSrc);
    }

    public bool IsPlaying(CriAtomSource src)
    {
        return src != null && src.status == CriAtomSource.Status.Playing;
    }

    /// <summary>
    /// ignoresReleaseTime true cuts the sound without its release. startTime is reset so the next
    /// Play starts from the beginning.
    /// </summary>
    public void StopBgm(bool ignoresReleaseTime)
    {
        if (bgmSrc.player != null)
        {
            bgmSrc.player.Stop(ignoresReleaseTime);
            IsBgmPlaying = false;

            bgmSrc.startTime = 0;
        }
    }

    /// <summary>
    /// Unpauses the source, which also starts a cue prepared by PlayBgm with isPrep.
    /// </summary>
    public void ResumeBgm()
    {
        if(bgmSrc.player!=null)
        {
            bgmSrc.Pause(false);
            IsBgmPlaying = true;
            UpdateBgmRate(bgmSpeedRate);
        }
    }

    /// <summary>
    /// Does nothing when bgmSrc is already stopped. During a live, restarts at LiveSound.BgmTime,
    /// so 42.3 s becomes 42300 ms, then resumes LiveSound; otherwise restarts from 0.
    /// </summary>
    void RestartBgm()
    {
        if(bgmSrc.player!=null)
        {
            if (bgmSrc.status != CriAtomSource.Status.Stop)
            {
                float time = 0;
                if (LiveData.IsLiveStart&&SingletonMonoBehaviour<LiveSound>.Instance!=null)
                {
                    time = SingletonMonoBehaviour<LiveSound>.Instance.BgmTime;
                }

                bgmSrc.Stop();
                bgmSrc.startTime = (int)(time * 1000f);

                BgmPlayback = bgmSrc.Play();
                IsBgmPlaying = true;

                if (LiveData.IsLiveStart && SingletonMonoBehaviour<LiveSound>.Instance != null)
                {
                    SingletonMonoBehaviour<LiveSound>.Instance.Resume();
                }
            }
        }
    }
    
    /// <summary>
    /// The early return keeps a second call from overwriting the recorded set. Only sources that
    /// are playing and not already paused are recorded, so ResumeSounds leaves alone anything
    /// paused by other code.
    /// </summary>
    public void PauseSounds()
    {
        if (0 < pausedSrcs.Count)
            return;

        if(bgmSrc.player!=null&& bgmSrc.status == CriAtomSource.Status.Playing && !bgmSrc.IsPaused())
        {
            bgmSrc.Pause(true);
            pausedSrcs.Add(bgmSrc);
        }

        foreach (var src in seSrcList)
        {
            if (src.player != null && src.status == CriAtomSource.Status.Playing && !src.IsPaused())
            {
                src.Pause(true);
                pausedSrcs.Add(src);
            }
        }

        foreach (var src in voiceSrcList)
        {
            if (src.player != null && src.status == CriAtomSource.Status.Playing && !src.IsPaused())
            {
                src.Pause(true);
                pausedSrcs.Add(src);
            }
        }
    }

    /// <summary>
    /// While Time.timeScale is 0 nothing happens and the list is kept, so a later call can still
    /// resume it. Clearing the list lets the next PauseSounds run.
    /// </summary>
    public void ResumeSounds()
    {
        if (0 < pausedSrcs.Count && 0f < Time.timeScale)
        {
            foreach (var src in pausedSrcs)
            {
                if(src.player!=null)
                    src.Pause(false);
            }
            pausedSrcs.Clear();
            
        }
    }

    /// <summary>
    /// SE matches come first, then voice matches; bgmSrc is never included.
    /// </summary>
    public CriAtomSource[] GetAtomSources(string sheetName)
    {
        var sources = seSrcList.Where(src => src.cueSheet == sheetName).ToList();
        sources.AddRange(voiceSrcList.Where(src => src.cueSheet == sheetName).ToList());
        return sources.ToArray();
    }

    /// <summary>
    /// Destroys every pooled component that is neither preparing nor playing. Slots are set to null
    /// and removed after the loop, so indexes do not shift while iterating.
    /// </summary>
    public void UpdateSoundSrcList()
    {
        for (int i = 0; i < seSrcList.Count; i++)
        {
            if (seSrcList[i].status == CriAtomSource.Status.Prep || seSrcList[i].status == CriAtomSource.Status.Playing)
                continue;

            seSrcList[i].Stop();
            Destroy(seSrcList[i]);
            seSrcList[i] = null;
        }

        seSrcList.RemoveAll(src => src == null);

        for (int i = 0; i < voiceSrcList.Count; i++)
        {
            if (voiceSrcList[i].status == CriAtomSource.Status.Prep || voiceSrcList[i].status == CriAtomSource.Status.Playing)
                continue;

            voiceSrcList[i].Stop();
            Destroy(voiceSrcList[i]);
            voiceSrcList[i] = null;
        }

        voiceSrcList.RemoveAll(src => src == null);
    }

    /// <summary>
    /// Destroys every pooled source on the given sheet even while it is playing.
    /// </summary>
    public void UpdateSoundSrc(string sheetName)
    {
        for (int i = 0; i < seSrcList.Count; i++)
        {
            if (seSrcList[i].cueSheet == sheetName)
            {
                seSrcList[i].Stop();
                Destroy(seSrcList[i]);
                seSrcList[i] = null;
            }
        }

        seSrcList.RemoveAll(src => src == null);

        for (int i = 0; i < voiceSrcList.Count; i++)
        {
            if (voiceSrcList[i].cueSheet == sheetName)
            {
                voiceSrcList[i].Stop();
                Destroy(voiceSrcList[i]);
                voiceSrcList[i] = null;
            }
        }

        voiceSrcList.RemoveAll(src => src == null);
    }

    /// <summary>
    /// Empties both pool lists before the base singleton teardown runs.
    /// </summary>
    protected override void OnDestroy()
    {
        for (int i = 0; i < seSrcList.Count; i++)
        {
            seSrcList[i] = null;
        }

        seSrcList.Clear();
        for (int i = 0; i < voiceSrcList.Count; i++)
        {
            voiceSrcList[i] = null;
        }
        voiceSrcList.Clear();

        base.OnDestroy();
    }
}
