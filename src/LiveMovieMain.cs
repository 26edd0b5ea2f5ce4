/*
 * Runs the live over a music video. The movie CPK and file names are built from the music id, and
 * LiveSound is initialised once the CPK loads. Loading waits for the player's Prep state and then
 * for sound preparation. PlayLive parents the movie under a canvas, mirrors the pause state onto
 * it every frame, and arms the same title, view-mode and end timers as LiveMain.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;
using System.Collections;

public class LiveMovieMain : Live2DMain {
	[SerializeField] private Canvas movieTargetCanvas;
	[SerializeField] private CriMovieController movieControllerPref;

	private CriMovieController movieController;

	protected override void InitWithShowType() {
		this.liveType = LiveType.Movie;
		this.movieController = GameObject.Instantiate(this.movieControllerPref);
		var movieCpkName = string.Format(GameMaster.GetData<AssetName>().MusicVideoCpkFormat, LivePlayData.SaveData.MusicId);
		var movieName = string.Format(GameMaster.GetData<AssetName>().MusicVideoNameFormat, LivePlayData.SaveData.MusicId);
		this.movieController.LoadMovieCpk(movieCpkName, CRI.Adx2.BinderType.Music, 
			() => {
				this.movieController.ShowButtons(false);
				LiveSound.Instance.Init(() => {
					StartCoroutine(this.OnBindFinished());
				});
			}, 
			() => { }, 
			false, 
			false, 
			movieName);
	}

	protected override IEnumerator WaitForLoading() {
		// ムービー準備状態を待つ
		while(this.movieController.GetCurrentPlayerStatus() != CriMana.Player.Status.Prep) {
			yield return null;
		}

		// 音楽ロード完了
		while(!LiveSound.Instance.IsFinishPrepPlay) {
			yield return null;
		}

		yield return new WaitForSeconds(0.1f);
	}

	protected override void PlayLive() {
		LiveData.IsLiveStart = true;

		this.movieController.transform.SetParent(this.movieTargetCanvas.transform, false);
		
		this.UpdateAsObservable().Subscribe(_ => {
			// Applied every frame, so pausing and resuming the live also pauses and resumes the
			// movie.
			this.movieController.Pause(LivePause.Instance.IsPause);
		}).AddTo(this.gameObject);
		
		this.movieController.Play();

		// 開始から3秒後にリトライ不可にする
		Observable.Timer(TimeSpan.FromSeconds(3)).Subscribe(_ => LivePlayData.CoundNotRetry()).AddTo(this);

		this.ShowTitle();

		if(!IsViewerMode) {
			this.ViewMode();
		}

		this.EndPlayMusic();
	}

	protected override void LiveResultPrep() {
		// The movie object is destroyed before the result scene loads; this override replaces the
		// base unit handling.
		if(this.movieController != null) {
			Destroy(this.movieController.gameObject);
		}
	}

	protected override void LiveEndProc() {
		base.LiveEndProc();
	}

	public override void SyncMusic() {
		/* not to do */
	}
}
