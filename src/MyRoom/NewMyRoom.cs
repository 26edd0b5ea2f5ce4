/*
 * Runs the my-room menu screen: Init can fetch room data from the server first, then loads the
 * background texture and the room goods, shows the total AP and wires the buttons before handing
 * off to the base menu's Init. Each step starts the next from a callback, and any failure records
 * an error on the base class and skips the remaining steps. Footer buttons either switch to
 * another menu or make a network request and then open a popup built from a prefab. The two footer
 * popups clear their button highlight when they close or their request fails. A viewer button
 * loads live data and moves to the Live scene.
 */
using System;
using System.Linq;
using VELBEVEX;
using VELBEVEX.Network;
using Manual;
using MonoBehaviourExtension;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx.Triggers;
using Random = UnityEngine.Random;

namespace MyRoom
{
    /// <summary>
    /// Errors are reported to the base class through the inherited networkError and systemError
    /// fields, each set just before base.Init(finished) is called.
    /// </summary>
    public class NewMyRoom : MenuObject
    {
        [SerializeField] Button myRoomBonusButton;
        /// <summary>
        /// All five footer buttons get the same on/off button sprites and position sprites in
        /// SetDefaultRoomButtonEvent.
        /// </summary>
        [SerializeField] MyroomFooterButton footerSupportIdle;
        [SerializeField] MyroomFooterButton footerProfile;
        [SerializeField] MyroomFooterButton footerMyStatus;
        [SerializeField] MyroomFooterButton footerMusicPlayer;
        [SerializeField] MyroomFooterButton footerItem;
        [SerializeField] BgmPlayerPopup bgmPlayerPrefab;
        [SerializeField] MyStatusPopup myStatusPrefab;
        [SerializeField] MyRoomBonusPopup myRoomBonusPrefab;
        /// <summary>
        /// Loads and places poster, badge and doll textures; InitSetting waits for its completion
        /// or error callback before going on.
        /// </summary>
        [SerializeField] RoomGoodsItems roomGoodsInfo;
        [SerializeField] Sprite posterPopupTitleSprite;
        [SerializeField] Sprite badgePopupTitleSprite;
        [SerializeField] Sprite bgmPopupTitleSprite;
        [SerializeField] Sprite myStatusPopupTitleSprite;
        [SerializeField] NumberSpriteController totalAp;
        [SerializeField] Sprite offButtonSprite;
        [SerializeField] Sprite onButtonSprite;
        [SerializeField] Sprite offPositionSprite;
        [SerializeField] Sprite onPositionSprite;
        [SerializeField] Button viewerButton;
        [SerializeField] RawImage bgImage;

        /// <summary>
        /// Response of the room fetch, written only by ExecMyroomApi's success handler and read by
        /// Init to seed MyroomDataManager.
        /// </summary>
        NwDataMyroom.OutParameter tempData;
        /// <summary>
        /// BGM list from the latest successful ExecBgmApi call, handed to each new music player
        /// popup.
        /// </summary>
        NwDataMyroomBgmList.OutParameter.Bgm[] bgmData;
        
        /// <summary>
        /// Every outcome, success or failure, ends in a call to base.Init(finished), so the menu's
        /// finished callback is reached even when loading fails.
        /// </summary>
        public override void Init(Action finished)
        {
            if (ManualManager.Instance.IsShow(ManualType.MyRoom2))
            {
                // The tutorial is queued for after the opening animation and then held until
                // Menu.IsBusy is false; Take(1) makes it show once per Init.
                inAnimeEndEvent = () =>
                {
                    this.UpdateAsObservable()
                        .Where(_ => !Menu.IsBusy)
                        .Take(1)
                        .Subscribe(_ =>
                        {
                            ManualManager.Instance.Show(ManualType.MyRoom2, () => { });
                        });
                };
            }

            // When the manager asks for a fetch, the server's room_info replaces its room data
            // before any texture loads; otherwise the data it already holds is used.
            if (MyroomDataManager.Instance.IsExecMyroom)
            {
                ExecMyroomApi(() =>
                {
                    MyroomDataManager.Instance.Init(tempData.room_info);
                    InitSetting(finished);
                }, error =>
                {
                    networkError = error;
                    base.Init(finished);
                });
            }
            else
            {
                InitSetting(finished);
            }
            
            // Subscribed at once, whether or not loading succeeds; AddTo ties the subscription to
            // this GameObject's lifetime.
            viewerButton.OnClickAsObservable()
                .Subscribe(_ => OnLiveViewer())
                .AddTo(gameObject);
        }

        /// <summary>
        /// Chains three dependent steps: background texture, then room goods, then AP display and
        /// button wiring. A failure in either load skips what follows and records a download-asset
        /// error.
        /// </summary>
        void InitSetting(Action finished)
        {
            MyroomDataManager.Instance.LoadBgTexture(bgTex =>
            {
                bgImage.texture = bgTex;
                roomGoodsInfo.Init(() =>
                {
                    totalAp.SetSprite(MyroomDataManager.Instance.GetCurrentRoomData().total_ap, false);
                    
                    SetDefaultRoomButtonEvent();
                    // Cleared only after a full success, so a failed fetch or load leaves the flag
                    // set and the next Init fetches again.
                    MyroomDataManager.Instance.IsExecMyroom = false;
                    base.Init(finished);
                }, () =>
                {
                    systemError = SystemErrorType.DownloadAsset;
                    base.Init(finished);
                });
            }, () =>
            {
                systemError = SystemErrorType.DownloadAsset;
                base.Init(finished);
            });
        }

