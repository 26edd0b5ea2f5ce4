/*
 * Runs the item-exchange top menu. Init requests exchange info, and its success handler stores the
 * data and starts the card and asset loads. The completion callback then waits frame by frame
 * until the loader is idle and checks that every required asset arrived. On success, FinishInit
 * applies the loaded sprites and the state for the open type before calling base.Init. A failed
 * load or a network error is recorded first and base.Init is still called, so finished is reached
 * on every path. Start wires the help, rule and navigation buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;
using Option;
using VELBEVEX;
using VELBEVEX.Network;
using Live;
using ItemExchange;

namespace ItemExchange
{
    /// <summary>
    /// アイテム交換所
    /// </summary>
    public class ItemExchangeTop : MenuObject
    {
        [SerializeField] private Button helpButton;
        [SerializeField] private Button ruleButton;
        [SerializeField] private Button moveLiveButton;
        [SerializeField] private Button moveItemExchangeShopButton;
        [SerializeField] private Button moveGachaButton;
        [SerializeField] private Image endCampaignImage;
        [SerializeField] private Image endCampaignBlockImage;
        [SerializeField] private BaseRuleController rulePrefab;
        [SerializeField] private GameObject centerRes;
        [SerializeField] private Image blockImage;

        [SerializeField] private ItemExchangeMainCardManager itemExchangeMainCardManager;
        [SerializeField] private NumberSpriteController havePoint;
        [SerializeField] private Image havePointBG;
        [SerializeField] private RawImage titleRawImage;
        [SerializeField] private Button pointBGButton;

        private BaseRuleController rule;

        private NwDataExchangeInfo.OutParameter itemExchangeData;
        private RuleData ruleData;
        private ItemExchangeHelpList helpList;
        private Texture titleTextureA;
        private Texture titleTextureB;
        private Sprite pointTexSprite;
        private Sprite gachaSprite;

        /// <summary>
        /// Values of open_type from the server: 1 open, 2 exchange-only, 3 closed; SetupOpenType
        /// changes nothing for any other value.
        /// </summary>
        private enum OpenType
        {
            Open = 1,
            Exchange = 2,
            Close = 3
        }

        private void Start()
        {
            helpButton.OnClickAsObservable().Subscribe(_ =>
            {
                SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUp(MenuPopUp.Help);
                var popUp = SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUpObject.GetComponent<HelpOptionPopUpController> ();
                popUp.Create(ChangeToHelpList(helpList));     
                popUp.OnClosed = new Action(() =>
                {
                    Destroy(popUp.gameObject);
                });       
            }).AddTo(gameObject);

            // The rule button is ignored when no rule prefab is assigned.
            ruleButton.OnClickAsObservable().Where(_ => rulePrefab != null).Subscribe(_ =>
            {
                OpenRule();
            }).AddTo(gameObject);

            moveLiveButton.OnClickAsObservable().Subscribe(_ => { SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.LiveSelect);}).AddTo(gameObject);
            moveItemExchangeShopButton.OnClickAsObservable().Subscribe (_ => { MoveShop (); }).AddTo (gameObject);
            pointBGButton.OnClickAsObservable ().Subscribe (_ => { MoveShop (); }).AddTo (gameObject);
            moveGachaButton.OnClickAsObservable().Subscribe(_ => { SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.Gacha);}).AddTo(gameObject);
        }

        private void MoveShop()
        {
            // The asset id and exchange end time are stored through ItemExchangeShop.SetCommonData
            // before the menu switches; both the shop button and the point background lead here.
            ItemExchangeShop.SetCommonData (itemExchangeData.asset_id,itemExchangeData.exchange_end_time);
            SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.ItemExchangeShop);
        }

        public override void Init(Action finished)
        {
            var cmd = new NwCmdExchangeInfo();
            cmd.SucceededEvent = new Action<NwDataExchangeInfo.OutParameter>((NwDataExchangeInfo.OutParameter data) =>
                {
                    itemExchangeData = data;
                    InitSetting(itemExchangeData);
                });
            NetworkManager.ExecCmd<NwCmdExchangeInfo>(cmd, (error) => {
                if(error == null){
                    // TakeWhile completes on the first frame where LoaderManager is no longer
                    // loading, and that completion runs the handler below; the per-frame handler
                    // is empty. Both the card manager's loads and this menu's own assets must
                    // report success.
                    Observable.TakeWhile(this.UpdateAsObservable(), _ => (LoaderManager.IsLoading)).Subscribe(_ => { 
                    }, () => {
                        if (itemExchangeMainCardManager.IsSuccessLoad && IsSuccessLoad)
                        {
                            FinishInit (finished);
                        }
                        else{
                            // The failure is recorded in systemError before base.Init is called
                            // with finished.
                            systemError = SystemErrorType.DownloadAsset;
                            base.Init (finished);
                        }
                    }
                    );
                }
                else{
                    networkError = error;
                    base.Init(finished);
                }
            });
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        private void InitSetting(NwDataExchangeInfo.OutParameter data)
        {
            // Only starts loads; the results arrive through loader callbacks and are checked after
            // the wait in Init.
            itemExchangeMainCardManager.DataLoad (itemExchangeData.show_card_list);

            LoadItemExchangeData (data.asset_id);
            havePoint.SetSprite(data.exchange_point_count, false, false);

        }

        /// <summary>
        /// 開催状態ごとの表示を決定
        /// </summary>
        /// <param name="finished"></param>
        private void FinishInit(Action finished)
        {
            havePointBG.sprite = pointTexSprite; 

            // The gacha button is optional: without a gacha sprite it is hidden, and the missing
            // sprite does not make IsSuccessLoad fail.
            if (gachaSprite != null) {
                moveGachaButton.image.sprite = gachaSprite;
            } else {
                moveGachaButton.gameObject.SetActive (false);
            }
            SetupOpenType (itemExchangeData.open_type);
            base.Init(finished);
        }

        /// <summary>
        /// イベントがいつ開催されているのか
        /// </summary>
        /// <param name="_openType"></param>
        private void SetupOpenType(int _openType)
        {
            // Open uses the first title texture with all buttons active. Exchange-only uses the
            // second texture and disables the live button. Closed also disables the shop and point
            // buttons and shows the campaign-end images.
            var type = (OpenType)_openType;
            switch (type)
            {
                case OpenType.Open:
                    titleRawImage.texture = titleTextureA;
                    break;
                case OpenType.Exchange:
                    titleRawImage.texture = titleTextureB;
                    moveLiveButton.interactable = false;
                    break;
                case OpenType.Close:
                    titleRawImage.texture = titleTextureB;
                    pointBGButton.interactable = false;
                    moveLiveButton.interactable = false;
                    moveItemExchangeShopButton.interactable = false;
                    endCampaignImage.gameObject.SetActive(true);
                    endCampaignBlockImage.gameObject.SetActive(true);
                    break;
            }
        }

        private HelpItemList ChangeToHelpList(ItemExchangeHelpList exHelp)
        {
            // A new HelpItemList is created on each help button press and filled by copying each
            // entry's id, headings and description.
            var helpList = ScriptableObject.CreateInstance<HelpItemList>();

            for (int i = 0; i < exHelp.param.Count; i++)
            {
                var param = new HelpItemList.Param();
                param.Id = exHelp.param[i].Id;
                param.Head1 = exHelp.param[i].Head1;
                param.Head2 = exHelp.param[i].Head2;
                param.Description = exHelp.param[i].Description;
                helpList.param.Add(param);
            }

            return helpList;
        }

        /// <summary>
        /// ルール表示
        /// </summary>
        private void OpenRule()
        {
            if (ruleData == null || ruleData == null) return;

            // An existing rule instance is reused. After Create, a per-frame check waits for
            // IsClosed; Take(1) then destroys the instance once and clears the field, so the next
            // open instantiates again.
            rule = rule ?? Instantiate(rulePrefab);
            rule.transform.SetParent(centerRes.transform, false);
            rule.Create(ruleData,blockImage);
            this.UpdateAsObservable()
                .Where((unit) => rule.IsClosed)
                .Take(1)
                .Subscribe((unit) =>
                    {
                        Destroy(rule.gameObject);
                        rule = null;
                    })
                .AddTo(gameObject);
        }

        /// <summary>
        /// アイテム交換所のデータを取得
        /// </summary>
        /// <param name="assetId"></param>
        private void LoadItemExchangeData(int assetId)
        {
            // Both loads share one asset name built from the asset id, each with its own path. A
            // null asset leaves its fields null, which makes IsSuccessLoad false.
            string name = string.Format(GameMaster.GetData<AssetName>().ItemExchangeFormat, assetId);
            LoaderManager.LoadData<Sprite>(name, GameMaster.GetData<AssetName>().ItemExchangePointTextSpritePath, (n, asset) =>
                {
                    if (asset != null)
                    {
                        pointTexSprite = asset;
                    }
                });

            LoaderManager.LoadData<ItemExchangeTopDatas>(name, GameMaster.GetData<AssetName>().ItemExchangeTopDatasPath, (n, asset) =>
                {
                    if (asset != null)
                    {
                        // Fields are taken from a runtime copy made by Instantiate, not from the
                        // loaded asset itself.
                        var topData = Instantiate(asset);
                        ruleData = topData.RuleData;
                        helpList = topData.ItemExchangeHelpList;
                        titleTextureA = topData.TitleTexture1;
                        titleTextureB = topData.TitleTexture2;
                        gachaSprite = topData.GachaSprite;
                    }
                });
        }

        /// <summary>
        /// True only when the rule data, help list, both title textures and point sprite have all
        /// loaded.
        /// </summary>
        private bool IsSuccessLoad{
            get{
                return ruleData != null && helpList != null && titleTextureA != null && titleTextureB != null && pointTexSprite != null;
            }
        }
    }
}
