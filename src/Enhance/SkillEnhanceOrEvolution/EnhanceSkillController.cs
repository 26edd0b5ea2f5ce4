/*
 * Runs the screen that raises one card's skill level. It shows the card, the FanClubPoint and
 * materials the server says the next level needs, and on confirmation sends the enhance command,
 * plays an effect, shows the result popup and reloads. Init builds the card icon and calls
 * SetEnhanceInfo, whose info command fills needMaterial and the material icons; when that command
 * returns, the UI is shown, CheckNeedMaterial sets the flags the enhance button reads, and
 * base.Init runs. The isBusy flag blocks clicks from an accepted click until that flow ends. After
 * each enhancement the card is refreshed, and the screen either fetches the next level's costs or,
 * at max level, disables the button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine.SceneManagement;
using UniLinq;
using VELBEVEX.Network;

namespace Enhance.SkillEnhanceOrEvolution
{
    public class EnhanceSkillController : MenuObject
    {
        //カード強化関連
        [SerializeField]
        private GameObject enhanceUiCanvas;
        [SerializeField]
        private GameObject enhanceCardParent;
        [SerializeField]
        private GameObject materialsParent;
        [SerializeField]
        private Button enhanceButton;

        [SerializeField]
        private Text skillName;
        [SerializeField]
        private NumberSpriteController pointNum;
        [SerializeField]
        private NumberSpriteController needPoint;
        [SerializeField]
        private Sprite[] enoughSprites;
        [SerializeField]
        private Sprite enoughDeliminate;
        [SerializeField]
        private Sprite[] notEnoughSprites;
        [SerializeField]
        private Sprite notEnoughDeliminate;
        [SerializeField]
        private Color32[] skillLevelColors;
        [SerializeField]
        private Image[] levelStars;
        [SerializeField]
        private Sprite[] starSprites;

        //エフェクト関連
        [SerializeField]
        private EnhanceSkillAnimationController enhanceEffectPrefab;
        /// <summary>
        /// Effect instance created for each enhancement in IterateEnhanceCardUpdate, and destroyed
        /// once the result popup is closed and the card refresh finishes.
        /// </summary>
        private EnhanceSkillAnimationController enhanceEffect;

        /// <summary>
        /// Horizontal spacing between material icons in CreateEnhanceMaterial, which spreads the
        /// icons evenly on both sides of the parent's origin.
        /// </summary>
        [SerializeField]
        private float materialMargin = 180f;
        /// <summary>
        /// Seconds between ending the effect and opening the result popup.
        /// </summary>
        [SerializeField]
        private float waitEndTime = 1f;
        /// <summary>
        /// Seconds between stars turning red in the max-level animation of SetStarSprite.
        /// </summary>
        [SerializeField]
        private float starInterval = 0.2f;

        //素材関連
        [SerializeField]
        private EnhanceMaterialController enhanceMaterialPrefab;
        /// <summary>
        /// Material icons on screen. Filled by CreateEnhanceMaterial, then destroyed and cleared
        /// after each enhancement (before SetEnhanceInfo builds new ones) and in OnDestroy.
        /// </summary>
        private List<EnhanceMaterialController> materialControllerList = new List<EnhanceMaterialController>();

        //ルール関連
        [SerializeField]
        private Button ruleButton;
        [SerializeField]
        private GameObject enhanceRuleDataRes;
        [SerializeField]
        private BaseRuleController enhanceRulePrefab;
        [SerializeField]
        private Image blockImage;

        /// <summary>
        /// Open rule window, or null when none is open, so OpenEnhanceRule knows whether to
        /// instantiate one.
        /// </summary>
        private BaseRuleController enhanceRule;
        /// <summary>
        /// Rule asset cached after the first successful load, so later openings skip LoaderManager.
        /// </summary>
        private RuleData skillEnhanceRuleData;

        private CardIconController enhanceCard;
        /// <summary>
        /// Cost of the next level from the latest info command. It is rebuilt on every
        /// SetEnhanceInfo and read by CheckNeedMaterial and SetCardSkillInfoAtUI.
        /// </summary>
        private EnhanceNeedData needMaterial;

        /// <summary>
        /// True from an accepted enhance click until the flow ends. The click stream filters on it,
        /// so clicks made in the meantime are ignored.
        /// </summary>
        private bool isBusy;
        /// <summary>
        /// Set by CheckNeedMaterial. The click handler tests materials first, then FanClubPoint,
        /// and shows the matching popup instead of enhancing.
        /// </summary>
        private bool isEnoughMaterial;
        private bool isEnoughFcPoint;
        /// <summary>
        /// Set when the server reports a new level equal to the maximum. It switches the
        /// post-enhance path to SetUIForMaxSkillLevel and the level label to the max value. Init
        /// resets it.
        /// </summary>
        private bool isMaxSkillLevel;
        /// <summary>
        /// Holds different values over time: the card's current level, then that level plus one
        /// after SetCardSkillInfoAtUI, then the server's new level after an enhance succeeds, which
        /// the effect and the result popup use.
        /// </summary>
        private int skillLevel;

        /// <summary>
        /// Values are indexes into starSprites, so that array needs at least three sprites in this
        /// order.
        /// </summary>
        private enum StarColor
        {
            Grey = 0,
            Blue = 1,
            Red = 2,
        }

        protected override void Awake()
        {
            base.Awake();
            isBusy = false;
        }

        private void Start()
        {
            // Each accepted click sets isBusy and must end on a path that clears it: the close
            // callback of a shortage popup, the cancel callback of the confirmation, or the end of
            // the enhance flow.
            enhanceButton.OnClickAsObservable().Where(_ => !isBusy)
            .Subscribe(_ =>
            {
                isBusy = true;

                if (!isEnoughMaterial)
                {
                    PopupWindowManager.Open(VELBEVEX.TextManager.Get(VELBEVEX.TextType.CardEnhance.NotEnoughMaterial), () =>
                    {
                        isBusy = false;
                    }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);

                    return;
                }
                else if (!isEnoughFcPoint)
                {
                    PopupWindowManager.Open(VELBEVEX.TextManager.Get(VELBEVEX.TextType.CardEnhance.NotEnoughFcPoint), () =>
                    {
                        isBusy = false;
                    }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
                    return;
                }
                else
                {
                    // The confirm callback starts the enhancement and leaves isBusy set. The
                    // second callback (cancel) releases it.
                    PopupWindowManager.Open(VELBEVEX.TextManager.Get(VELBEVEX.TextType.SkillEnhance.Confirm), () =>
                    {
                        EnhanceSkillExe();
                    }, () =>
                    {
                        isBusy = false;
                    },null, PopupWindow.ButtonSpriteType.Selection,PopupWindow.SizeType.Small);
                }
            }).AddTo(gameObject);

            // The rule button only reacts when a prefab is assigned and the current enhance mode
            // is SkillEnhance.
            ruleButton.OnClickAsObservable().Where(_ => (enhanceRulePrefab != null) && EnhanceTableController.EnhanceType == EnhanceType.SkillEnhance)
             .Subscribe(_ =>
             {
                 OpenEnhanceRule();
             })
             .AddTo(gameObject);
        }

        /// <summary>
        /// Resets the max flag and the button for a fresh entry, builds the card icon, then fetches
        /// costs. The finished callback is passed on to base.Init once the info command returns.
        /// </summary>
        public override void Init(System.Action finished)
        {
            isMaxSkillLevel = false;
            enhanceButton.interactable = true;
            CreateEnhanceCard();
            SetEnhanceInfo(finished);
        }

        private void OnDestroy()
        {
            // Destroys the card icon and material icons this controller instantiated.
            enhanceUiCanvas.SetActive(false);

            if (enhanceCard != null)
            {
                Destroy(enhanceCard.gameObject);
            }

            for (int i = 0; i < materialControllerList.Count; i++)
            {
                Destroy(materialControllerList[i].gameObject);
            }
            materialControllerList.Clear();

        }

        /// <summary>
        /// 強化情報のセット
        /// </summary>
        private void SetEnhanceInfo(System.Action finished = null)
        {

            // A new EnhanceNeedData is made on each call, so costs from the previous level are not
            // carried over.
            needMaterial = new EnhanceNeedData();

            var cmd = new NwCmdCardEnhanceSkillInfo(enhanceCard.CardId);
            // Success handler: updates the user data with the new FanClubPoint, stores the next
            // level's cost, shows the needed points and builds one icon per required material. A
            // null payload skips all of this.
            cmd.SucceededEvent = (data) =>
            {
                if (data != null)
                {
                    //所持FCを更新
                    SingletonClass<GameData>.Instance.UserData.Set(data.user_data);

                    //強化情報の取得
                    var enhanceCardData = data.enhance_card_data;
                    needMaterial.Set(enhanceCardData.need_fan_club_point, enhanceCardData.material_list);
                    needPoint.SetSprite(needMaterial.needFp, false, false);
                    //素材情報の作成
                    CreateEnhanceMaterial(needMaterial.materials);
                }
            };

            // base.Init runs after the command returns, on success or error, and receives the
            // caller's callback.
            NwEnhanceInfoExe(cmd,()=> {
              
                base.Init(finished);
            });

        }

        /// <summary>
        /// 必要素材判定
        /// </summary>
        private void CheckNeedMaterial()
        {
            //必要なFCPを持っているか
            isEnoughFcPoint = SingletonClass<GameData>.Instance.UserData.FanClubPoint >= needMaterial.needFp;

            //必要な素材を持っているか
            isEnoughMaterial = needMaterial.materials.Where(x => x.HasEnough).Count() == needMaterial.materials.Length;
        }

        /// <summary>
        /// 強化カードの作成
        /// </summary>
        private void CreateEnhanceCard()
        {
            // The icon is built hidden and only shown after the info command succeeds in
            // NwEnhanceInfoExe.
            enhanceCard = Instantiate(SingletonClass<CardDataManager>.Instance.CreateBaseCardIcon());
            enhanceCard.gameObject.SetActive(false);
            enhanceCard.transform.SetParent(enhanceCardParent.transform, false);

            // Shows data built from CardDataManager.EnhanceCard, the card being enhanced.
            var cardData = new CardOverAllData(SingletonClass<CardDataManager>.Instance.EnhanceCard);
            enhanceCard.SetCardData(cardData, false, true);
        }

        /// <summary>
        /// 強化素材の作成
        /// </summary>
        /// <param name="needMaterials"></param>
        private void CreateEnhanceMaterial(EnhanceNeedData.EnhanceMaterial[] needMaterials)
        {
            int count = needMaterials.Length;
            //開始位置
            float x = -materialMargin * 0.5f * (count - 1);

            for (int i = 0; i < count; i++)
            {
                //生成
                var material = Instantiate(enhanceMaterialPrefab);
                // Each icon gets the material id, name, owned count and required count, drawn at
                // 110x110.
                material.Set(Icon.IconType.Material, needMaterials[i].materialId, needMaterials[i].materialName, needMaterials[i].possessionCount, needMaterials[i].needCount, new Vector2(110f, 110f));

                material.transform.SetParent(materialsParent.transform, false);

                float offsetX = 0;
                var pos = material.transform.localPosition;
                offsetX = i * materialMargin;
                // Only x is changed. The y and z of the prefab's local position are kept.
                material.transform.localPosition = new Vector3(x + offsetX, pos.y, pos.z);

                materialControllerList.Add(material);
            }

        }

        /// <summary>
        /// 強化UIの表示
        /// </summary>
        private void SetActiveUICanvas()
        {
            enhanceUiCanvas.SetActive(true);
        }

        /// <summary>
        /// スキル強化情報のセット
        /// </summary>
        /// <param name="card"></param>
        private void SetCardSkillInfoAtUI(CardOverAllData card)
        {
            skillLevel = card.SkillValues.SkillLevel;
            // SetStarSprite runs here, while skillLevel still holds the card's current level.
            SetStarSprite(card);
            string format = VELBEVEX.TextManager.Get(VELBEVEX.TextType.Card.LevelFormat);
            // skillLevel += 1 also writes the field, so after this line it holds the level the
            // next enhancement would reach. At max, the label shows MaxSkillLevel and the field is
            // left unchanged. For example, a card at level 2 is labelled level 3.
            int level =  isMaxSkillLevel ? card.SkillValues.MaxSkillLevel : (skillLevel += 1);
            skillName.text = card.DetailData.SkillName+ string.Format(format, level.ToString()); 

            //所持FCの表示
            if (SingletonClass<GameData>.Instance.UserData.FanClubPoint >= needMaterial.needFp)
            {
                pointNum.SetChangeSprite(enoughSprites.ToList(), enoughDeliminate);
            }
            else
            {
                pointNum.SetChangeSprite(notEnoughSprites.ToList(), notEnoughDeliminate);
            }
            pointNum.SetSprite(SingletonClass<GameData>.Instance.UserData.FanClubPoint, false, false);
        }

        /// <summary>
        /// スキルレベルの星画像のセット
        /// </summary>
        /// <param name="card"></param>
        private void SetStarSprite(CardOverAllData card)
        {
            // Below max, stars up to the current level are blue, the star for the next level is
            // red and the rest are grey. For example, level 2 with five stars gives blue, blue,
            // red, grey, grey.
            if (skillLevel !=  card.SkillValues.MaxSkillLevel)
            {
                for (int i = 0; i < levelStars.Length; i++)
                {
                    //青色
                    if (skillLevel >= i + 1)
                    {
                        levelStars[i].sprite = starSprites[(int)StarColor.Blue];
                    }
                    //赤色
                    else if (skillLevel == i)
                    {
                        levelStars[i].sprite = starSprites[(int)StarColor.Red];
                    }
                    //灰色
                    else
                    {
                        levelStars[i].sprite = starSprites[(int)StarColor.Grey];
                    }
                }
            }
            else
            {
                // At max, every star turns blue first. Then one star per starInterval turns red,
                // starting at index 0, MaxSkillLevel times in all. The subscription ends with this
                // GameObject.
                for (int i = 0; i < levelStars.Length; i++)
                {
                    levelStars[i].sprite = starSprites[(int)StarColor.Blue];
                }

                // Captured by the interval callback, so each tick moves on to the next star.
                int cnt = 0;
                Observable.Interval(System.TimeSpan.FromSeconds(starInterval)).Take(card.SkillValues.MaxSkillLevel)
                    .Subscribe(_ =>
                    {
                        levelStars[cnt].sprite = starSprites[(int)StarColor.Red];
                        cnt++;
                    }).AddTo(gameObject);
            }
        }

        /// <summary>
        /// 情報取得のコマンドの実行
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="finished"></param>
        private void NwEnhanceInfoExe(NwCmdCardEnhanceSkillInfo cmd, System.Action finished)
        {
            // On success it fills the skill UI, shows the canvas and the card, starts the outline
            // animation and sets the shortage flags. On error it stores the error in networkError.
            // finished runs in both cases.
            VELBEVEX.Network.NetworkManager.ExecCmd(cmd, err =>
            {
                if (err == null)
                {
                    //情報セット
                    var enhaceCard = SingletonClass<CardDataManager>.Instance.EnhanceCard;
                    SetCardSkillInfoAtUI(enhaceCard);

                    SetActiveUICanvas();

                    enhanceCard.gameObject.SetActive(true);

                    enhanceCard.PlayOutlineAnim(true);
                    // Reads needMaterial, so it relies on the command's success handler having
                    // filled it.
                    CheckNeedMaterial();
                }
                else
                {
                    networkError = err;
                }
                finished();
            });
        }

        /// <summary>
        /// 強化のコマンドの実行
        /// </summary>
        private void EnhanceSkillExe()
        {
            // Sends the card id together with the card's current skill level from EnhanceCard.
            var cmd = new NwCmdCardEnhanceSkillPlay(enhanceCard.CardId, SingletonClass<CardDataManager>.Instance.EnhanceCard.SkillValues.SkillLevel);
            // Success handler: updates user data, takes the new level from the server, flags the
            // max level, and writes the new skill values into EnhanceCard, where the rebuilt icon
            // and the next info fetch read them.
            cmd.SucceededEvent = (data) =>
            {
                //所持FCを更新
                SingletonClass<GameData>.Instance.UserData.Set(data.user_data);

                var info = data.enhance_card_data;

                skillLevel = info.skill_data.skill_level;
                if (skillLevel == info.skill_data.max_skill_level)
                {
                    isMaxSkillLevel = true;
                }

                var enhanceCardData = SingletonClass<CardDataManager>.Instance.EnhanceCard;
                enhanceCardData.SkillValues.Set(info.skill_data.skill_id, info.skill_data.skill_level, info.skill_data.max_skill_level);
            };

            NwEnhanceSkillPlayExe(cmd);
        }

        /// <summary>
        /// 強化のコマンドの実行
        /// </summary>
        /// <param name="cmd"></param>
        private void NwEnhanceSkillPlayExe(NwCmdCardEnhanceSkillPlay cmd)
        {
            VELBEVEX.Network.NetworkManager.ExecCmd(cmd, err =>
            {
                if (err == null)
                {
                    // Reloads the card's sprites, then rebuilds the icon from the updated
                    // EnhanceCard before the effect starts.
                    SingletonClass<CardDataManager>.Instance.LoadNormalSprites(enhanceCard.CardId);
                    var cardData = new CardOverAllData(SingletonClass<CardDataManager>.Instance.EnhanceCard);
                    enhanceCard.SetCardData(cardData, false, true);

                    StartCoroutine(IterateEnhanceCardUpdate());
                }
                else
                {
                    // Errors go through NwErrorProcess.Analyze, whose callback shows the message
                    // in a popup. On close, any type other than Others retries the same command.
                    // Others releases isBusy, refreshes this card and goes back to the previous
                    // menu.
                    NwErrorProcess.Analyze(err, () =>
                    {
                        PopupWindowManager.Open(err.ErrorMessage, () =>
                        {
                            if (err.Type != NetworkError.ErrorType.Others)
                            {
                                NwEnhanceSkillPlayExe(cmd);
                            }
                            else
                            {
                                isBusy = false;
                                List<string> cardids = new List<string>();
                                cardids.Add(enhanceCard.CardId);
                                SingletonClass<CardDataManager>.Instance.RefreshCards(cardids.ToArray(), () =>
                                {
                                    SingletonMonoBehaviour<Menu>.Instance.PrevMenu();
                                });
                            }
                        },null,null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
                    });
                }
            });
        }

        /// <summary>
        /// 強化時の手続き
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator IterateEnhanceCardUpdate()
        {
            // Waits until LoaderManager finishes loading before the card texture is read for the
            // effect.
            yield return new WaitWhile(() => LoaderManager.IsLoading);

            //メニューのUIを消す
            SingletonMonoBehaviour<Menu>.Instance.ChangeActiveCanvas(false);
            SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(false);
            // The current title sprite is saved here and restored after the result popup closes.
            Sprite titleSprite = SingletonMonoBehaviour<Menu>.Instance.GetTitleSprite();
            SingletonMonoBehaviour<Menu>.Instance.SetTitleSprite(null);
            ruleButton.gameObject.SetActive(false);

            enhanceUiCanvas.SetActive(false);
            enhanceEffect = Instantiate(enhanceEffectPrefab);

            // The effect receives the icon textures of the materials being consumed, in display
            // order.
            var materials = materialControllerList.Select(x => x.GetIconTexture()).ToArray();

            enhanceEffect.Set(SingletonClass<CardDataManager>.Instance.EnhanceCard.Resource.NormalTexs.BackTex, materials, skillLevel);
            enhanceEffect.IsPlayEnd = false;

            // Checked every frame: the first frame where the mouse button is held or the effect
            // has finished ends the effect. The stream stops early if the effect object is
            // destroyed first.
            this.UpdateAsObservable()
                        .Where(_ => Input.GetMouseButton(0) || enhanceEffect.IsPlayEnd)
                        .TakeUntilDestroy(enhanceEffect.gameObject)
                        .First()
                        .Subscribe(_ =>
                        {
                            // IsPlayEnd is forced to true, so a skip by tap and a natural end take
                            // the same path.
                            enhanceEffect.IsPlayEnd = true;
                            enhanceEffect.PlayEnd();
                            // After waitEndTime seconds the result popup opens and shows the level
                            // before and after as skillLevel - 1 and skillLevel.
                            Observable.Interval(System.TimeSpan.FromSeconds(waitEndTime))
                            .Take(1)
                            .Subscribe(wait =>
                             {
                                 SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.SkillEnhanceCard, null);
                                 EnhanceSkillPopUpController skillPopUp = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject.GetComponent<EnhanceSkillPopUpController>();

                                 CardOverAllData card = SingletonClass<CardDataManager>.Instance.GetCardData(enhanceCard.CardId);
                                 skillPopUp.Set((skillLevel - 1).ToString(), skillLevel.ToString(), card.DetailData.SkillName);

                                 // Once the popup closes and the card refresh completes, the
                                 // material icons and the effect are destroyed, isBusy is released
                                 // and the menu UI is restored. The screen then either fetches the
                                 // next level's costs or switches to the max-level UI.
                                 skillPopUp.OnClosed = () =>
                                 {
                                     List<string> cardids = new List<string>();
                                     cardids.Add(enhanceCard.CardId);
                                     SingletonClass<CardDataManager>.Instance.RefreshCards(cardids.ToArray(), () =>
                                     {
                                         for (int i = 0; i < materialControllerList.Count; i++)
                                         {
                                             Destroy(materialControllerList[i].gameObject);
                                         }
                                         materialControllerList.Clear();


                                         Destroy(enhanceEffect.gameObject);

                                         isBusy = false;

                                         SingletonMonoBehaviour<Menu>.Instance.ChangeActiveCanvas(true);
                                         SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(true);
                                         SingletonMonoBehaviour<Menu>.Instance.SetTitleSprite(titleSprite);
                                         ruleButton.gameObject.SetActive(true);

                                         if (!isMaxSkillLevel)
                                         {
                                             // Called with no callback, so base.Init receives null
                                             // on this path.
                                             SetEnhanceInfo();
                                         }
                                         else
                                         {
                                             SetUIForMaxSkillLevel();
                                         }
                                     });

                                 };
                             }).AddTo(gameObject);
                        })
                       .AddTo(gameObject);

            // Play starts only after the skip subscription is in place.
            if (enhanceEffect != null)
            {
                enhanceEffect.Play();
            }

        }

        /// <summary>
        /// スキルレベル最大時のUIのセット
        /// </summary>
        private void SetUIForMaxSkillLevel()
        {
            // Reads the refreshed card data. Because isMaxSkillLevel is set, the label shows
            // MaxSkillLevel, and the stars animate red when the card's level equals its max.
            var cardData = SingletonClass<CardDataManager>.Instance.GetCardData(enhanceCard.CardId);
            SetCardSkillInfoAtUI(cardData);

            // No further cost remains: the needed points show 0 and the enhance button is
            // disabled.
            needPoint.SetSprite(0, false, false);

            SetActiveUICanvas();
            enhanceButton.interactable = false;

        }

        /// <summary>
        /// スキル強化UIのヘルプの表示
        /// </summary>
        private void OpenEnhanceRule()
        {
            // Marks the rule for the current enhance type as read in the save data, and saves only
            // when the flag first changes.
            if (!UserDataLoader.SaveData.IsReadEnhanceRules[(int)EnhanceTableController.EnhanceType])
            {
                UserDataLoader.SaveData.IsReadEnhanceRules[(int)EnhanceTableController.EnhanceType] = true;
                UserDataLoader.Save();
            }

            System.Action showRule = () =>
            {
                // Reuses an open rule window rather than creating a second one.
                enhanceRule = enhanceRule == null ? Instantiate(enhanceRulePrefab) : enhanceRule;

                enhanceRuleDataRes.gameObject.SetActive(true);
                enhanceRule.transform.SetParent(enhanceRuleDataRes.transform, false);

                enhanceRule.Create(skillEnhanceRuleData, blockImage);

                // Polls every frame until the window reports IsClosed, then destroys it and clears
                // the reference so the next opening instantiates a new one.
                this.UpdateAsObservable()
                    .Where(unit => enhanceRule.IsClosed)
                    .Take(1)
                    .Subscribe(unit =>
                    {
                        Destroy(enhanceRule.gameObject);
                        enhanceRule = null;
                    })
                    .AddTo(gameObject);
            };

            // The asset is loaded once, by a name built from MenuRuleFormat and SkillEnhance. If
            // the load yields null nothing is shown, and the next click tries again.
            if (skillEnhanceRuleData != null)
            {
                showRule();
            }
            else
            {
                var formatName = GameMaster.GetData<AssetName>().MenuRuleFormat;
                var ruleAssetName = string.Format(formatName, MenuRule.MenuRule.SkillEnhance.ToString());
                LoaderManager.LoadData<RuleData>(ruleAssetName, (assetName, ruleData) =>
                {
                    if (ruleData != null)
                    {
                        skillEnhanceRuleData = ruleData;
                        //ルール表示
                        showRule();
                    }
                });
            }
        }
    }
}
