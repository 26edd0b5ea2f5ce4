using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using MonoBehaviourExtension;

namespace Tutorial
{
    public class TutorialManager : SingletonMonoBehaviour<TutorialManager>
    {
        /// <summary>チュートリアルのデータ</summary>
        public static TutorialData TutorialData
        {
            get;
            private set;
        }

        /// <summary>チュートリアルが終了しているか</summary>
        public static bool IsEnd
        {
            get
            {
                return UserDataLoader.SaveData.TutorialSavePointId < 0;
            }
        }

        /// <summary>チュートリアル中のAPIのレスポンス情報</summary>
        public static string ApiResponse
        {
            get
            {
                return TutorialData.ApiResponse[apiProgress++];
            }
        }
        private static int apiProgress = 0;

        #region private property
        /// <summary>UI入力のブロック用のゲームオブジェクト</summary>
        [SerializeField]
        private GameObject blockerObject;

        /// <summary>UI入力のブロック用のイメージ</summary>
        [SerializeField]
        private Image blockerImage;

        /// <summary>メッセージ用のボードのアニメーション</summary>
        [SerializeField]
        private Animator messageBoardAnime;

        /// <summary>メッセージ用のテキスト</summary>
        [SerializeField]
        private Text messageText;

        /// <summary>カスタムポップアップ</summary>
        [SerializeField]
        private TutorialCustomPopup[] customPopups;

        /// <summary>ページポップアップ</summary>
        [SerializeField]
        private TutorialPagePopup pagePopup;

        /// <summary>ピックアップ演出の基底オブジェクト</summary>
        [SerializeField]
        private GameObject pickupEffectBase;

        /// <summary>ピックアップ演出のオブジェクト</summary>
        private List<GameObject> pickupEffects = new List<GameObject>();

        /// <summary>キャンバスのリスト</summary>
        private List<Canvas> canvases = new List<Canvas>();

        /// <summary>レイキャスターのリスト</summary>
        private List<GraphicRaycaster> raycasters = new List<GraphicRaycaster>();

        /// <summary>イベント情報送信用イベントID</summary>
        [SerializeField]
        private int[] tutorialEventIdForIOS;
        [SerializeField]
        private int[] tutorialEventIdForAndroid;

        #endregion private property

        /// <summary>チュートリアルの進行度</summary>
        private static int tutorialProgress = -1;

