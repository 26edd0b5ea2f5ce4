/*
 * Drives the card enhancement screen. Once a table hands it a card through SetEnhance, it builds
 * the card icon and asks the server for the required fan club points and materials. It then lays
 * out one material widget per requirement and fills in the skill level, stars and point readout.
 * The enhance button checks the cached sufficiency flags and, after confirmation, sends the
 * enhance request; on success a coroutine plays the effect and shows the result popup, then either
 * reloads the requirements for the next level or switches to the max-level layout. isBusy is
 * shared by the button, the popups and the completion callbacks, and blocks repeated presses until
 * a flow finishes.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using VELBEVEX;
using VELBEVEX.Network;

#region 強化用の追加クラス

public class EnhanceController : MonoBehaviour
{
    /// <summary>強化画面UIキャンバス</summary>
    [SerializeField]
    private GameObject enhanceUiCanvas;
    /// <summary>強化カード親オブジェクト</summary>
    [SerializeField]
    private GameObject enhanceCardParent;
    /// <summary>強化素材親オブジェクト</summary>
    [SerializeField]
    private GameObject materialsParent;
    /// <summary>強化ボタン</summary>
    [SerializeField]
    private Button enhanceButton;

    /// <summary>強化後のスキル名</summary>
    [SerializeField]
    private Text skillName;
    /// <summary>ファンクラブポイントの数表示</summary>
    [SerializeField]
    private NumberSpriteController pointNum;
    /// <summary>必要なファンクラブポイント数</summary>
    [SerializeField]
    private NumberSpriteController needPoint;
    /// <summary>ファンクラブポイントが十分ある数字のスプライト</summary>
    [SerializeField]
    private Sprite[] enoughSprites;
    /// <summary>ファンクラブポイントが十分ある区切りのスプライト</summary>
    [SerializeField]
    private Sprite enoughDeliminate;
    /// <summary>ファンクラブポイントが足りない数字のスプライト</summary>
    [SerializeField]
    private Sprite[] notEnoughSprites;
    /// <summary>ファンクラブポイントが足りない区切りのスプライト</summary>
    [SerializeField]
    private Sprite notEnoughDeliminate;

    /// <summary>スキルレベル表示の色(灰、青、赤の順)</summary>
    [SerializeField]
    private Color32[] skillLevelColors;
    /// <summary>スキル星1~5</summary>
    [SerializeField]
    private Image[] levelStars;
    /// <summary>星スプライト (灰,青,赤)</summary>
    [SerializeField]
    private Sprite[] starSprites;

    /// <summary>強化を行うか、行わないか選択する時のYESスプライト</summary>
    [SerializeField]
    private Sprite yesSprite;
    /// <summary>強化を行うか、行わないか選択する時のNOスプライト</summary>
    [SerializeField]
    private Sprite noSprite;

    /// <summary>強化時のエフェクト</summary>
    [SerializeField]
    private EnhanceEffectController enhanceEffectPrefab;
    /// <summary>
    /// Effect instance created for each enhancement in IterateEnhanceCardUpdate and destroyed after
    /// the result popup closes.
    /// </summary>
    private EnhanceEffectController enhanceEffect;

    /// <summary>強化素材</summary>
    [SerializeField]
    private EnhanceMaterialController enhanceMaterialPrefab;

    /// <summary>
    /// Icon for the card being enhanced; its CardId keys every network command and card lookup
    /// here, so it must exist before SetEnhanceInfo or EnhanceExe run.
    /// </summary>
    private CardIconController enhanceCard;
    /// <summary>
    /// Material widgets made by CreateEnhanceMaterial; they are destroyed and the list cleared both
    /// in Reset and before the requirements are reloaded, so widgets from an earlier level don't
    /// pile up.
    /// </summary>
    private List<EnhanceMaterialController> materialControllerList = new List<EnhanceMaterialController>();

    /// <summary>
    /// Horizontal spacing in local units between neighbouring material widgets.
    /// </summary>
    [SerializeField]
    private float materialMargin = 180.0f;

    /// <summary>
    /// Requirements from the latest enhance-info response; replaced on every SetEnhanceInfo call
    /// and read by CheckNeedMaterial and the point colouring.
    /// </summary>
    private EnhanceNeedData needMaterial;

    /// <summary>
    /// Seconds between ending the effect and opening the result popup.
    /// </summary>
    [SerializeField]
    private float waitEndTime = 1.0f;
    /// <summary>
    /// Seconds between each star turning red in the max-level star animation.
    /// </summary>
    [SerializeField]
    private float starInterval = 0.2f;

    /// <summary>
    /// Table that opened this screen; used to rebuild the card list after an enhance error of type
    /// Others.
    /// </summary>
    private EnhanceTableController tableController { get; set; }

    /// <summary>ボタン押下できるかどうか</summary>
    private bool isBusy;

    /// <summary>
    /// True when every required material is held in at least the needed amount; set by
    /// CheckNeedMaterial.
    /// </summary>
    private bool isEnoughMaterial;

    /// <summary>
    /// True when the user's fan club points reach the required amount; set by CheckNeedMaterial.
    /// </summary>
    private bool isEnoughFcPoint;

    /// <summary>
    /// Set when the enhance response reports the new level equal to the maximum and cleared only by
    /// SetEnhance; it switches both the displayed level and the UI shown after the effect.
    /// </summary>
    private bool isMaxSkillLevel;

    /// <summary>
    /// Starts as the card's level, but SetCardSkillInfoAtUI increments it to the next level for
    /// display, and EnhanceExe then overwrites it with the server's new level, which the effect and
    /// the result popup use.
    /// </summary>
    private int skillLevel;



    private void Awake()
    {
        isBusy = false;
    }

    private void Start()
    {
        // Presses while isBusy is true are dropped; every branch below must clear isBusy later
        // through a popup callback or the enhance flow, or the button stays unresponsive.
        enhanceButton.OnClickAsObservable()
            .Where(_ => !isBusy)
            .Subscribe(_ =>
            {
                isBusy = true;

                // Materials are checked before points, so when both are short only the material
                // message is shown.
                if (!isEnoughMaterial)
                {
                    PopupWindowManager.Open(TextManager.Get(TextType.CardEnhance.NotEnoughMaterial), () => { isBusy = false; }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
                }
                else if (!isEnoughFcPoint)
                {
                    PopupWindowManager.Open(TextManager.Get(TextType.CardEnhance.NotEnoughFcPoint), () => { isBusy = false; }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
                }
                else
                {
                    // The first callback runs EnhanceExe and leaves isBusy set until the effect
                    // flow or an error path clears it; the second cancels and re-enables the
                    // button.
                    PopupWindow window = PopupWindowManager.Open(TextManager.Get(TextType.CardEnhance.Confirm), () => EnhanceExe(), () => { isBusy = false; }, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
                    // Index 0 gets the yes sprite as the decision button and index 1 the no sprite
                    // as cancel.
                    window.SetButtonSprite(0, yesSprite, PopupWindow.ButtonType.Decision);
                    window.SetButtonSprite(1, noSprite, PopupWindow.ButtonType.Cancel);
                }

            })
            .AddTo(gameObject);
    }

    /// <summary>
    /// 最初
    /// カード強化画面
    /// </summary>
    public void SetEnhance(EnhanceTableController tableController, System.Action finished)
    {
        // Clears the max-level flag left by a previous card, so the new card shows its next level
        // rather than its maximum.
        isMaxSkillLevel = false;
        this.tableController = tableController;
        // Re-enabled because SetUIForMaxSkillLevel disables the button for a maxed card.
        enhanceButton.interactable = true;

        // The icon must exist before SetEnhanceInfo, which reads its CardId.
        CreateEnhanceCard();
        SetEnhanceInfo(finished);
    }
    /// <summary>
    /// 強化終了時
    /// 強化画面
    /// </summary>
    public void Reset()
    {
        // Tears the screen down to an empty state so a later SetEnhance starts from scratch.
        enhanceUiCanvas.SetActive(false);

        if (enhanceCard != null)
        {
            Destroy(enhanceCard.gameObject);
        }

        for (int i = 0; i < materialControllerList.Count; ++i)
        {
            Destroy(materialControllerList[i].gameObject);
        }

        materialControllerList.Clear();

        SingletonClass<CardDataManager>.Instance.EnhanceId = string.Empty;
    }
    /// <summary>
    /// 強化画面生成
    /// </summary>
    private void SetEnhanceInfo(System.Action finished = null)
    {
        // Card data is read before the request, so the skill text reflects the locally stored
        // level, which EnhanceExe updates after each enhancement.
        CardOverAllData card = SingletonClass<CardDataManager>.Instance.GetCardData(enhanceCard.CardId);

        // A fresh instance for each load, filled only by the success handler below.
        needMaterial = new EnhanceNeedData();

        var nw = new NwCmdCardEnhanceInfo(enhanceCard.CardId);
        nw.SucceededEvent = (NwDataCardEnhanceInfo.OutParameter data) =>
        {
            SingletonClass<GameData>.Instance.UserData.Set(data.user_data);

            var enhanceCardData = data.enhance_card_data;

            // need_fan_club_point is stored as gold, the value every point comparison in this
            // class uses.
            needMaterial.Set(enhanceCardData.need_fan_club_point, enhanceCardData.material_list);

            needPoint.SetSprite(needMaterial.gold);

            CreateEnhanceMaterial(needMaterial.materials);
        };

        // The completion reads needMaterial for the point colour and the sufficiency flags, so it
        // depends on the success handler above having filled it first; the card icon stays hidden
        // until this point.
        NwEnhanceInfoExe(nw, () =>
        {
            SetCardSkillInfoAtUI(card);
            SetActiveUICanvas();
            enhanceCard.gameObject.SetActive(true);
            enhanceCard.PlayOutlineAnim();
            CheckNeedMaterial();

            // On the first load the table passes a callback that hides its canvas; reloads after
            // an enhancement pass none.
            if (finished != null) { finished(); }
        });
    }
    /// <summary>強化に必要な素材が足りているか</summary>
    private void CheckNeedMaterial()
    {
        // Equal amounts count as enough; for example, 500 points against a requirement of 500
        // passes.
        isEnoughFcPoint = SingletonClass<GameData>.Instance.UserData.FanClubPoint >= needMaterial.gold;
        // A card that needs no materials gives 0 == 0, so the flag is true.
        isEnoughMaterial = needMaterial.materials.Where(x => x.HasEnough).Count() == needMaterial.materials.Length;
    }
    /// <summary>カードを左上に写し出し</summary>
    private void CreateEnhanceCard()
    {
        // Created inactive and shown only once the requirements are loaded, so a half-filled
        // screen isn't seen.
        enhanceCard = Instantiate(SingletonClass<CardDataManager>.Instance.CreateBaseCardIcon());
        enhanceCard.gameObject.SetActive(false);
        enhanceCard.transform.SetParent(enhanceCardParent.transform, false);

        CardOverAllData card = new CardOverAllData(SingletonClass<CardDataManager>.Instance.EnhanceCard);
        enhanceCard.SetCardData(card);
    }
    /// <summary>必要素材を枚数分生成</summary>
    private void CreateEnhanceMaterial(EnhanceNeedData.EnhanceMaterial[] needMaterials)
    {
        int materialCount = needMaterials.Length;

        // Centres the row on the parent's origin: with 3 materials and a margin of 180 they sit at
        // -180, 0 and 180; a single material sits at 0.
        var firstContentPosX = -materialMargin * 0.5f * (materialCount - 1);

        for (int i = 0; i < materialCount; ++i)
        {
            EnhanceMaterialController materialClone = Instantiate(enhanceMaterialPrefab);
            EnhanceNeedData.EnhanceMaterial needData = needMaterials[i];
            // Name and counts are applied inside the sprite-load callback, so each widget is
            // filled when its icon sprite is delivered.
            Icon.IconBoard.LoadSprite(Icon.IconType.Material, needData.materialId, (sprite) =>
            {
                materialClone.Set(sprite, needData.materialName, needData.possessionCount, needData.needCount);
            });
            // Passing false keeps the prefab's local transform values, so the y and z read next
            // come from the prefab.
            materialClone.transform.SetParent(materialsParent.transform, false);

            float margin = 0f;
            Vector3 pos = materialClone.transform.localPosition;

            margin = i * materialMargin;

            materialClone.transform.localPosition = new Vector3(
                firstContentPosX + margin,
                pos.y,
                pos.z
                );

            // Tracked so Reset and the post-enhance cleanup can destroy it.
            materialControllerList.Add(materialClone);
        }
    }
    /// <summary>強化画面を表示</summary>
    private void SetActiveUICanvas()
    {
        enhanceUiCanvas.SetActive(true);
    }
    /// <summary>カード解説を設定</summary>
    private void SetCardSkillInfoAtUI(CardOverAllData card)
    {
        // レベルを取得
        skillLevel = card.SkillValues.SkillLevel;

        // 星数に反映
        SetStarSprite(card);

        var skillTextFormat = TextManager.Get(TextType.CardEnhance.SkillLevel);

        int level;

        // At max level the maximum is shown; otherwise the pre-increment makes skillLevel the
        // level the next enhancement would reach and shows it, e.g. level 2 displays 3.
        if (isMaxSkillLevel)
        {
            level = card.SkillValues.MaxSkillLevel;
        }
        else
        {
            // 表示名を更新
            level = ++skillLevel;
        }

        // The localized format receives the level as its argument and is appended to the skill
        // name.
        skillName.text = card.Resource.BaseData.SkillName + string.Format(skillTextFormat, level.ToString());

        // 所持ファンクラブポイントの表示色を必要数との比較で設定
        if (SingletonClass<GameData>.Instance.UserData.FanClubPoint >= needMaterial.gold)
        {
            // Uses the same test as CheckNeedMaterial: points at or above the requirement get the
            // enough sprites.
            pointNum.SetChangeSprite(enoughSprites.ToList(), enoughDeliminate);
        }
        else
        {
            pointNum.SetChangeSprite(notEnoughSprites.ToList(), notEnoughDeliminate);
        }

        pointNum.SetSprite(SingletonClass<GameData>.Instance.UserData.FanClubPoint);
    }
    /// <summary>カードにスキルレベルを反映</summary>
    private void SetStarSprite(CardOverAllData card)
    {
        // Below max, stars under the current level are blue, the star for the next level red, and
        // the rest grey; level 2 with five stars gives blue, blue, red, grey, grey.
        if (skillLevel != card.SkillValues.MaxSkillLevel)
        {
            // レベルMAX到達状態でなければ星表示を更新
            for (int i = 0; i < levelStars.Length; ++i)
            {
                if (skillLevel >= i + 1)
                {
                    // レベル到達後は色を付ける
                    levelStars[i].sprite = starSprites[(int)StarColor.Blue];
                }
                else if (skillLevel == i)
                {
                    // 到達できるレベルの部分は赤で光らせて、次のレベルへ増やせることを知らしめる
                    levelStars[i].sprite = starSprites[(int)StarColor.Red];
                }
                else
                {
                    // レベルが足りない部分はグレーのまま
                    levelStars[i].sprite = starSprites[(int)StarColor.Grey];
                }
            }
        }
        else
        {
            // レベルMAX到達状態なら星をstarInterval置きに表示する
            for (int i = 0; i < levelStars.Length; ++i)
            {
                levelStars[i].sprite = starSprites[(int)StarColor.Blue];
            }

            int cnt = 0;
            // At max level every star starts blue, then one turns red from the left every
            // starInterval, MaxSkillLevel times in total; cnt indexes levelStars, so MaxSkillLevel
            // must not exceed the star count.
            Observable.Interval(TimeSpan.FromSeconds(starInterval)).Take(card.SkillValues.MaxSkillLevel).Subscribe(_ =>
            {
                levelStars[cnt].sprite = starSprites[(int)StarColor.Red];
                ++cnt;
            })
            .AddTo(gameObject);
        }
    }
    /// <summary>星の色</summary>
    private enum StarColor
    {
        /// <summary>
        /// Values index starSprites, which must hold the grey, blue and red sprites in that order.
        /// </summary>
        Grey = 0,
        Blue = 1,
        Red = 2
    }

    #region ネットワーク処理

    private void NwEnhanceInfoExe(NwCmdCardEnhanceInfo cmd,System.Action finished)
    {
        // Errors go to NwErrorProcess.Analyze with a callback that resends the same command, so
        // finished runs only after a request succeeds.
        NetworkManager.ExecCmd(cmd, delegate(NetworkError err)
        {
            if (err == null)
            {
                finished();
            }
            else
            {
                NwErrorProcess.Analyze(err, () => NwEnhanceInfoExe(cmd, finished));
            }
        });
    }
    private void EnhanceExe()
    {
        var enhanceTarget = SingletonClass<CardDataManager>.Instance.EnhanceCard;

        // Sends the card id together with the card's current local skill level.
        NwCmdCardEnhancePlay nw = new NwCmdCardEnhancePlay(enhanceCard.CardId, enhanceTarget.SkillValues.SkillLevel);
        nw.SucceededEvent = (NwDataCardEnhancePlay.OutParameter data) =>
        {
            SingletonClass<GameData>.Instance.UserData.Set(data.user_data);

            var enhanceCardData = data.enhance_card_data;

            // From here on skillLevel is the server's new level, which the effect and the result
            // popup use.
            skillLevel = enhanceCardData.skill_data.skill_level;

            if (skillLevel == enhanceCardData.skill_data.max_skill_level)
            {
                isMaxSkillLevel = true;
            }

            // Mirrors the new skill values into the cached enhance card, which NwEnhancePlayExe
            // rebuilds the icon from.
            var enhance = SingletonClass<CardDataManager>.Instance.EnhanceCard;
            enhance.SkillValues.Set(
                enhanceCardData.skill_data.skill_id,
                enhanceCardData.skill_data.skill_level,
                enhanceCardData.skill_data.max_skill_level);
        };

        NwEnhancePlayExe(nw);
    }

    private void NwEnhancePlayExe(NwCmdCardEnhancePlay cmd)
    {
        NetworkManager.ExecCmd(cmd, delegate (NetworkError err)
        {

            if (err == null)
            {
                SingletonClass<CardDataManager>.Instance.LoadNormalSprites(enhanceCard.CardId);

                // The icon is rebuilt from the updated enhance card before the effect starts.
                var card = new CardOverAllData(SingletonClass<CardDataManager>.Instance.EnhanceCard);
                enhanceCard.SetCardData(card);

                StartCoroutine(IterateEnhanceCardUpdate());
            }
            else
            {
                NwErrorProcess.Analyze(err, delegate ()
                {
                    PopupWindowManager.Open(err.ErrorMessage, () =>
                    {
                        // When the error popup closes, any error type other than Others resends
                        // the same request; Others gives up, re-enables the button and refreshes
                        // the card, then ReCreateTable rebuilds the list and resets this screen.
                        if (err.Type != NetworkError.ErrorType.Others)
                        {
                            NwEnhancePlayExe(cmd);
                        }
                        else
                        {
                            isBusy = false;


                                List<string> createdCards = new List<string>();
                                createdCards.Add(enhanceCard.CardId);

                                SingletonClass<CardDataManager>.Instance.RefreshCards(createdCards.ToArray(), () =>
                                {
                                    tableController.ReCreateTable();
                                });

                        }
                    }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
                });
            }
        });

    }
    /// <summary>必要素材を持っているか判定するデータクラス</summary>
    class EnhanceNeedData
    {
        /// <summary>必要ファンクラブポイント</summary>
        public int gold;
        /// <summary>素材リスト</summary>
        public EnhanceMaterial[] materials;

        /// <summary>
        /// Copies the network entries into local EnhanceMaterial objects in the same order, which
        /// CreateEnhanceMaterial uses for placement.
        /// </summary>
        public void Set(int gold,NwDataCardEnhanceInfo.OutParameter.EnhanceCardData.Material[] materials)
        {
            this.gold = gold;

            int materialCount = materials.Length;

            this.materials = new EnhanceMaterial[materialCount];

            for (int i = 0; i < materialCount; ++i)
            {
                this.materials[i] = new EnhanceMaterial(
                    materials[i].material_id,
                    materials[i].material_name,
                    materials[i].possession_count,
                    materials[i].need_count);
            }
        }

        /// <summary>素材データクラス</summary>
        public class EnhanceMaterial
        {
            public int materialId;
            public string materialName;
            public int possessionCount;
            public int needCount;

            public EnhanceMaterial(int materialId, string materialName, int possessionCount, int needCount)
            {
                this.materialId = materialId;
                this.materialName = materialName;
                this.possessionCount = possessionCount;
                this.needCount = needCount;
            }

            /// <summary>必要素材を満たしているか</summary>
            public bool HasEnough
            {
                get
                {
                    // Holding exactly the needed count is enough, e.g. 3 held against 3 needed.
                    return needCount <= possessionCount;
                }
            }
        }
    }

    #endregion
    #region エフェクト
    /// <summary>カード強化のエフェクト再生</summary>
    private IEnumerator IterateEnhanceCardUpdate()
    {
        // LoaderManager.IsLoadingがfalseになるまで待つ.
        yield return new WaitWhile(() => LoaderManager.IsLoading);

        // メニューを消去
        SingletonMonoBehaviour<Menu>.Instance.ChangeActiveCanvas(false);
        SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(false);
        // メニューを消したので、タイトル文字を無くす.
        Sprite titleSprite = SingletonMonoBehaviour<Menu>.Instance.GetTitleSprite();
        // The current title sprite is saved above so it can be restored after the result popup
        // closes.
        SingletonMonoBehaviour<Menu>.Instance.SetTitleSprite(null);

        enhanceUiCanvas.SetActive(false);

        enhanceEffect = Instantiate(enhanceEffectPrefab);

        // Sprites are taken from the widgets in list order, so the effect shows the same icons in
        // the same order as the screen.
        var materials = materialControllerList.Select(x => x.GetIconSprite()).ToArray();
        // skillLevel here is the new level from the enhance response, which picks the level
        // particle.
        enhanceEffect.Set(
            SingletonClass<CardDataManager>.Instance.EnhanceCard.Resource.NormalTexs.BackTex,
            materials,
            skillLevel);

        // Reset so a value left over from an earlier run doesn't end this effect at once.
        enhanceEffect.IsPlayEnd = false;

        // Ends the effect on the first frame the mouse button is held or the animation has
        // finished, whichever comes first; the subscription stops if the effect object is
        // destroyed first.
        this.UpdateAsObservable().Where(_ => Input.GetMouseButton(0) || enhanceEffect.IsPlayEnd).TakeUntilDestroy(enhanceEffect.gameObject).First().Subscribe(_ =>
        {
            enhanceEffect.IsPlayEnd = true;
            enhanceEffect.PlayEnd();

            // After waitEndTime the result popup shows the previous level (skillLevel - 1) and the
            // new one, e.g. 3 and 4 for a new level of 4.
            Observable.Interval(TimeSpan.FromSeconds(waitEndTime)).Take(1).Subscribe(wait => 
            {
                SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.EnhanceCard);
                EnhancePopUpController controller = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject.GetComponent<EnhancePopUpController>();
                var card = SingletonClass<CardDataManager>.Instance.GetCardData(enhanceCard.CardId);

                controller.Set((skillLevel - 1).ToString(), skillLevel.ToString(), card.Resource.BaseData.SkillName);

                controller.OnClosed = () =>
                {
                    List<string> createdCards = new List<string>();
                    createdCards.Add(enhanceCard.CardId);

                    // After the card refresh, materials and the effect are destroyed, the button
                    // is unlocked and the menu restored; then requirements load for the next
                    // level, or at max level the max layout is shown.
                    SingletonClass<CardDataManager>.Instance.RefreshCards(createdCards.ToArray(), () => {
                            for (int i = 0; i < materialControllerList.Count; ++i)
                            {
                                Destroy(materialControllerList[i].gameObject);
                            }

                            materialControllerList.Clear();

                            Destroy(enhanceEffect.gameObject);

                            isBusy = false;

                            // メニューを表示しなおす.
                            SingletonMonoBehaviour<Menu>.Instance.ChangeActiveCanvas(true);
                            SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(true);
                            SingletonMonoBehaviour<Menu>.Instance.SetTitleSprite(titleSprite);

                            if(!isMaxSkillLevel)
                            {
                                SetEnhanceInfo();
                            }
                            else
                            {
                                SetUIForMaxSkillLevel();
                            }
                    });
                };

            })
            .AddTo(gameObject);

            
        })
        .AddTo(gameObject);

        // The effect is started only after the end watcher above is subscribed.
        if (enhanceEffect != null)
        {
            enhanceEffect.Play();
        }
    }
    /// <summary>
    /// スキルレベルMAX専用強化UIのセットアップ
    /// </summary>
    private void SetUIForMaxSkillLevel()
    {
        CardOverAllData card = SingletonClass<CardDataManager>.Instance.GetCardData(enhanceCard.CardId);
        SetCardSkillInfoAtUI(card);
        // The requirement readout shows 0 and the button is disabled, since a maxed card can't be
        // enhanced further.
        needPoint.SetSprite(0);
        SetActiveUICanvas();
        enhanceButton.interactable = false;
    }
    #endregion
}
#endregion
