/*
 * Runs a timed tracing mini-game during a live, in a 3D form with the event model and camera and a
 * 2D form with a flat character. Each run starts the intro, waits, starts the drawing object,
 * opens touch input after another wait, forces an end when the time limit passes, then hands off
 * to the next scene. Whichever of a release, a completed drawing or the timeout comes first sets
 * isFinished and picks the evaluation tier; Release unhooks the static touch handlers. Static Data
 * and index select the level before play.
 */
using UnityEngine;
using System.Collections;
using AnimatorExtension;

namespace Live.MiniGame
{
    public class MiniGameManager : MonoBehaviour
    {
        //==========================
        [SerializeField]
        private Animator titleAnime;
        [SerializeField]
        private ParticleSystem fingerParticle;
        [SerializeField]
        private Animator startAnime;
        [SerializeField]
        private Animator markerAnime;

        /// <summary>
        /// Timeline in seconds from the start of ActionMiniGame or Action2DMiniGame: marker at 1.5,
        /// touch input at 2.5, forced finish at 5.4, hand-off at 6.4.
        /// </summary>
        private float waitForMarkerTime = 1.5f;
        private float waitForStartTime = 1;
        private float miniGameTime = 2.9f;
        private float waitForEndTime = 1;

        [SerializeField]
        private Transform evaluateTarget;
        [SerializeField]
        private Transform tailEffect;

        [SerializeField]
        private MiniGameObject drawObj;
        [SerializeField]
        private Animator[] effectAnimes;
        [SerializeField]
        private Animator timeOverAnime;

        [SerializeField]
        private string[] voiceNameFormats;
        [SerializeField]
        private CharacterMotions.Facial[] facialTypes;

        /// <summary>
        /// Delay between showing the result effect and playing its voice, cheer and facial motion.
        /// </summary>
        private float feedbackTime = 0;

        //-----------------------------
        //2D
        [SerializeField]
        private LiveEventCharacter2d fanser2d;
        //----------------------------------


        private readonly string startVoiceFormat = "vo_mini_{0:D2}_{1:D2}";

        /// <summary>
        /// Shared static level data; both game coroutines read targets, mesh, motion and timings
        /// from it, so it must be set before SetEvent or Set2DEvent.
        /// </summary>
        private static MiniGameData data;

        /// <summary>
        /// Cleared by SetFanser2DTexture and set again by its texture callback, so callers can poll
        /// until the 2D character is ready.
        /// </summary>
        public static bool IsReadyFanser2D { get; set; }

        private bool isMiniGamePlay;

        private bool isFinished;

        /// <summary>
        /// 1-based level number used by DataPath and DataName.
        /// </summary>
        private static int index = 1;

        public static string DataPath
        {
            get
            {
                return string.Format(GameMaster.GetData<AssetName>().MiniGamePathFormat, index);
            }
        }
        public static string DataName
        {
            get
            {
                return string.Format(GameMaster.GetData<AssetName>().MiniGameNameFormat, index);
            }
        }
        public static MiniGameData Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        public static void SetDrawIndex()
        {
            //GameMasterの読み込みのタイミングの都合上、データがない時もロードに進むのでその時の処理
            if (SingletonClass<GameData>.Instance.DefaultAsset != null)
            {
                // Random.Range with ints excludes the upper bound, so this picks 1 to
                // MiniGameCount inclusive; e.g. a count of 3 gives 1, 2 or 3.
                index = Random.Range(1, SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>().MiniGameCount + 1);
            }
            else
            {
                index = 1;
            }
        }

        public void SetEvent()
        {


            StartCoroutine(ActionMiniGame());
        }