        // Unity Events //
        private void Start()
        {
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// チュートリアルの進捗確認
        /// </summary>
        /// <param name="endEvent">終了後のイベント</param>
        public static void CheckProgress(Action<ActionType> endEvent)
        {
            tutorialProgress = 0;
            apiProgress = 0;
            if (IsEnd)
            {
                // チュートリアルが終了している場合
                endEvent.Invoke(ActionType.Completed);
            }
            else
            {
                // チュートリアルが終了していない場合
                LoadTutorialData(() =>
                {
                    SetProgressFromSavePoint();
                    // マネージャがない場合、生成
                    if (SingletonMonoBehaviour<TutorialManager>.Instance == null)
                    {
                        Instantiate(Resources.Load<TutorialManager>("TutorialManager"));
                    }
                    endEvent.Invoke(TutorialData.ScenarioList[tutorialProgress].ActionType);
                });
            }
        }

        /// <summary>
        /// セーブポイントから進捗を設定
        /// </summary>
        private static void SetProgressFromSavePoint()
        {
            for (int i = 0; i < TutorialData.ScenarioList.Length; i++)
            {
                var scenario = TutorialData.ScenarioList[i];
                if (scenario.IsSavePoint && scenario.SavePointId == UserDataLoader.SaveData.TutorialSavePointId)
                {
                    tutorialProgress = i;
                    break;
                }
            }
            if (tutorialProgress == 0)
            {
                Reset();
            }
        }

        /// <summary>
        /// チュートリアルの再開
        /// </summary>
        public static void Resume()
        {
            var scenario = TutorialData.ScenarioList[tutorialProgress];
            apiProgress = scenario.ResumeApiType.GetHashCode();
            switch (scenario.ResumeSceneType)
            {
                case SceneType.Top:
                    Next();
                    break;
                case SceneType.Menu:
                    Menu.NextMenu = scenario.ResumeMenuType;
                    SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut(0.8f, Color.black, () =>
                    {
                        tutorialProgress--;
                        UnityEngine.SceneManagement.SceneManager.LoadScene(SceneType.Menu.ToString());
                    });
                    break;
                case SceneType.Live:
                    if (LivePlayData.IsExistSaveData)
                    {
                        ResumeLive();
                    }
                    else
                    {
                        // セーブデータが存在しない場合はチュートリアルをリセットし、最初から行う
                        Reset();
                        Next();
                    }
                    break;
            }
        }

        /// <summary>
        /// ライブ画面へ再開
        /// </summary>
        private static void ResumeLive()
        {
            var gameData = SingletonClass<GameData>.Instance;
            var userData = GetApiResponse<NwDataTitleGetUser.OutParameter>(ApiType.ResumeLive);
            gameData.SetUserInfo(userData, () =>
            {
                LivePlayData.Set(GetApiResponse<NwDataLivePlay.OutParameter>(ApiType.LivePlay));
                if (!UserDataLoader.SaveData.PlayLiveTwoD)
                {
                    // 3D
                    LiveData.LoadLiveData((bool isSucceeded) =>
                    {
                        SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut(0.8f, Color.black, () =>
                        {
                            UnityEngine.SceneManagement.SceneManager.LoadScene("Live");
                        });
                    });
                }
                else
                {
                    // 2D
                    LiveData.LoadLive2DData((bool isSucceeded) =>
                    {
                        SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut(0.8f, Color.black, () =>
                        {
                            UnityEngine.SceneManagement.SceneManager.LoadScene("Live2D");
                        });
                    }, false);
                }
            });
        }

        /// <summary>
        /// チュートリアルをシナリオのとおりに進めていく
        /// </summary>
        /// <param name="completedEvent">終了後のイベント</param>
        public static void Play(Action<bool> completedEvent = null)
        {
            // マネージャがない場合、生成
            if (SingletonMonoBehaviour<TutorialManager>.Instance == null)
            {
                Instantiate(Resources.Load<TutorialManager>("TutorialManager"));
            }
            SingletonMonoBehaviour<TutorialManager>.Instance.PlayCommand(completedEvent);
        }

        /// <summary>チュートリアル進行</summary>
        private void PlayCommand(Action<bool> completedEvent)
        {
            // チュートリアルのデータ
            var tutorialData = TutorialData.ScenarioList[tutorialProgress];
            VELBEVEX.LHDebug.Log(string.Format("TutorialPlay: {0}: {1}", tutorialProgress, tutorialData.ActionType));
            blockerObject.GetComponent<CanvasCameraSetter>().Setting();
            blockerObject.GetComponent<CanvasGroup>().blocksRaycasts = tutorialData.IsUIBlock;
            this.blockerImage.color = Color.clear;
            this.DelayTime(tutorialData.WaitTime, () =>
            {
                this.blockerImage.color = tutorialData.BlockColor;
                switch (tutorialData.ActionType)
                {
                    case ActionType.ChangeScene:
                        SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut(tutorialData.ActionTime, Color.black, () =>
                        {
                            if (completedEvent != null)
                            {
                                completedEvent.Invoke(false);
                            }
                            UnityEngine.SceneManagement.SceneManager.LoadScene(tutorialData.ActionName);
                        });
                        break;
                    case ActionType.ChangeMenu:
                        if (completedEvent != null)
                        {
                            completedEvent.Invoke(false);
                        }
                        SingletonMonoBehaviour<Menu>.Instance.ChangeMenu((MenuType)Enum.Parse(typeof(MenuType), tutorialData.ActionName));
                        break;
                    case ActionType.MessagePopup:
                        OpenMessage(tutorialData, completedEvent);
                        break;
                    case ActionType.CustomPopup:
                        customPopups[tutorialData.ActionId].Open(tutorialData, () =>
                        {
                            Next(completedEvent);
                        });
                        break;
                    case ActionType.PickupObject:
                        PickupObject(tutorialData, completedEvent);
                        break;
                    case ActionType.PagePopup:
                        pagePopup.Open(tutorialData, () =>
                        {
                            if (tutorialData.IsNextStep)
                            {
                                Next(completedEvent);
                            }
                            else if (completedEvent != null)
                            {
                                completedEvent.Invoke(false);
                            }
                        });
                        break;
                    case ActionType.PlayMovie:
                        var url = string.Format(
                            "{0}/mov/{1}",
                            VELBEVEX.Network.NetworkSetting.AssetServerAddress,
                            tutorialData.ActionName
                        );
                        StartCoroutine(IteratePlayMovie(url, completedEvent));
                        break;
                    case ActionType.Completed:
                        Next(completedEvent);
                        break;
                }
            });
        }

        /// <summary>
        /// メッセージの表示
        /// </summary>
        /// <param name="tutorialData">チュートリアルのデータ</param>
        /// <param name="completedEvent">終了後のイベント</param>
        private void OpenMessage(Scenario tutorialData, Action<bool> completedEvent)
        {
            var titleText = string.IsNullOrEmpty(tutorialData.ActionName) ? string.Empty : string.Format("<size=36>{0}</size>\n", tutorialData.ActionName);
            messageText.text = string.Format("{0}{1}", titleText, tutorialData.Message);
            messageBoardAnime.gameObject.SetActive(true);
            messageBoardAnime.Play("FadeIn");
            messageBoardAnime.GetBehaviour<ObservableStateMachineTrigger>()
                .OnStateUpdateAsObservable()
                .Where(info => info.StateInfo.normalizedTime > 1)
                .Take(1)
                .Subscribe(_ =>
                {
                    this.UpdateAsObservable()
                        .Where(__ => Input.GetMouseButtonDown(0))
                        .Take(1)
                        .Subscribe(__ =>
                        {
                            CloseMessage(completedEvent);
                        });
                });
        }

        /// <summary>
        /// メッセージを閉じる
        /// </summary>
        /// <param name="completedEvent">終了後のイベント</param>
        private void CloseMessage(Action<bool> completedEvent)
        {
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_decision_01);
            messageBoardAnime.Play("FadeOut");
            messageBoardAnime.GetBehaviour<ObservableStateMachineTrigger>()
                .OnStateUpdateAsObservable()
                .Where(info => info.StateInfo.normalizedTime > 1)
                .Take(1)
                .Subscribe(_ =>
                {
                    messageBoardAnime.gameObject.SetActive(false);
                    Next(completedEvent);
                });
        }

