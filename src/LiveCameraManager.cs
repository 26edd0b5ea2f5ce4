/*
 * Singleton front for the live camera: static accessors expose the main LiveCamera, its Camera and
 * the aim target, and instance methods forward playback, animation and bloom requests to that
 * LiveCamera. ActionEvent turns event data into activation, a timed move or a bloom level, acting
 * only for the Main object type. ChangeMainCamera switches from the 2D camera to the live camera.
 */
using UnityEngine;
using System.Collections;

public class LiveCameraManager : SingletonMonoBehaviour<LiveCameraManager>
{
    [SerializeField] private Animator liveCameraAnimator;
    [SerializeField] private LiveCamera mainLiveCamera;
    [SerializeField] private Transform cameraTarget;
    [SerializeField] private Camera live2DCamera;

    /// <summary>
    /// These read Instance, so they need the singleton to exist.
    /// </summary>
    public static LiveCamera MainLiveCamera { get { return Instance.mainLiveCamera; } }
    public static Camera MainCamera { get { return Instance.mainLiveCamera.Camera; } }

    /// <summary>
    /// カメラターゲット
    /// </summary>
    public static Transform CameraTarget { get { return Instance.cameraTarget; } }

    public void Init()
    {
        mainLiveCamera.Init();
    }

    /// <summary>
    /// actionId is used only by Bloom events, where it is cast to a bloom level, e.g. 2 selects
    /// Normal.
    /// </summary>
    public void ActionEvent(LiveEventCamera eventData, int actionId)
    {
        switch (eventData.eventType)
        {
            case LiveEventCamera.EventType.Active:
                switch (eventData.objType)
                {
                    case LiveEventCamera.ObjectType.Main:
                        mainLiveCamera.Anime.gameObject.SetActive(eventData.isActive);
                        break;
                }
                break;
            case LiveEventCamera.EventType.Move:
                switch (eventData.objType)
                {
                    case LiveEventCamera.ObjectType.Main:
                        StartCoroutine(MoveCamera(eventData.actionPos, eventData.actionTime));
                        break;
                }
                break;
            case LiveEventCamera.EventType.Bloom:
                switch (eventData.objType)
                {
                    case LiveEventCamera.ObjectType.Main:
                        mainLiveCamera.Settings.SetBloomIntensity((LiveCameraSettings.BloomType)actionId);
                        break;
                }
                break;
        }
    }

    public IEnumerator MoveCamera(Vector3 pos, float actionTime)
    {
        // Moves linearly from the start position; e.g. with actionTime 2 the camera is halfway
        // after about 1 second, while zero or negative time jumps straight to pos.
        if (0 < actionTime)
        {
            var time = 0f;
            var beforePos = mainLiveCamera.Anime.transform.position;
            while (time < actionTime)
            {
                mainLiveCamera.Anime.transform.position = beforePos + (pos - beforePos) * (time / actionTime);
                // Time advances after the yield, so the first frame writes the start position.
                yield return null;
                time += Time.deltaTime;
            }
        }

        // Snaps to the exact target, since the loop ends before the ratio reaches 1.
        mainLiveCamera.Anime.transform.position = pos;
    }

    public void SetOverrideMotion(LiveCamera.AnimeType motionType, AnimationClip clip)
    {
        mainLiveCamera.SetOverrideMotion(motionType, clip);
    }

    public void SetCameraAnime(LiveCamera.AnimeType motionType, int actionId = 0, float time = 0.0f)
    {
        // Id 0 plays the main animation from time, 1 plays an overlay once, and any other id does
        // nothing.
        switch (actionId)
        {
            case 0:
                mainLiveCamera.PlayMainAnime(motionType, time);
                break;
            case 1:
                mainLiveCamera.PlayOverAnime(motionType, null, false);
                break;
        }
    }

    public void SetCameraTrigger(string actionName)
    {
        mainLiveCamera.Anime.SetTrigger(actionName);
    }

    public void PlayMainAnimation(LiveCamera.AnimeType motionType, AnimationClip clip = null, float fadeTime = 0)
    {
        mainLiveCamera.PlayMainAnime(motionType, clip, fadeTime);
    }

    public void PlayOverAnimation(LiveCamera.AnimeType motionType, AnimationClip clip = null, bool isLoop = false, float fadeTime = 0)
    {
        // Only a non-looping overlay with no fade uses PlayOverAnime; looping or fading ones go
        // through PlayLoopOverAnime, which is not passed isLoop.
        if (!isLoop && fadeTime == 0)
            mainLiveCamera.PlayOverAnime(motionType, clip, isLoop);
        else
            mainLiveCamera.PlayLoopOverAnime(motionType, clip, fadeTime);
    }

    public void ResetWeight()
    {
        mainLiveCamera.ResetWeight();
    }

    public void ResumeMainMotion()
    {
        mainLiveCamera.ResumeMusicMotion();
    }

    public void EndLive()
    {
        mainLiveCamera.Settings.SetBloom(false);
    }

    public void ChangeMainCamera()
    {
        // Deactivates the 2D camera before activating the live one.
        live2DCamera.gameObject.SetActive(false);

        mainLiveCamera.gameObject.SetActive(true);
    }
}