        private IEnumerator ActionMiniGame()
        {

            drawObj.Init(Data.TargetInfos);
            PlayStartAnime();
            // The start voice takes the character type's integer and a random variant from 1 to 4,
            // since the int Random.Range excludes 5.
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(
                string.Format(startVoiceFormat, LiveUnit.EventModel.CharaType.GetHashCode(), Random.Range(1, 5)),
                false);


            yield return new WaitForSeconds(waitForMarkerTime);
                
            SingletonMonoBehaviour<LiveMain>.Instance.IsDanceMotion = false;

            // The model and, further down, the main camera are both placed on the stage's
            // FanserCenter transform.
            LiveUnit.EventModel.SetCustomTrans(SingletonMonoBehaviour<Stage.LiveStageMain>.Instance.StageModel.FanserCenter);

            LiveUnit.EventModel.SetSpringEnabled(true);
            LiveUnit.EventModel.Show();
            LiveUnit.EventModel.ShowMike();
            LiveUnit.EventModel.MyMotionController.IsEyeAction = true;
            PlayMarkerAnime();

            SingletonMonoBehaviour<LiveUnit>.Instance.HideDanceUnits();
            LiveCameraManager.MainLiveCamera.SetCustomTrans(SingletonMonoBehaviour<Stage.LiveStageMain>.Instance.StageModel.FanserCenter);
            LiveUnit.EventModel.MyMotionController.PlayBodyMotion(CharacterMotions.Body.MiniGame, Data.BodyMotion);
            LiveUnit.EventModel.MyMotionController.PlayFacialMotion(CharacterMotions.Facial.Default);
            LiveUnit.EventModel.MyMotionController.IsScriptFacial = false;

            isMiniGamePlay = true;
            // BGM time at the start of drawing; StartEvaluate subtracts it to measure how long the
            // player took, including the one-second wait before touch opens.
            startGameTime = SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime;

            // Parented to the model's right finger so the particle follows the hand motion.
            fingerParticle.transform.SetParent(LiveUnit.EventModel.RightFingerTarget);
            fingerParticle.transform.localPosition = Vector3.zero;
            fingerParticle.Play();

            LiveCameraManager.MainLiveCamera.SetScale(LiveUnit.EventModel.TallRate);

            SingletonMonoBehaviour<LiveCameraManager>.Instance.PlayOverAnimation(LiveCamera.AnimeType.MiniGame);

            drawObj.gameObject.SetActive(true);

            drawObj.Play(Data.Mesh, OnMiniGameFinished);
            tailEffect.gameObject.SetActive(true);

           StartCoroutine(StartFingerUVAnime());
            yield return new WaitForSeconds(waitForStartTime);
            // Touch handlers are added only after waitForStartTime, so earlier drags cannot
            // register a hit.
            UITouchManager.dragEvent += OnDragEvent;
            UITouchManager.releaseEvent += OnReleaseEvent;

            yield return new WaitForSeconds(miniGameTime);
           
                // Forces the end at the time limit; does nothing if a release or a completed
                // drawing already finished the game.
                OnMiniGameFinished();
               
            
            yield return new WaitForSeconds(waitForEndTime);
            GoNextScene();
        }

        private void PlayStartAnime()
        {
            // Each of these animators is shown, then hidden again by the callback once the
            // PendingEvent coroutine completes.
            startAnime.gameObject.SetActive(true);

            StartCoroutine(startAnime.PendingEvent(
                () => { startAnime.gameObject.SetActive(false); }));
        }

        private void PlayMarkerAnime()
        {
            // The marker is placed on the first target, the point where the drawing starts.
            markerAnime.transform.position = drawObj.StartPoint;
            markerAnime.gameObject.SetActive(true);

            StartCoroutine(markerAnime.PendingEvent(
                () => { markerAnime.gameObject.SetActive(false); }));
        }

        private IEnumerator StartFingerUVAnime()
        {
            // Waits Data.StartTime, then scrolls the unit texture from 0 toward 1 over
            // Data.EffectTime, and stops the finger particle when done.
            yield return new WaitForSeconds(Data.StartTime);
            float time = 0;
            while (time < Data.EffectTime)
            {
                drawObj.SetUnitProgress(time / Data.EffectTime);
                time += Time.deltaTime;
                yield return null;
            }
            fingerParticle.Stop();
        }

        private void TitleAnime()
        {
            titleAnime.gameObject.SetActive(true);

            StartCoroutine(titleAnime.PendingEvent(
                () => { titleAnime.gameObject.SetActive(false); }));
        }