        /// <summary>ピックアップするオブジェクト</summary>
        private void PickupObject(Scenario tutorialData, Action<bool> completedEvent)
        {
            var target = GameObject.Find(tutorialData.ActionName);
            if (target != null)
            {
                var myCanvas = blockerObject.GetComponent<Canvas>();
                var tutorialObjs = target.GetComponentsInChildren<TutorialObject>();
                foreach (var tutorialObj in tutorialObjs)
                {
                    if (tutorialObj.ObjectId == tutorialData.ActionId)
                    {
                        var cvs = tutorialObj.gameObject.GetComponent<Canvas>();
                        if (cvs == null)
                        {
                            cvs = tutorialObj.gameObject.AddComponent<Canvas>();
                        }
                        cvs.overrideSorting = true;
                        cvs.sortingLayerName = myCanvas.sortingLayerName;
                        cvs.sortingOrder = myCanvas.sortingOrder + 10;
                        canvases.Add(cvs);
                        if (tutorialData.IsActivePickup)
                        {
                            if (tutorialData.IsShowEffect)
                            {
                                // エフェクトの表示
                                var effect = Instantiate(pickupEffectBase);
                                effect.transform.SetParent(tutorialObj.transform);
                                effect.transform.localPosition = Vector3.up * tutorialData.IconDiffHeight;
                                effect.transform.localEulerAngles = Vector3.forward * tutorialData.IconRotateZ;
                                pickupEffects.Add(effect);
                            }
                            // レイキャストを付ける
                            var raycast = tutorialObj.gameObject.GetComponent<GraphicRaycaster>();
                            if (raycast == null)
                            {
                                raycast = tutorialObj.gameObject.AddComponent<GraphicRaycaster>();
                            }
                            raycasters.Add(raycast);
                            var buttons = tutorialObj.gameObject.GetComponentsInChildren<Button>();
                            foreach (var button in buttons)
                            {
                                button.OnClickAsObservable()
                                    .Take(1)
                                    .Subscribe(_ =>
                                    {
                                        if (buttons == null)
                                        {
                                            return;
                                        }
                                        if (buttons != null)
                                        {
                                            foreach (var raycaster in raycasters)
                                            {
                                                Destroy(raycaster);
                                            }
                                            foreach (var canvas in canvases)
                                            {
                                                Destroy(canvas);
                                            }
                                            raycasters.Clear();
                                            canvases.Clear();
                                            buttons = null; // サブスクライブが二回以上発行しないようにnullを挿入しておく
                                        }
                                        foreach (var effect in pickupEffects)
                                        {
                                            Destroy(effect);
                                        }
                                        pickupEffects.Clear();
                                        
                                        if (tutorialData.IsNextStep)
                                        {
                                            Next(completedEvent);
                                        }
                                        else if (completedEvent != null)
                                        {
                                            completedEvent.Invoke(false);
                                        }
                                    })
                                    .AddTo(gameObject);
                            }
                        }
                        else
                        {
                            // 非アクティブ
                            var buttons = tutorialObj.gameObject.GetComponentsInChildren<Button>();
                            foreach (var button in buttons)
                            {
                                button.interactable = false;
                            }
                        }
                    }
                }
                if (!tutorialData.IsActivePickup)
                {
                    if (tutorialData.IsNextStep)
                    {
                        Next(completedEvent);
                    }
                    else if (completedEvent != null)
                    {
                        completedEvent.Invoke(false);
                    }
                }
            }
            else
            {
                VELBEVEX.LHDebug.LogError(string.Format("Cound not find object: {0}", tutorialData.ActionName));
            }
        }

