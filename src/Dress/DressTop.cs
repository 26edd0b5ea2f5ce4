/*
 * Drives the dress battle top menu. Init fetches dress info from the server into nwdata, then
 * starts loading the style list, background texture, rule data and help list, and waits until
 * LoaderManager stops loading before filling in the UI. Start wires the buttons to the rule view,
 * help, battle history, the exchange menu and deck editing, and these handlers read nwdata and the
 * loaded assets. The style list and DressInfoData are static, so they stay across menu visits
 * until ReleaseStaticDataList clears them. After SetUI has run, setting IsReflesh to true makes
 * this menu fetch the server data again and redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;
using System.Globalization;
using VELBEVEX;
using VELBEVEX.Network;

namespace Dress
{
    public class DressTop : MenuObject
    {
        /// <summary>
        /// Compared with nwdata.open_type. Open is 1, so Close is 2.
        /// </summary>
        public enum OpenType
        {
            Open    = 1,
            Close,
        }

        #region Const Or Enum

        /// <summary>
        /// Shown as the theme title while the event is closed.
        /// </summary>
        private const string Hyphen = "-";

        #endregion
        #region Serialize Field
        [SerializeField]
        private Text termText = null;

        [SerializeField]
        private GameObject countObj = null;

        [SerializeField]
        private GameObject noCountObj = null;

        [SerializeField]
        private NumberSpriteController havePointsSprCtrl = null;

        [SerializeField]
        private NumberSpriteController remainCountSprCtrl = null;

        [SerializeField]
        private NumberSpriteController maxCountSprCtrl = null;

        [SerializeField]
        private GameObject recoveryTimeObj = null;

        [SerializeField]
        private GameObject noRecoveryTimeObj = null;

        [SerializeField]
        private Button ruleButton = null;

        [SerializeField]
        private Button helpButton = null;

        [SerializeField]
        private Button historyButton = null;

        [SerializeField]
        private Button exchangeButton = null;

        [SerializeField]
        private Button startButton = null;

        [SerializeField]
        private Text themeTitleText = null;

        [SerializeField]
        private Text themeDescription = null;

        [SerializeField]
        private Image style1Image = null;

        [SerializeField]
        private Image style2Image = null;

        [SerializeField]
        private GameObject centerRes = null;

        [SerializeField]
        private Image blockImage = null;

        [SerializeField]
        private BaseRuleController rulePrefab = null;

        [SerializeField]
        private Material grayMat = null;

        [SerializeField]
        private DressBattleHistory battleHistoryPrefab = null;
        #endregion
        #region Member Field
        /// <summary>全コーデリストデータ</summary>
        private static StyleDataList styleDataList = null;
        /// <summary>
        /// Built from the server theme data in SetUI. It is created once and then reused through
        /// Set on later refreshes.
        /// </summary>
        private static DressInfoData dressInfoData = null;
        /// <summary>
        /// Set from outside through IsReflesh. The observer added in SetUI clears it and runs
        /// Reflesh.
        /// </summary>
        private static bool isReflesh = false;
        /// <summary>
        /// The last dress info response. It stays null until ExecDressInfo succeeds, and
        /// isCanStart, SetUI and ExecDressBattleHistory all read it.
        /// </summary>
        private NwDataDressInfo.OutParameter nwdata = null;
        /// <summary>
        /// The rule view that is open now, or null when none is shown.
        /// </summary>
        private BaseRuleController baseRule = null;
        private Texture2D bgTex = null;
        private RuleData rule = null;
        private DressHelpList helpList = null;
        #endregion
        #region Property
        public static StyleDataList StyleDataList { get { return styleDataList; } }
        public static DressInfoData DressInfoData { get { return dressInfoData; } }
        public static bool IsReflesh { set { isReflesh = value; } }
        /// <summary>
        /// A battle can start only while remind_battle_count is positive. A value of 0 leads to the
        /// no-battle-count popup.
        /// </summary>
        private bool isCanStart { get { return nwdata.remind_battle_count > 0; } }
        /// <summary>
        /// All four assets must be present. styleDataList is static, so it may still hold the list
        /// from an earlier visit.
        /// </summary>
        private bool isSucceedLoad { get { return styleDataList != null && bgTex != null && rule != null && helpList != null; } }
        #endregion

        /// <summary>
        /// Button handlers. Help, history and start rely on Init having filled helpList and nwdata.
        /// </summary>
        private void Start()
        {
            // Clicks are ignored when no rule prefab is assigned.
            ruleButton
                .OnClickAsObservable()
                .Where(_ => rulePrefab != null)
                .Subscribe(_ => OpenRule());

            helpButton
            .OnClickAsObservable()
            .Subscribe(_ =>
            {
                // PopUp opens the help popup, and its object is then filled with the converted
                // help list. The object is destroyed when it closes.
                SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUp(Option.MenuPopUp.Help);
                var popUp = SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUpObject.GetComponent<HelpOptionPopUpController>();
                popUp.Create(ChangeToHelpList(helpList));
                popUp.OnClosed = () =>
                {
                    Destroy(popUp.gameObject);
                };
            });

            historyButton
                .OnClickAsObservable()
                .Subscribe(_ =>
                {
                    // The history is fetched first, and the window is created only on success. The
                    // close callback destroys the instance, and SetWindow gives the window to the
                    // history view.
                    ExecDressBattleHistory(data => { 
                        var history = Instantiate<DressBattleHistory>(battleHistoryPrefab);
                        history.Create(data);
                        var window = PopupWindowManager.OpenCustom(history.gameObject, () => { Destroy(history.gameObject); }, null, null, PopupWindow.ButtonSpriteType.Close);
                        history.SetWindow(window);
                    });
                });

            exchangeButton
                .OnClickAsObservable()
                .Subscribe(_ => SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.DressExchange));

            startButton
                .OnClickAsObservable()
                .Subscribe(_ => 
                {
                    if (isCanStart)
                    {
                        SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.DressDeckEdit);
                    }
                    else
                    {
                        var message = string.Format(TextManager.Get(TextType.Dress.NoBattleCountMessage));
                        PopupWindowManager.Open(message, () => { });
                    }
                });
        }

        /// <summary>
        /// On a network error, the error is stored in networkError and base.Init runs at once, so
        /// no assets are loaded. On success, the asset loads start and base.Init is deferred to
        /// LoadFinished.
        /// </summary>
        public override void Init(Action finished)
        {
            ExecDressInfo(() =>
            {
                LoadDressData();
                LoadFinished(finished);
            }, error =>
            {
                networkError = error;
                base.Init(finished);
            });
        }

        /// <summary>
        /// Fetches the data and redraws only, without reloading assets. On error,
        /// NwErrorProcess.Analyze gets a callback that calls Reflesh again.
        /// </summary>
        private void Reflesh()
        {
            ExecDressInfo(() =>
            {
                SetUI();
            }, error =>
            {
                NwErrorProcess.Analyze(error, () => Reflesh());
            });
        }

        /// <summary>
        /// The success handlers passed in read nwdata, which SucceededEvent fills. The completion
        /// callback picks a handler by whether error is null.
        /// </summary>
        private void ExecDressInfo(Action successedEvent, Action<NetworkError> errorEvent)
        {
            var cmd = new NwCmdDressInfo();
            cmd.SucceededEvent = (NwDataDressInfo.OutParameter data) =>
            {
                nwdata = data;
            };

            NetworkManager.ExecCmd<NwCmdDressInfo>(cmd, error => 
            {
                if (error == null)
                {
                    successedEvent();
                }
                else
                {
                    errorEvent(error);
                }
            });
        }

        /// <summary>
        /// Starts four loads and does not wait for them. Each callback keeps only a non-null asset,
        /// so a failed load leaves its field null, and isSucceedLoad catches that. The style list
        /// is loaded only while the static field is null, and Instantiate stores a copy of the
        /// asset.
        /// </summary>
        private void LoadDressData()
        {
            string FullPath = string.Format(GameMaster.GetData<AssetName>().DressDataPath);
            string DressBgPath = GameMaster.GetData<AssetName>().DressBgPath;
            string DressRulePath = GameMaster.GetData<AssetName>().DressRulePath;
            string DressHelpPath = GameMaster.GetData<AssetName>().DressHelpPath;
            if (styleDataList == null)
            {
                var StyleListPath = GameMaster.GetData<AssetName>().StylePath;
                LoaderManager.LoadData<StyleDataList>(StyleListPath, (string assetName, StyleDataList asset) =>
                {
                    if (asset != null)
                    {
                        styleDataList = Instantiate(asset);
                    }
                });
            }

            LoaderManager.LoadData<Texture2D>(FullPath, DressBgPath, (string name, Texture2D asset) =>
            {
                if (asset != null)
                {
                    bgTex = asset;
                }
            });

            LoaderManager.LoadData<RuleData>(FullPath, DressRulePath, (name, asset) =>
            {
                if (asset != null)
                {
                    rule = asset;
                }
            });

            LoaderManager.LoadData<DressHelpList>(FullPath, DressHelpPath, (name, asset) =>
            {
                if (asset != null)
                {
                    helpList = asset;
                }
            });
        }

        /// <summary>
        /// Checks every frame and acts on the first frame where no load is running. With finished,
        /// a failure is only recorded in systemError and base.Init is still called. Without
        /// finished, a failure shows an error popup instead.
        /// </summary>
        private void LoadFinished(Action finished = null)
        {
            this.UpdateAsObservable()
                .Where(_ => !LoaderManager.IsLoading)
                .Take(1)
                .Subscribe(_ =>
                {
                    if (isSucceedLoad)
                    {
                        SetUI();
                    }
                    else
                    {
                        if (finished != null)
                        {
                            systemError = SystemErrorType.DownloadAsset;
                        }
                        else
                        {
                            PopupWindowManager.Error(SystemErrorType.DownloadAsset, () => { }, PopupWindow.SizeType.Small);
                        }
                    }
                    if (finished != null)
                    {
                        base.Init(finished);
                    }
            })
            .AddTo(gameObject);
        }

        private void SetUI()
        {
            // The rules open by themselves until the user has seen them once, because OpenRule
            // sets this flag.
            if (!UserDataLoader.SaveData.IsReadDressRule)
            {
                OpenRule();
            }

            SingletonMonoBehaviour<MenuBackGroundController>.Instance.SetTexture(bgTex, false, true, MenuBackGroundController.PivotPoint.Middle);

            // Closed event: history and start are disabled and grayed out, and the placeholder
            // objects replace the counts and the recovery time.
            if (nwdata.open_type == (int)OpenType.Close)
            {
                termText.text = string.Format(TextManager.Get(TextType.Dress.CloseTermFormat));
                historyButton.enabled = false;
                startButton.enabled = false;
                historyButton.image.material = grayMat;
                startButton.image.material = grayMat;
                countObj.SetActive(false);
                noCountObj.SetActive(true);
                recoveryTimeObj.SetActive(false);
                noRecoveryTimeObj.SetActive(true);
                SetTheme(true);
            }
            else
            {
                // The dates are formatted with a fixed ja-JP culture, the end time on a 24-hour clock.
                var culture = new CultureInfo("ja-JP");
                // The ja-JP formatting gives text such as "yyyy/MM/dd〜yyyy/MM/dd HH:mm", which the
                // OpenTermFormat text receives as its first argument.
                var start = DateTime.Parse(nwdata.start_date);
                var end = DateTime.Parse(nwdata.end_date);
                var date = start.ToString("yyyy/MM/dd", culture) + "〜" + end.ToString("yyyy/MM/dd HH:mm", culture);
                termText.text = string.Format(TextManager.Get(TextType.Dress.OpenTermFormat), date);

                remainCountSprCtrl.SetSprite(nwdata.remind_battle_count);
                maxCountSprCtrl.SetSprite(nwdata.max_battle_count);
                countObj.SetActive(true);
                noCountObj.SetActive(false);
                recoveryTimeObj.SetActive(true);
                noRecoveryTimeObj.SetActive(false);
                SetTheme(false);
            }
            // Points are shown whether the event is open or closed.
            havePointsSprCtrl.SetSprite(nwdata.dress_point);
            // When the server sends no theme data, dressInfoData keeps its previous contents.
            if (nwdata.dress_theme_data != null)
            {
                if (dressInfoData == null)
                {
                    dressInfoData = new DressInfoData(nwdata.dress_battle_id
                                                    , nwdata.dress_theme_data.theme
                                                    , nwdata.dress_theme_data.clothing_style1_id
                                                    , nwdata.dress_theme_data.clothing_style2_id
                                                    , nwdata.remind_battle_count
                                                    , nwdata.dress_theme_data.theme_hint);
                }
                else
                {
                    dressInfoData.Set(nwdata.dress_battle_id
                                    , nwdata.dress_theme_data.theme
                                    , nwdata.dress_theme_data.clothing_style1_id
                                    , nwdata.dress_theme_data.clothing_style2_id
                                    , nwdata.remind_battle_count
                                    , nwdata.dress_theme_data.theme_hint);
                }
            }

            // Watches the static flag every frame. Clearing it before Reflesh means one set gives
            // one refresh.
            this.ObserveEveryValueChanged(_ => isReflesh)
                .Where(_ => isReflesh)
                .Subscribe(_ => 
                {
                    isReflesh = false;
                    Reflesh();
                })
                .AddTo(gameObject);
        }

        /// <summary>
        /// Does nothing without rule data. The first opening records in the save data that the
        /// rules were read. An existing view is reused, and it is destroyed and cleared once it
        /// reports IsClosed.
        /// </summary>
        private void OpenRule()
        {
            if (rule == null)
            {
                return;
            }
            if (!UserDataLoader.SaveData.IsReadDressRule)
            {
                UserDataLoader.SaveData.IsReadDressRule = true;
                UserDataLoader.Save();
            }
            baseRule = baseRule ?? Instantiate<BaseRuleController>(rulePrefab);
            baseRule.transform.SetParent(centerRes.transform, false);
            baseRule.Create(rule, blockImage);
            this.UpdateAsObservable()
                    .Where(unit =>baseRule.IsClosed)
                    .Take(1)
                    .Subscribe(unit => 
                    {
                        Destroy(baseRule.gameObject);
                        baseRule= null;
                    })
                    .AddTo(gameObject);
        }

        /// <summary>
        /// Copies Id, Head1, Head2 and Description of each entry into a new HelpItemList, keeping
        /// their order. An empty list gives an empty result.
        /// </summary>
        private HelpItemList ChangeToHelpList(DressHelpList dressHelp)
        {
            var itemList = ScriptableObject.CreateInstance<HelpItemList>();
            for(int i = 0; i < dressHelp.param.Count; i++)
            {
                var param = new HelpItemList.Param();
                param.Id          = dressHelp.param[i].Id;
                param.Head1       = dressHelp.param[i].Head1;
                param.Head2       = dressHelp.param[i].Head2;
                param.Description = dressHelp.param[i].Description;
                itemList.param.Add(param);
            }
            return itemList;
        }

        /// <summary>
        /// Asks for the history of the battle id in nwdata. On error the caller's handler is not
        /// called, and only NwErrorProcess.Analyze runs.
        /// </summary>
        private void ExecDressBattleHistory(Action<NwDataDressBattleHistory.OutParameter> successedEvent)
        {
            var cmd = new NwCmdDressBattleHistory(nwdata.dress_battle_id);
            NetworkManager.ExecCmd<NwCmdDressBattleHistory>(cmd, error =>
            {
                if (error == null)
                {
                    successedEvent(cmd.Data.OutParam);
                }
                else
                {
                    NwErrorProcess.Analyze(error);
                }
            });
        }

        /// <summary>
        /// The closed state shows a hyphen, hides both style images and uses the closed description
        /// text. The open state uses the theme data from nwdata.
        /// </summary>
        private void SetTheme(bool isClose)
        {
            if (isClose)
            {
                themeTitleText.text = Hyphen;
                SetStyleSprite(0, 0);
                themeDescription.text = string.Format(TextManager.Get(TextType.Dress.CloseDescriptionMessage));
            }
            else
            {
                themeTitleText.text = nwdata.dress_theme_data.theme;
                SetStyleSprite(nwdata.dress_theme_data.clothing_style1_id, nwdata.dress_theme_data.clothing_style2_id);
                themeDescription.text = nwdata.dress_theme_data.theme_hint;
            }
        }

        /// <summary>
        /// An id of 0 hides its image. Any other id is 1-based, so style id 3 uses StyleDatas[2].
        /// </summary>
        private void SetStyleSprite(int style1Id, int style2Id)
        {
            if (style1Id != 0)
            {
                style1Image.sprite = styleDataList.StyleDatas[style1Id - 1].StyleSprite;
                style1Image.enabled = true;
            }
            else
            {
                style1Image.enabled = false;
            }
            if (style2Id != 0)
            {
                style2Image.sprite = styleDataList.StyleDatas[style2Id - 1].StyleSprite;
                style2Image.enabled = true;
            }
            else
            {
                style2Image.enabled = false;
            }
        }

        /// <summary>
        /// After this, the next LoadDressData loads the style list again and the next SetUI builds
        /// a new DressInfoData. The deck manager's dress data is released as well.
        /// </summary>
        public static void ReleaseStaticDataList()
        {
            if (styleDataList != null)
            {
                styleDataList.Release();
            }
            styleDataList = null;
            dressInfoData = null;
            SingletonClass<DeckDataManager>.Instance.ReleaseDressData();
        }

        private NwDataDressInfo.OutParameter CreateDummy()
        {
            var d = new NwDataDressInfo.OutParameter();
            d.open_type = (int)OpenType.Close;
            d.dress_point = 12345678;
            d.max_battle_count = 3;
            d.remind_battle_count = 5;
            d.start_date = "2017-07-25 04:00:00";
            d.end_date = "2017-08-12 03:59:00";
            d.dress_theme_data = new NwDataDressInfo.OutParameter.DressThemeData();
            d.dress_theme_data.theme = "ダミーテーマ";
            d.dress_theme_data.theme_hint = "いつでも\nどこでも\nわんだほー";
            d.dress_theme_data.clothing_style1_id = UnityEngine.Random.Range(1, 11);
            var rand = UnityEngine.Random.Range(1, 11);
            d.dress_theme_data.clothing_style2_id = rand != d.dress_theme_data.clothing_style1_id ? rand : UnityEngine.Random.Range(1, 11);
            return d;
        }

        private NwDataDressBattleHistory.OutParameter CreateHistoryDummy()
        {
            var d = new NwDataDressBattleHistory.OutParameter();
            d.history_list = new NwDataDressBattleHistory.OutParameter.History[5];
            for (int i = 0; i < d.history_list.Length; i++)
            {
                d.history_list[i] = new NwDataDressBattleHistory.OutParameter.History();
                d.history_list[i].battle_result_rank = UnityEngine.Random.Range(1, 6);
                d.history_list[i].my_score = UnityEngine.Random.Range(0, 10000);
                d.history_list[i].opponent_data = new NwDataDressBattleHistory.OutParameter.History.OpponentData();
                d.history_list[i].opponent_data.name = "さいよわ";
                d.history_list[i].opponent_data.chara_id = 3;
                d.history_list[i].opponent_data.icon_card_id = UnityEngine.Random.Range(0, 2) == 1 ? "DFD01-178" : string.Empty;
                d.history_list[i].opponent_data.score = UnityEngine.Random.Range(0, 10000);
            }
            return d;
        }
    }
}
