/*
 * Drives a battle camera through an Animator. The main motion plays on layer 0 and a second "over"
 * motion plays on layer 1, whose weight decides how much it shows. Motion clips are swapped at
 * runtime through a private copy of an AnimatorOverrideController, so Init must run before any
 * call that passes a clip. Other helpers place, scale, show, hide, speed up or pause the camera
 * rig, and map world points to screen points.
 */
using UnityEngine;
using AnimatorExtension;

namespace Dress
{
    public class DressCamera : MonoBehaviour
    {
        /// <summary>
        /// エディタで読んだ時のモーションパスを指定
        /// </summary>
        static string folderPath = "CameraMotion";
        /// <summary>
        /// Read-only access to the motion folder name used when loading in the editor.
        /// </summary>
        public static string FolderPath { get { return folderPath; } }


        [SerializeField] AnimatorOverrideController baseController;
        [SerializeField] Animator animator;
        [SerializeField] LiveCameraSettings cameraSettings;

        AnimatorOverrideController overrideController;
        /// <summary>
        /// Layer index of the over motion; main motions always play on layer 0.
        /// </summary>
        int overLayerIndex = 1;

        /// <summary>
        /// Member names are used as Animator state names and as override clip keys, so they must
        /// match the names in the base controller.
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
        /// <summary>
        /// Looks the Camera up with GetComponent on every access.
        /// </summary>
        public Camera Camera { get { return Settings.GetComponent<Camera>(); } }
        public Transform TargetObject { get; set; }
        public LiveCameraSettings Settings { get { return cameraSettings; } }

        public void Init()
        {
            ResetWeight();
            // Instantiate makes a per-camera copy, so overriding clips does not touch the shared
            // baseController asset.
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
            // Re-enables the animator in case it was turned off; speed changes made by Pause are
            // not undone here.
            animator.enabled = true;
            // startTime is normalized time on layer 0, so 0.5 starts halfway through the state.
            animator.Play(animeType.ToString(), 0, startTime);
        }
        public void PlayOverAnime(AnimeType animeType, bool isLoop)
        {
            PlayOverAnime(animeType, null, isLoop);
        }
        public void PlayOverAnime(AnimeType animeType, AnimationClip clip = null, bool isLoop = false, bool isChangeLayer = false)
        {
            if (clip != null)
            {
                SetOverrideMotion(animeType, clip);
            }

            // Shows the over layer at full weight before playing. The completion callback lowers
            // it to 0 only when isLoop is false and isChangeLayer is true; otherwise it stays at
            // 1.
            animator.SetLayerWeight(overLayerIndex, 1.0f);
            StartCoroutine(animator.Play(animeType.ToString(), () =>
            {
                if (!isLoop)
                {
                    if (isChangeLayer)
                    {
                        animator.SetLayerWeight(overLayerIndex, 0.0f);
                    }
                }
            }, overLayerIndex));
        }

        public void PlayLoopOverAnime(AnimeType animeType, AnimationClip clip, float time)
        {
            if (clip != null)
            {
                SetOverrideMotion(animeType, clip);
            }
            // Plays on the over layer without setting its weight first; the tween below supplies
            // the weight.
            animator.Play(animeType.ToString(), overLayerIndex);

            // Each value reported by the LinearIn tween over `time` is written straight into the
            // over layer's weight.
            var tween = new TweenData(TweenType.LinearIn, time, (val) =>
            {
                animator.SetLayerWeight(overLayerIndex, val);
            });
            tween.Play();
        }
        public void SetOverrideMotion(AnimeType animeType, AnimationClip clip)
        {
            // The string indexer replaces the clip with this name in the override copy. Using it
            // before Init throws, because overrideController is still null.
            overrideController[animeType.ToString()] = clip;
            animator.runtimeAnimatorController = overrideController;
            // Rebind makes the animator pick up the swapped clip, which is why the play methods
            // call this before Animator.Play.
            animator.Rebind();
        }
        public void SetPositionAndRotation(Vector3 pos, Vector3 eulerAngles)
        {
            // Moves the inner settings object locally, while the root transform is handled by
            // SetCustomTrans and ResetTrans.
            cameraSettings.transform.localPosition = pos;
            cameraSettings.transform.localEulerAngles = eulerAngles;
        }
        public void SetFOV(float fov)
        {
            Camera.fieldOfView = fov;
        }
        public void SetCustomTrans(Transform target)
        {
            // Copies only world position; rotation and scale of the root are left as they are.
            transform.position = target.position;
        }
        public void ResetTrans()
        {
            transform.position = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }
        public void Pause()
        {
            animator.speed = 0;
        }
        public void Show()
        {
            cameraSettings.GetComponent<Camera>().enabled = true;
        }
        public void Hide()
        {
            cameraSettings.GetComponent<Camera>().enabled = false;
        }
        public void SetScale(float scaleRate)
        {
            transform.localScale = Vector3.one * scaleRate;
        }
        public void ResetScale()
        {
            transform.localScale = Vector3.one;
        }
        public void ChangeSpeed(float speed)
        {
            animator.speed = speed;
        }
        public void ResumeSpeed()
        {
            animator.speed = 1f;
        }

        public void ResetWeight()
        {
            animator.SetLayerWeight(overLayerIndex, 0.0f);
        }

        public void SetCameraLocalPos(Vector3 cameraPos)
        {
            cameraSettings.transform.localPosition = cameraPos;
        }

        public void SetCameraLocalAngles(Vector3 eulerAngles)
        {
            cameraSettings.transform.localEulerAngles = eulerAngles;
        }

        public Vector2 WorldToScreenPoint(Vector3 mainPos)
        {
            // The depth (z) from Camera.WorldToScreenPoint is dropped, leaving pixel x and y.
            var vec = cameraSettings.GetComponent<Camera>().WorldToScreenPoint(mainPos);
            return new Vector2(vec.x, vec.y);
        }
    }
}