        /// <summary>ムービーの再生</summary>
        private System.Collections.IEnumerator IteratePlayMovie(string fileName, Action<bool> completedEvent)
        {
            SingletonMonoBehaviour<CriSoundManager>.Instance.PauseSounds();
            Handheld.PlayFullScreenMovie(
                fileName,
                Color.black,
                FullScreenMovieControlMode.Minimal,
                FullScreenMovieScalingMode.AspectFit
            );
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            SingletonMonoBehaviour<CriSoundManager>.Instance.ResumeSounds();
            Next(completedEvent);
        }

        /// <summary>
        /// APIの結果を取得
        /// </summary>
        public static T GetApiResponse<T>(ApiType apiType)
        {
            return JsonUtility.FromJson<T>(TutorialData.ApiResponse[apiType.GetHashCode()]);
        }

        /// <summary>
        /// チュートリアルを次の状態に進める（最終章まで行くと終了させてしまう。使用する側はタイミングを考えて使用すること）
        /// </summary>
        /// <param name="completedEvent">終了後のイベント</param>
        public static void Next(Action<bool> completedEvent = null)
        {
            if (TutorialData.ScenarioList[tutorialProgress].ActionType != ActionType.Completed)
            {
                tutorialProgress++;
                var nextSavePointId = TutorialData.ScenarioList[tutorialProgress].SavePointId;
                if (TutorialData.ScenarioList[tutorialProgress].IsSavePoint
                    && nextSavePointId != UserDataLoader.SaveData.TutorialSavePointId)
                {
                    UserDataLoader.SaveData.TutorialSavePointId = nextSavePointId;
                    UserDataLoader.Save();
#if UNITY_IOS
                    Partytrack.sendEvent(SingletonMonoBehaviour<TutorialManager>.Instance.tutorialEventIdForIOS[nextSavePointId - 1]);
#else
                    Partytrack.sendEvent(SingletonMonoBehaviour<TutorialManager>.Instance.tutorialEventIdForAndroid[nextSavePointId - 1]);
#endif
                }
                Play(completedEvent);
            }
            else
            {
                // データ終了
                End();
                if (completedEvent != null)
                {
                    completedEvent.Invoke(true);
                }
            }
        }

        /// <summary>
        /// チュートリアルを終了させる
        /// </summary>
        public static void End()
        {
            tutorialProgress = -1;
            UserDataLoader.SaveData.TutorialSavePointId = -1;
            UserDataLoader.Save();
            TutorialData = null;
            if (SingletonMonoBehaviour<TutorialManager>.Instance != null)
            {
                GameObject.Destroy(SingletonMonoBehaviour<TutorialManager>.Instance.gameObject);
            }
        }

