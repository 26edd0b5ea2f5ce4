using UnityEngine;

/// <summary>
/// The live's camera rig. Layer 0 of the animator holds the main motion (the music motion of the
/// song, or a main anime), layer overLayerIndex holds over motions blended by layer weight.
/// </summary>
public class LiveCamera : MonoBehaviour
{
	[SerializeField] AnimatorOverrideController baseController;
	[SerializeField] Animator animator;
	[SerializeField] LiveCameraSettings cameraSettings;

	AnimatorOverrideController overrideController;
	/// <summary>
	/// Over motion layer; its weight is 0 after Init and ResetWeight.
	/// </summary>
	int overLayerIndex = 1;

	/// <summary>
	/// The motions of the camera; the names are the animator's state names and override keys.
	/// </summary>
	public enum AnimeType
	{
		WaitLoop,
		MusicMotion,
		StartAction,
		SeriesCompA,
		SeriesCompB,
		Fanser,
		MiniGame,
		ResultMotion,
	}

	public Animator Anime { get { return animator; } }
	public Camera Camera { get { return Settings.GetComponent<Camera>(); } }
	public LiveCameraSettings Settings { get { return cameraSettings; } }

	public void Init()
	{
		ResetWeight();
		// Clip overrides go to a copy, never to the shared base controller.
		overrideController = Instantiate(baseController) as AnimatorOverrideController;
	}

	public void PlayWaitLoop()
	{
		PlayMainAnime(AnimeType.WaitLoop, null, 0);
	}

	public void PlayMainAnime(AnimeType animeType, float startTime)
	{
		PlayMainAnime(animeType, null, startTime);
	}

	public void PlayMainAnime(AnimeType animeType, AnimationClip clip = null, float startTime = 0)
	{
		if (clip != null)
		{
			SetOverrideMotion(animeType, clip);
		}
		animator.enabled = true;
		animator.Play(animeType.ToString(), 0, startTime);
	}

	public void PlayOverAnime(AnimeType animeType, AnimationClip clip = null, bool isLoop = false)
	{
		if (clip != null)
		{
			SetOverrideMotion(animeType, clip);
		}
		// The over motion keeps full weight until ResetWeight.
		animator.SetLayerWeight(overLayerIndex, 1.0f);
		animator.Play(animeType.ToString(), overLayerIndex);
	}

	public void PlayLoopOverAnime(AnimeType animeType, AnimationClip clip, float time)
	{
		if (clip != null)
		{
			SetOverrideMotion(animeType, clip);
		}
		animator.Play(animeType.ToString(), overLayerIndex);
		// The layer weight fades in over time.
		var tween = new TweenData(TweenType.LinearIn, time, (val) =>
		{
			animator.SetLayerWeight(overLayerIndex, val);
		});
		tween.Play();
	}

	public void SetOverrideMotion(AnimeType animeType, AnimationClip clip)
	{
		overrideController[animeType.ToString()] = clip;
		animator.runtimeAnimatorController = overrideController;
		animator.Rebind();
	}

	/// <summary>
	/// Puts the music motion back in step with the song once the music plays.
	/// </summary>
	public void ResumeMusicMotion()
	{
		if (SingletonMonoBehaviour<LiveSound>.Instance != null && SingletonMonoBehaviour<LiveSound>.Instance.IsStartBgm)
		{
			float fixedTime = SingletonMonoBehaviour<LiveSound>.Instance.CurLiveTime - LiveData.StartMotionTime;
			animator.PlayInFixedTime(AnimeType.MusicMotion.ToString(), 0, fixedTime);
		}
	}

	public void SetCustomTrans(Transform target)
	{
		transform.position = target.position;
	}

	public void ResetTrans()
	{
		transform.position = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}

	public void SetScale(float scaleRate)
	{
		transform.localScale = Vector3.one * scaleRate;
	}

	public void ResetScale()
	{
		transform.localScale = Vector3.one;
	}

	public void ResetWeight()
	{
		animator.SetLayerWeight(overLayerIndex, 0.0f);
	}
}