        /// <summary>
        /// Called only after loading succeeds, so after a failed load none of these buttons are
        /// subscribed.
        /// </summary>
        void SetDefaultRoomButtonEvent()
        {
            myRoomBonusButton.OnClickAsObservable()
                .Subscribe(_ => OpenMyroomBonus())
                .AddTo(gameObject);

            // footer
            footerSupportIdle.Init(onButtonSprite, offButtonSprite, onPositionSprite, offPositionSprite, () =>
            {
                // Footers that change menu are highlighted here and not reset in this class; only
                // the status and music footers turn their highlight off again.
                footerSupportIdle.ChangeImage(true);
                Menu.Instance.ChangeMenu(MenuType.MyRoomOshimenSelect);
            });
            
            footerProfile.Init(onButtonSprite, offButtonSprite, onPositionSprite, offPositionSprite, () =>
            {
                footerProfile.ChangeImage(true);
                
                Menu.Instance.ChangeMenu(MenuType.MyRoomOshimenLevel);
            });
            
            footerMyStatus.Init(onButtonSprite, offButtonSprite, onPositionSprite, offPositionSprite, () =>
            {
                OpenMyStatus();
            });
            
            footerMusicPlayer.Init(onButtonSprite, offButtonSprite, onPositionSprite, offPositionSprite, () =>
            {
                OpenMusicPlayer();
            });
        
            footerItem.Init(onButtonSprite, offButtonSprite, onPositionSprite, offPositionSprite, () =>
            {
                footerItem.ChangeImage(true);
                Menu.Instance.ChangeMenu(MenuType.MyRoomItem);
            });
        }

        /// <summary>
        /// The popup needs the window reference, so the window is opened first and then passed in
        /// through SetChangeEvent. The instance is destroyed one frame after the window's close
        /// callback runs.
        /// </summary>
        void OpenMyroomBonus()
        {
            MyRoomBonusPopup popup = Instantiate(myRoomBonusPrefab);
            var popupGameObject = popup.gameObject;
            popup.Init();
            PopupWindow window = null;
            window = PopupWindowManager.OpenCustom(popupGameObject, () =>
            {
                this.DelayFrame(1, () =>
                {
                    Destroy(popupGameObject);
                });
            }, null, posterPopupTitleSprite);
            popup.SetChangeEvent(window);
        }

        /// <summary>
        /// The footer is highlighted before the profile request is sent; both the popup's close
        /// callback and the error path turn it off again.
        /// </summary>
        void OpenMyStatus()
        {
            footerMyStatus.ChangeImage(true);
            ExecMyroomProfile(comp =>
            {
                MyStatusPopup popup = Instantiate(myStatusPrefab);
                var popupGameObject = popup.gameObject;
                // Data comes from the completed command object that ExecMyroomProfile passes back.
                popup.Init(comp.Data.OutParam);
                PopupWindowManager.OpenCustom(popupGameObject, () =>
                {
                    this.DelayFrame(1, () =>
                    {
                        var removeGameObject = popupGameObject;
                        Destroy(removeGameObject);
                    });
                    footerMyStatus.ChangeImage(false);
                }, null, myStatusPopupTitleSprite);
            }, error =>
            {
                LHDebug.LogError("Error : NwCmdMyroomProfile");
                footerMyStatus.ChangeImage(false);
                NwErrorProcess.Analyze(error);
            });
        }

        /// <summary>
        /// The popup is built only after the BGM list request succeeds, by which point ExecBgmApi's
        /// success handler has stored bgmData.
        /// </summary>
        void OpenMusicPlayer()
        {
            footerMusicPlayer.ChangeImage(true);

            ExecBgmApi(() =>
            {
                BgmPlayerPopup popup = Instantiate(bgmPlayerPrefab);
                var popupGameObject = popup.gameObject;
                popup.Init(bgmData);
                PopupWindowManager.OpenCustom(popupGameObject, () =>
                {
                    // prefabのクリーンアップ
                    popup.StopAll((isPlayBgm) =>
                    {
                        // StopAll reports through isPlayBgm whether the home BGM should resume;
                        // the popup is destroyed only once StopAll calls back.
                        Destroy(popupGameObject);
                        
                        // The home track restarts ten frames later, and its cue name is the enum
                        // name in lower case, so BgmType.Home becomes "home". The footer highlight
                        // below is cleared at once, without waiting for that delay.
                        this.DelayFrame(10, () =>
                        {
                            LHDebug.Log("is PlayBgm: " + isPlayBgm);

                            if (isPlayBgm)
                            {
                                CriSoundManager.Instance.PlayBgm(BgmType.Home.ToString().ToLower());
                            }
                        });
                        footerMusicPlayer.ChangeImage(false);
                    }); 
                }, null, bgmPopupTitleSprite);
            }, error =>
            {
                LHDebug.LogError("Error : NwCmdMyroomBgm");
                footerMusicPlayer.ChangeImage(false);
                NwErrorProcess.Analyze(error);
            });
        }