        private void OnDragEvent(int touchId, Vector2 pos, Vector2 diffPos)
        {
            if (isFinished) return;
            // Moves the tail effect to the finger in UI world space with z flattened, while the
            // drawing object gets the raw screen position.
            Vector3 tempPos = SingletonMonoBehaviour<UICamera>.Instance.GetComponent<UnityEngine.Camera>().ScreenToWorldPoint(pos);
            tempPos.z = 0;
            tailEffect.position = tempPos;
            drawObj.Touch(pos);

        }
        private void OnReleaseEvent(int touchId)
        {
            if (isFinished) return;
            // Lifting the finger ends the game at once and evaluates it as not completed.
            isFinished = true;
            StartCoroutine(StartEvaluate(false));

        }

        private void OnMiniGameFinished()
        {
            // Called by drawObj when the last target is hit and by the timer; the guard lets only
            // the first caller evaluate.
            if (isFinished) return;

            isFinished = true;
            StartCoroutine(StartEvaluate(true));
        }
        MiniGameEvaluateData curEvaluate;

        private IEnumerator StartEvaluate(bool isNotReleased)
        {
            drawObj.Delete();

            float progressTime = SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime - startGameTime;
            var evaluateDatas = LiveData.ScoreConfig.MiniGameEvaluateDatas;
            // A ranked tier is chosen only when the game ended without a release and Progress
            // reached 1; every other end uses entry 0. From index 2 on, the last entry whose time
            // is at least progressTime wins, else entry 1; e.g. with entry 2 at 2.5 and entry 3 at
            // 1.5, a time of 2.0 picks entry 2 and 1.0 picks entry 3.
            if (isNotReleased && drawObj.Progress == 1)
            {
                curEvaluate = evaluateDatas[1];
                for (int i = 2; i < evaluateDatas.Length; i++)
                {
                    if (progressTime <= evaluateDatas[i].time)
                    {
                        curEvaluate = evaluateDatas[i];
                    }
                }
            }
            else
            {
                curEvaluate = evaluateDatas[0];
            }
            LiveData.MiniGameEvaluateData = curEvaluate;
            // The evaluation type's integer indexes effectAnimes, voiceNameFormats and
            // facialTypes, so each needs an entry for every type value.
            int evaluateTypeId = curEvaluate.evaluateType.GetHashCode();
            Animator effectAnime = effectAnimes[evaluateTypeId];
            // Timing out with Progress below 1 shows the time-over animation instead of the tier's
            // effect.
            if (isNotReleased && drawObj.Progress < 1)
            {
                effectAnime = timeOverAnime;
            }

            effectAnime.gameObject.SetActive(true);
            StartCoroutine(effectAnime.PendingEvent(() => { effectAnime.gameObject.SetActive(false); }));

            yield return new WaitForSeconds(feedbackTime);


            // An empty format skips the voice; otherwise it takes the character type as its
            // argument.
            if (!string.IsNullOrEmpty(voiceNameFormats[evaluateTypeId]))
            {
                SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(
                                  string.Format(voiceNameFormats[evaluateTypeId], LiveUnit.EventModel.CharaType.GetHashCode()),
                                  false);
            }

            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_cheer_02, false);
            LiveUnit.EventModel.MyMotionController.PlayFacialMotion(facialTypes[evaluateTypeId]);
        }

        private void GoNextScene()
        {
            drawObj.gameObject.SetActive(false);
            tailEffect.gameObject.SetActive(false);
            LiveCameraManager.MainLiveCamera.ResetTrans();
            SingletonMonoBehaviour<LiveUnit>.Instance.ShowDanceUnits();
            // Release runs before LiveFanser plays, so the game's touch handlers are gone by then.
            Release();

            SingletonMonoBehaviour<LiveFanser>.Instance.Play(LiveData.Score,LiveData.MissCount);
        }
        //==========================================
        public void Set2DEvent()
        {
            StartCoroutine(Action2DMiniGame());
        }