        /// <summary>
        /// チュートリアルが完了しているか
        /// </summary>
        public static bool IsCompleted()
        {
            var result = false;
            if (0 <= tutorialProgress && tutorialProgress + 1 < TutorialData.ScenarioList.Length)
            {
                result = TutorialData.ScenarioList[tutorialProgress + 1].ActionType == ActionType.Completed;
            }
            return result;
        }

        /// <summary>
        /// チュートリアルのデータをリセットする
        /// </summary>
        public static void Reset()
        {
            UserDataLoader.SaveData.TutorialSavePointId = 0;
            UserDataLoader.SaveData.IsManualAlreadys = new bool[0];
            UserDataLoader.Save();
            tutorialProgress = 0;
        }

        /// <summary>
        /// チュートリアルのデータを読み込む
        /// </summary>
        /// <param name="completedEvent">終了後のイベント</param>
        private static void LoadTutorialData(Action completedEvent)
        {
            var assetPath = GameMaster.GetData<AssetName>().TutorialDataPath;
            var dataName = GameMaster.GetData<AssetName>().TutorialDataName;
            LoaderManager.LoadData<TutorialData>(assetPath,
                                                 dataName,
                                                 (string assetName,TutorialData asset) =>
            {
                if (asset != null)
                {
                    // 読み込み成功
                    TutorialData = asset;
                    completedEvent.Invoke();
                }
                else
                {
                    // 読み込み失敗（アセット入手失敗）
                    PopupWindowManager.Error(SystemErrorType.DownloadAsset, () =>
                    {
                        LoadTutorialData(completedEvent);
                    }, PopupWindow.SizeType.Small);
                }
            });
        }

        /// <summary>
        /// 全てのアセットバンドルの読み込み
        /// </summary>
        /// <param name="completedEvent">全て終了後のイベント</param>
        /// <param name="errorEvent">エラー後のイベント</param>
        public static void LoadAllAssets(Action completedEvent, Action errorEvent)
        {
            if (TutorialData.AssetBundlePaths != null)
            {
                var assetBundles = TutorialData.AssetBundlePaths.Split('\n');
                foreach (var assetBundle in assetBundles)
                {
                    var dot = assetBundle.Trim().Split('.');
                    if (dot.Length == 1)
                    {
                        // ディレクトリパスのみ
                        LoaderManager.DownloadAssetBundle(dot[0], completedEvent, errorEvent);
                    }
                    else if (dot.Length == 2)
                    {
                        // パス.アセットバンドル名
                        LoaderManager.DownloadAssetBundle(dot[0], dot[1], completedEvent, errorEvent);
                    }
                }
            }
        }

        /// <summary>
        /// バナーのテクスチャの読み込み
        /// </summary>
        /// <param name="completedEvent">全て終了後のイベント</param>
        /// <param name="errorEvent">エラー後のイベント</param>
        public static void LoadBannerTextures(Action completedEvent, Action errorEvent)
        {
            if (TutorialData.ResourcePathsWithHash != null)
            {
                var resourcePaths = TutorialData.ResourcePathsWithHash.Split('\n');
                foreach (var resourcePath in resourcePaths)
                {
                    var pathHash = resourcePath.Trim().Split(',');
                    if (pathHash.Length < 2)
                    {
                        // A blank line or a line without its hash names no banner.
                        continue;
                    }
                    var url = string.Format("{0}/{1}", VELBEVEX.Network.NetworkSetting.ResourceServerAddress, pathHash[0]);
                    LoaderManager.DownLoadTextureDirect(url, pathHash[0], pathHash[1],
                        completedEvent, errorEvent);
                }
            }
        }

        /// <summary>
        /// 全てのcpkファイルの読み込み
        /// </summary>
        /// <param name="completedEvent">全て終了後のイベント</param>
        /// <param name="errorEvent">エラー後のイベント</param>
        public static void LoadAllCpks(Action completedEvent, Action errorEvent)
        {
            if (TutorialData.CpkPaths != null)
            {
                var assetBundles = TutorialData.CpkPaths.Split('\n');
                foreach (var assetBundle in assetBundles)
                {
                    LoaderManager.DownloadCpkData(assetBundle.Trim(), completedEvent, errorEvent);
                }
            }
        }
    }
}
