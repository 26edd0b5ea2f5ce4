using UnityEngine;

namespace Dress
{
	/// <summary>
	/// The dress battle's camera: passes motions to its DressCamera.
	/// </summary>
	public class CameraManager : MonoBehaviour
	{
		[SerializeField] DressCamera mainDressCamera;
		[SerializeField] Transform cameraTarget;

		public DressCamera MainDressCamera { get { return mainDressCamera; } }
		/// <summary>
		/// The point the camera motions look at.
		/// </summary>
		public Transform CameraTarget { get { return cameraTarget; } }

		public void Init()
		{
			mainDressCamera.Init();
		}

		public void PlayMainAnimation(DressCamera.AnimeType motionType, AnimationClip clip = null, float startTime = 0)
		{
			mainDressCamera.PlayMainAnime(motionType, clip, startTime);
		}

		public void PlayOverAnimation(DressCamera.AnimeType motionType, AnimationClip clip = null, bool isLoop = false, float fadeTime = 0)
		{
			// A one-shot without fade plays as it is; a loop or a fade blends in.
			if (!isLoop && fadeTime == 0)
				mainDressCamera.PlayOverAnime(motionType, clip, isLoop);
			else
				mainDressCamera.PlayLoopOverAnime(motionType, clip, fadeTime);
		}

		public void ResetWeight()
		{
			mainDressCamera.ResetWeight();
		}
	}
}