        /// <summary>
        /// Routes the result three ways: a null error runs completeEvent, any other error goes to
        /// onFailedEvent when one is given, and otherwise to NwErrorProcess.Analyze.
        /// </summary>
        void ExecMyroomApi(Action completeEvent, Action<NetworkError> onFailedEvent)
        {
            var nwCmdMyroom = new NwCmdMyroom();
            
            nwCmdMyroom.SucceededEvent = (data) =>
            {
                // Only this handler writes tempData; Init's completion callback reads it.
                tempData = data;
            };
            NetworkManager.ExecCmd(nwCmdMyroom, (error) =>
            {
                if (error == null)
                {
                    completeEvent();
                }
                else if (onFailedEvent != null)
                {
                    onFailedEvent(error);
                }
                else
                {
                    NwErrorProcess.Analyze(error);
                }
            });
        }
        
        /// <summary>
        /// Routes results the same way as ExecMyroomApi, but the success handler keeps only the
        /// bgm_list array.
        /// </summary>
        void ExecBgmApi(Action completeEvent, Action<NetworkError> onFailedEvent)
        {
            var nwCmdMyroom = new NwCmdMyroomBgmList();
            
            nwCmdMyroom.SucceededEvent = (data) =>
            {
                bgmData = data.bgm_list;
            };
            NetworkManager.ExecCmd(nwCmdMyroom, (error) =>
            {
                if (error == null)
                {
                    completeEvent();
                }
                else if (onFailedEvent != null)
                {
                    onFailedEvent(error);
                }
                else
                {
                    NwErrorProcess.Analyze(error);
                }
            });
        }

        /// <summary>
        /// Hands back the command itself, so callers read the response through cmd.Data.OutParam.
        /// onFailed is invoked without a null check, so callers must supply both callbacks.
        /// </summary>
        void ExecMyroomProfile(Action<NwCmdMyroomProfile> onCompleted,Action<NetworkError> onFailed)
        {
            var cmd = new NwCmdMyroomProfile();
            
            NetworkManager.ExecCmd(cmd,
                error =>
                {
                    if (error == null)
                    {
                        onCompleted(cmd);
                    }
                    else
                    {
                        onFailed(error);
                    }
                });
        }

        /// <summary>
        /// Sets viewer mode on LivePlayData before loading; on success it also sets
        /// LiveMain.IsViewerMode, fades to white over 0.3 seconds and loads the Live scene.
        /// </summary>
        void OnLiveViewer()
        {
            LivePlayData.SetViewerMode();
            LiveData.LoadLiveData(isSucceeded =>
            {
                // Live読み込みに成功したらシーン遷移
                if (isSucceeded)
                {
                    LiveMain.IsViewerMode = true;
                    
                    TransitionManager.Instance.FadeOut(0.3f, Color.white, () =>
                    {
                        SceneManager.LoadScene("Live");
                    });
                }
                else
                {
                    // Live読み込みに失敗したらエラー表示
                    PopupWindowManager.Error(SystemErrorType.DownloadAsset, () =>
                    {
                        // The error popup's callback runs this whole method again, setting viewer
                        // mode and loading from the start.
                        OnLiveViewer();
                    });
                }
            });
        }
        
        NwDataMyroom.OutParameter CreateRoomData()
        {
            NwDataMyroom.OutParameter result = new NwDataMyroom.OutParameter();
            result.room_info = new NwDataMyroom.OutParameter.RoomInfo[1];
            result.room_info[0] = new NwDataMyroom.OutParameter.RoomInfo();
            result.room_info[0].room_id = 1;
            result.room_info[0].total_ap = 2150;
            result.room_info[0].bonus_ap = 300;
            result.room_info[0].goods_list = new NwDataMyroom.OutParameter.RoomInfo.Goods[22];
            for (var i = 0; i < 12; i++)
            {
                result.room_info[0].goods_list[i] = new NwDataMyroom.OutParameter.RoomInfo.Goods();
                result.room_info[0].goods_list[i].goods_type = i > 3 ? 6 : 7;
                result.room_info[0].goods_list[i].goods_id = Random.Range(20, 70);
                result.room_info[0].goods_list[i].goods_name = "TEST" + i;
                result.room_info[0].goods_list[i].series_id = 1;
                result.room_info[0].goods_list[i].series_name = "TESTSeries" + i;
                result.room_info[0].goods_list[i].oshimen_ids = string.Empty;
                result.room_info[0].goods_list[i].ap = 200 + (i * 10);
                result.room_info[0].goods_list[i].rare = MyroomDataManager.GoodsRarity.Silver.GetHashCode();
                result.room_info[0].goods_list[i].possession_count = 3;
            }
            return result;
        }
    }
}