        public void ShowEventChracter2d()
        {
            if (fanser2d != null)
            {
                fanser2d.Show();
            }
        }
        public void HideEventChracter2d()
        {
            if (fanser2d != null)
            {
                fanser2d.Hide();
            }
        }
        public void SetFanser2DTexture()
        {
            if (fanser2d == null)
            {
                return;
            }
            IsReadyFanser2D = false;
            fanser2d.SetTexture(() =>
            {
                IsReadyFanser2D = true;
            });
        }
        /// <summary>
        /// Same timeline as ActionMiniGame but without moving the model or camera; the voice uses
        /// the user's OshimenType and the finger particle stays where it is parented.
        /// </summary>
        private IEnumerator Action2DMiniGame()
        {

            drawObj.Init(Data.TargetInfos);
            PlayStartAnime();
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(
                string.Format(startVoiceFormat, SingletonClass<GameData>.Instance.UserData.OshimenType.GetHashCode(), Random.Range(1, 5)),
                false);




            yield return new WaitForSeconds(waitForMarkerTime);

            SingletonMonoBehaviour<LiveMain>.Instance.IsDanceMotion = false;
            PlayMarkerAnime();

            isMiniGamePlay = true;
            startGameTime = SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime;
            fingerParticle.transform.localPosition = Vector3.zero;
            fingerParticle.Play();
            drawObj.gameObject.SetActive(true);
            drawObj.Play(Data.Mesh, OnMiniGame2DFinished);
            tailEffect.gameObject.SetActive(true);

            StartCoroutine(StartFingerUVAnime());
            yield return new WaitForSeconds(waitForStartTime);
            UITouchManager.dragEvent += OnDragEvent;
            UITouchManager.releaseEvent += OnRelease2DEvent;

            yield return new WaitForSeconds(miniGameTime);
               OnMiniGame2DFinished();
           

            yield return new WaitForSeconds(waitForEndTime);
            GoNext2DScene();
        }
        private void OnRelease2DEvent(int touchId)
        {
            if (isFinished) return;
            isFinished = true;
            StartCoroutine(Start2DEvaluate(false));
        }

        private void OnMiniGame2DFinished()
        {
            if (isFinished) return;

            isFinished = true;
            StartCoroutine(Start2DEvaluate(true));
        }
        float startGameTime = 0;
        /// <summary>
        /// Same tier choice as StartEvaluate; differs only in the voice's character type and in
        /// playing no facial motion.
        /// </summary>
        private IEnumerator Start2DEvaluate(bool isNotReleased)
        {
            drawObj.Delete();

            float progressTime = SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime - startGameTime;
            var evaluateDatas = LiveData.ScoreConfig.MiniGameEvaluateDatas;
            if (isNotReleased && drawObj.Progress == 1)
            {
                curEvaluate = evaluateDatas[1];
                for (int i = 2; i < evaluateDatas.Length; i++)
                {
                    if (progressTime <= evaluateDatas[i].time)
                    {
                        curEvaluate = evaluateDatas[i];
                    }
                }
            }
            else
            {
                curEvaluate = evaluateDatas[0];
            }
            LiveData.MiniGameEvaluateData = curEvaluate;
            int evaluateTypeId = curEvaluate.evaluateType.GetHashCode();
            Animator effectAnime = effectAnimes[evaluateTypeId];
            if (isNotReleased && drawObj.Progress < 1)
            {
                effectAnime = timeOverAnime;
            }

            effectAnime.gameObject.SetActive(true);
            StartCoroutine(effectAnime.PendingEvent(() => { effectAnime.gameObject.SetActive(false); }));

            yield return new WaitForSeconds(feedbackTime);


            if (!string.IsNullOrEmpty(voiceNameFormats[evaluateTypeId]))
            {
                SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(
                                  string.Format(voiceNameFormats[evaluateTypeId], SingletonClass<GameData>.Instance.UserData.OshimenType.GetHashCode()),
                                  false);
            }

            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_cheer_02, false);

        }

        private void GoNext2DScene()
        {
            drawObj.gameObject.SetActive(false);
            tailEffect.gameObject.SetActive(false);

            Release();

            fanser2d.Play(LiveData.Score,LiveData.MissCount);
        }

        //==========================================
        private void Release()
        {
            UITouchManager.dragEvent -= OnDragEvent;
            // Removing a handler that was never added does nothing, so one Release covers both the
            // 3D and the 2D release handlers.
            UITouchManager.releaseEvent -= OnReleaseEvent;
            UITouchManager.releaseEvent -= OnRelease2DEvent;
            isMiniGamePlay = false;
        }
        private void OnDestroy()
        {
            // isMiniGamePlay is set just before drawing starts, so handlers are unhooked if this
            // object is destroyed mid-game; left on the static events they would keep calling a
            // destroyed manager.
            if (isMiniGamePlay)
            {
                Release();
            }
        }
    }
}
