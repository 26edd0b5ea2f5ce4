/*
 * Runs a live in 2D character mode, with the 3D stage hidden until the live ends. Init sets up the
 * UI and the event character type, then calls InitWithShowType, which raises the frame rate,
 * prepares the fan-service texture and the 2D monitor, and starts sound setup. The sound callback
 * starts OnBindFinished, which registers skills, waits for loading, and closes tips before
 * StartLive. StartLive waits one frame and calls PlayLive, which starts timers, the monitor, the
 * title and the end timing. LiveResultPrep restores the saved frame rate, and LiveEndProc shows
 * the stage and switches cameras for the result screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Live.MiniGame;
using Tutorial;
using Skill;
using Stage;
using CRI.Adx2;
using MonoBehaviourExtension;

public class Live2DMain : LiveMain
{
    /// <summary>
    /// Holds the frame rate from before the live; InitWithShowType writes it and LiveResultPrep
    /// writes it back.
    /// </summary>
    private int defaultFrameRate;

    public override void Init()
    {
        InitCommon();

        // ライブUI
        SingletonMonoBehaviour<LiveUI>.Instance.Init();

        // 推しメンのタイプ設定
        EventCharaType = GameData.Instance.UserData.OshimenType;

        // 表示種類に応じて初期化
        InitWithShowType();

        // ステージ非表示
        SingletonMonoBehaviour<LiveStageMain>.Instance.Hide();
    }

    /// <summary>
    // 表示種類に応じて初期化
    /// </summary>
    protected virtual void InitWithShowType()
    {
        // Must be read before the next statement overwrites the target frame rate, or the pre-live
        // value is lost.
        defaultFrameRate = Application.targetFrameRate;

        // 高負荷にしておく
        Application.targetFrameRate = GameMaster.Config.frameRateForHighSpec;

        // PlayLive checks this value to decide whether the 2D monitor is shown.
        liveType = LiveType.Character2D;

        // ミニゲーム: ファンサ
        MiniGameManager.SetFanser2DTexture();

        // 2D用のモニターの作成
        SingletonMonoBehaviour<Live2DMonitor>.Instance.CreateMonitor();

        // サウンド初期化
        SingletonMonoBehaviour<LiveSound>.Instance.Init(() =>
                                                        {
                                                            // The rest of the startup chain only runs once sound
                                                            // init calls back; OnBindFinished runs as a
                                                            // coroutine on this component.
                                                            StartCoroutine(OnBindFinished());
                                                        });
    }

    protected override IEnumerator OnBindFinished()
    {
        // プレビュー以外の場合はスキルを登録して開始
        if (!IsViewerMode)
        {
            // In viewer mode no skills are registered, so a preview runs without skill effects.
            foreach (SkillMaster skill in LivePlayData.SkillMasterList)
            {
                SingletonMonoBehaviour<SkillManager>.Instance.Regist(skill);
            }
        }

        // Runs in both modes, after any skill registration above.
        LiveData.ApplyAppealBonusSkill();

        // ロード完了まで待機
        yield return StartCoroutine(WaitForLoading());

        // Called only after WaitForLoading has returned, when sound prep and loading are done.
        LiveData.SetBgmLantecy();

        // Tipsを閉じてからライブ開始
        SingletonMonoBehaviour<TipsManager>.Instance.Close(() =>
                                                           {
                                                               // The fade-in and StartLive run inside the Close
                                                               // callback, so the live does not begin while tips
                                                               // are still open.
                                                               SingletonMonoBehaviour<TransitionManager>.Instance.FadeIn(1.0f,
                                                                                                                         Color.white);

                                                               // ライブ開始
                                                               StartLive();
                                                           });
    }

    protected override IEnumerator WaitForLoading()
    {
        // Waits in two stages: sound prep first, then the loader and the 2D fan-service game,
        // polling once per frame.
        while (!SingletonMonoBehaviour<LiveSound>.Instance.IsFinishPrepPlay)
        {
            yield return null;
        }

        while (LoaderManager.IsLoading
               || !MiniGameManager.IsReadyFanser2D)
        {
            yield return null;
        }

        // A short extra pause after everything reports ready.
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// ライブ開始
    /// </summary>
    private void StartLive()
    {
        // バインダーの解放しておく
        LoaderManager.UnbindAllCpk(BinderType.Menu);
        // The Menu, Preview and Scenario binders are all released before play begins.
        LoaderManager.UnbindAllCpk(BinderType.Preview);
        LoaderManager.UnbindAllCpk(BinderType.Scenario);

        // ポーズボタン表示
        SingletonMonoBehaviour<LivePause>.Instance.ShowPauseBtn();

        // LOAD完了後に表示
        SingletonMonoBehaviour<ScreenCurtain>.Instance.Release(1);

        // 1フレーム待ってからスタート
        this.DelayFrame(1,
                        () =>
                        {
                            // PlayLive runs one frame after the curtain release rather than in the
                            // same frame.
                            PlayLive();
                        });
    }

    /// <summary>
    /// ライブスタート
    /// </summary>
    protected virtual void PlayLive()
    {
        // Set before the retry timer below, so the live counts as started at once.
        LiveData.IsLiveStart = true;

        // ライブスタートから3秒後にリトライ不可にする
        Observable.Timer(TimeSpan.FromSeconds(3))
                  .Subscribe(_ =>
                             {
                                 // Three seconds after start, retry is disabled; AddTo ties the
                                 // subscription to this component, so it is disposed if the
                                 // component's GameObject is destroyed first.
                                 LivePlayData.CoundNotRetry();
                             })
                  .AddTo(this);

        // チュートリアル時はライブのタップアニメ開始
        if (!TutorialManager.IsEnd)
        {
            // The tap-guide animation plays only while the tutorial is not finished.
            SingletonMonoBehaviour<RhythmManager>.Instance.PlayGuideAnime();
        }

        // キャラクターモードのみモニターを表示させて演出開始
        if (liveType == LiveType.Character2D)
        {
            // The monitor animation starts only after Show reports completion through its
            // callback.
            SingletonMonoBehaviour<Live2DMonitor>.Instance.Show(() =>
                                                                {
                                                                    SingletonMonoBehaviour<Live2DMonitor>.Instance.PlayMonitor();
                                                                });
        }

        // ライブ名表示
        ShowTitle();

        // プレビュー以外の場合はゲームを開始する
        if (!IsViewerMode)
        {
            // Called only outside viewer mode.
            ViewMode();
        }

        // 終了タイミング
        EndPlayMusic();
    }

    /// <summary>
    /// Empty override, so live events trigger no action in 2D mode.
    /// </summary>
    protected override void ActionEvent(LiveEventData eventData,
                                        LiveEventBase eventBase,
                                        int actionId)
    {
    }

    protected override void LiveResultPrep()
    {
        // Restores the rate saved in InitWithShowType.
        Application.targetFrameRate = defaultFrameRate;
    }

    /// <summary>
    /// Undoes the 2D setup for the result screen: shows the stage that Init hid, resets the monitor
    /// shader and returns to the main camera.
    /// </summary>
    protected override void LiveEndProc()
    {
        // ステージの再表示
        SingletonMonoBehaviour<LiveStageMain>.Instance.Show();

        // モニター
        SingletonMonoBehaviour<LiveStageMain>.Instance.StageModel.Monitor.SetNormalShader();

        // カメラロジック上のメインカメラに変更
        SingletonMonoBehaviour<LiveCameraManager>.Instance.ChangeMainCamera();
        SingletonMonoBehaviour<LiveCameraManager>.Instance.EndLive();
        // Moves the curtain over 0.5 seconds to transparent white.
        SingletonMonoBehaviour<ScreenCurtain>.Instance.ChangeCurtain(0.5f,
                                                                     new Color(1, 1, 1, 0));

        // 結果画面のモーション
        SingletonMonoBehaviour<LiveCameraManager>.Instance.PlayOverAnimation(LiveCamera.AnimeType.ResultMotion);
    }

    /// <summary>
    /// 音楽の同期
    /// </summary>
    public override void SyncMusic()
    {
    }
}
