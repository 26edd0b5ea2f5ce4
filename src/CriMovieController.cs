/*
 * Downloads a movie archive, binds it and plays a USM file from it through the inherited UI movie
 * player. LoadMovieCpk stores fileName and binderType and waits for the default asset. LoadMovie
 * then builds the archive path from MusicVideoPathFormat, downloads it and calls Bind. Bind picks
 * the loader for binderType and records bindId. The USM file is then set on the player, which
 * prepares, plays or self-destructs according to the flags. OnDestroy reads the same fileName,
 * binderType, bindId and binder to unbind, remove the loader's BindList entry and dispose the
 * binder.
 */
using CriMana;
using VELBEVEX;
using System;
using UniLinq;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CriMovieController : CriManaMovieControllerForUI
{
	/// <summary>
	/// Path of the movie inside the bound archive; for example, a name "mv01" yields "/mv01.usm".
	/// </summary>
	private const string usmFormat = "/{0}.usm";

	private string fileName = string.Empty;

	private CriFsBinder binder;

	private CRI.Adx2.BinderType binderType;

	private uint bindId;

	[SerializeField]
	private Button playOrPauseButton;

	[SerializeField]
	private Button destroyButton;

	[SerializeField]
	private Sprite playSprite;

	[SerializeField]
	private Sprite pauseSprite;

	/// <summary>
	/// Takes fileName as {0}. The download, LoadMovie and Bind each rebuild the same archive path
	/// from it, so it must be set (Awake does this) before any load.
	/// </summary>
	public string MusicVideoPathFormat
	{
		private get;
		set;
	}

	public bool IsPlayEndThenDestroy
	{
		get;
		set;
	}

	protected override void Awake()
	{
		base.Awake();
		playOrPauseButton.gameObject.SetActive(value: false);
		destroyButton.gameObject.SetActive(value: false);
		MusicVideoPathFormat = GameMaster.GetData<AssetName>().MusicVideoPathFormat;
	}

	protected override void Start()
	{
		base.Start();
		// Take(1) makes this run once, on the first status value observed. It then shows the play
		// sprite and wires the play/pause click handler. AddTo ends the subscription with the game
		// object.
		this.ObserveEveryValueChanged((CriMovieController _) => player.status).Take(1).Subscribe(delegate
		{
			if (playOrPauseButton != null)
			{
				playOrPauseButton.image.sprite = playSprite;
				PlayOrPauseProc();
			}
		}).AddTo(base.gameObject);
		destroyButton.OnClickAsObservable().Subscribe(delegate
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}).AddTo(base.gameObject);
	}

	/// <summary>
	/// Static variant that downloads an arbitrary path without touching instance state; null
	/// callbacks are skipped.
	/// </summary>
	public static void DownloadMovie(string filePath, Action succeedAction, Action failedAction)
	{
		LoaderManager.DownloadCpkData(filePath, delegate
		{
			if (succeedAction != null)
			{
				succeedAction();
			}
		}, delegate
		{
			if (failedAction != null)
			{
				failedAction();
			}
		});
	}

	/// <summary>
	/// Stores fileName and binderType for later Bind and OnDestroy, then downloads only after the
	/// default asset bundle is available.
	/// </summary>
	public void DownloadMovie(string fileName, CRI.Adx2.BinderType binderType, Action succeedAction, Action failedAction)
	{
		this.fileName = fileName;
		this.binderType = binderType;
		LoginController.GetDefaultAsset(delegate
		{
			DownloadMovie(succeedAction, failedAction);
		});
	}

	private void DownloadMovie(Action succeedAction, Action failedAction)
	{
		string filePath = string.Format(MusicVideoPathFormat, fileName);
		LoaderManager.DownloadCpkData(filePath, delegate
		{
			if (succeedAction != null)
			{
				succeedAction();
			}
		}, delegate
		{
			if (failedAction != null)
			{
				failedAction();
			}
		});
	}

	/// <summary>
	/// playThenBind starts playback once binding succeeds; destroyThenPlayEnd destroys the object
	/// when playback reaches PlayEnd; a non-empty movieName picks the USM file instead of fileName.
	/// </summary>
	public void LoadMovieCpk(string fileName, CRI.Adx2.BinderType binderType, Action prepareAction, Action playAction, bool playThenBind, bool destroyThenPlayEnd, string movieName = "")
	{
		this.fileName = fileName;
		this.binderType = binderType;
		LoginController.GetDefaultAsset(delegate
		{
			LoadMovie(prepareAction, playAction, playThenBind, destroyThenPlayEnd, movieName);
		});
	}

	private void LoadMovie(Action prepareAction, Action playAction, bool playThenBind, bool destroyThenPlayEnd, string movieName)
	{
		string filePath = string.Format(MusicVideoPathFormat, fileName);
		LoaderManager.DownloadCpkData(filePath, delegate
		{
			Bind(delegate(CriCpkLoader.ErrorStatus errorStatus)
			{
				// A bind error, or a bindId of 0 (no BindList entry), silently skips all setup and
				// callbacks.
				if (errorStatus == CriCpkLoader.ErrorStatus.None && bindId != 0)
				{
					if (string.IsNullOrEmpty(movieName))
					{
						player.SetFile(binder, string.Format(usmFormat, fileName));
					}
					else
					{
						player.SetFile(binder, string.Format(usmFormat, movieName));
					}
					// With prepareAction the player is prepared and then the action runs, and
					// playback starts only if playThenBind. Without it, preparing happens only
					// together with playing. With neither, the file is set but not prepared.
					if (prepareAction != null)
					{
						Prepare();
						prepareAction();
						if (playThenBind)
						{
							Play(playAction);
						}
					}
					else if (playThenBind)
					{
						Prepare();
						Play(playAction);
					}
					if (destroyThenPlayEnd)
					{
						DestroyThenPlayEnd();
					}
				}
			});
		}, delegate
		{
			// Download failure closes the tips, fades in white instantly and shows a popup whose
			// confirmation loads the Top scene.
			SingletonMonoBehaviour<TipsManager>.Instance.Close(delegate
			{
				SingletonMonoBehaviour<TransitionManager>.Instance.FadeIn(0f, Color.white, null);
				PopupWindowManager.Open("Movie Load Failed.", delegate
				{
					SceneManager.LoadScene("Top");
				});
			});
		});
	}

	public void Bind(Action<CriCpkLoader.ErrorStatus> finishedAction)
	{
		string cpkFile = string.Format(MusicVideoPathFormat, fileName);
		// Uses the first loader whose BinderType matches. A new binder is created on every call,
		// replacing the previous reference without disposing it here.
		CriCpkLoader useLoader = SingletonMonoBehaviour<LoaderManager>.Instance.CpkLoaderList.FirstOrDefault((CriCpkLoader loader) => loader.BinderType == binderType);
		binder = new CriFsBinder();
		useLoader.Bind(cpkFile, fileName, delegate(CriCpkLoader.ErrorStatus errorStatus)
		{
			// The loader's BindList maps fileName to its bind id; a missing entry leaves bindId as
			// 0, which LoadMovie treats as failure.
			if (useLoader.BindList.ContainsKey(fileName))
			{
				bindId = useLoader.BindList[fileName];
			}
			else
			{
				bindId = 0u;
			}
			finishedAction(errorStatus);
		}, binder);
	}

	public void UnBind(Action unBindAction)
	{
		// Unbinds whatever bindId holds, 0 included, before running the callback.
		CriFsBinder.Unbind(bindId);
		if (unBindAction != null)
		{
			unBindAction();
		}
	}

	public Player.Status GetCurrentPlayerStatus()
	{
		return player.status;
	}

	public bool IsPaused()
	{
		return player != null && player.IsPaused();
	}

	public void Prepare()
	{
		player.Prepare();
	}

	public void Play(Action startAction, float volume = 1f)
	{
		player.SetVolume(volume);
		player.Start();
		if (startAction != null)
		{
			startAction();
		}
	}

	public void Pause(bool isPause, Action pauseAction)
	{
		// With no player, neither the pause nor the callback happens.
		if (!(player == null))
		{
			player.Pause(isPause);
			if (pauseAction != null)
			{
				pauseAction();
			}
		}
	}

	private void DestroyThenPlayEnd()
	{
		// Emits on each status change; only the PlayEnd value destroys the object, and the
		// subscription is tied to the object's lifetime.
		this.ObserveEveryValueChanged((CriMovieController _) => player.status).Where((Player.Status status) => status == Player.Status.PlayEnd).Subscribe(delegate
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}).AddTo(base.gameObject);
	}

	public void ShowButtons(bool canShow)
	{
		playOrPauseButton.gameObject.SetActive(canShow);
		destroyButton.gameObject.SetActive(canShow);
	}

	public void PlayOrPauseProc()
	{
		playOrPauseButton.OnClickAsObservable().Subscribe(delegate
		{
			// Ready means prepared but not started, so the first click starts playback and shows
			// the pause sprite. Later clicks toggle pausing: if the player was playing (flag
			// false), it pauses and shows playSprite; if paused, it resumes and shows pauseSprite.
			if (GetCurrentPlayerStatus() == Player.Status.Ready)
			{
				Play(null);
				playOrPauseButton.image.sprite = pauseSprite;
			}
			else
			{
				bool flag = player.IsPaused();
				base.Pause(!flag);
				playOrPauseButton.image.sprite = ((!flag) ? playSprite : pauseSprite);
			}
		}).AddTo(base.gameObject);
	}

	protected override void OnDestroy()
	{
		// The BindList cleanup runs only when LoaderManager still exists and a loader matching
		// binderType is found. The binder is disposed after the base teardown.
		UnBind(delegate
		{
			if (null != SingletonMonoBehaviour<LoaderManager>.Instance)
			{
				CriCpkLoader criCpkLoader = SingletonMonoBehaviour<LoaderManager>.Instance.CpkLoaderList.FirstOrDefault((CriCpkLoader loader) => loader.BinderType == binderType);
				if (null != criCpkLoader && criCpkLoader.BindList.ContainsKey(fileName))
				{
					criCpkLoader.BindList.Remove(fileName);
				}
			}
		});
		base.OnDestroy();
		if (binder != null)
		{
			binder.Dispose();
			binder = null;
		}
	}
}
