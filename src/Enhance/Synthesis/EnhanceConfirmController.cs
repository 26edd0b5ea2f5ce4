/*
 * Drives the confirmation window for enhancing one card. Set stores the card's current and
 * expected stats, fills the texts and experience bar, then ResourceSetting places the material
 * icons and loads the card art. openEvent is called only once that loading succeeds. Pressing the
 * enhance button, after an extra confirmation when high-rarity materials are included, sends the
 * material lists to the server in EnhancePlay. On success PlayResult works out the final bar fill,
 * and IterateCountUp animates the bar across level-ups before showing a result popup and invoking
 * enhanceFinished. CardIcons, MaterialList and CloseEvent must be assigned before Set is called or
 * the buttons are used.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniLinq;
using RichTextUtility;
using VELBEVEX.Network;
using VELBEVEX;
using CRI.Adx2;

namespace Enhance.Synthesis
{
    public class EnhanceConfirmController : MonoBehaviour
    {
        [SerializeField]
        private RawImage cardImage;
        [SerializeField]
        private Image stampImage;
        [SerializeField]
        private Text currentLevelText;
        [SerializeField]
        private Text enhancedLevelText;
        [SerializeField]
        private Text nextExpText;
        [SerializeField]
        private Text getExpText;
        [SerializeField]
        private Text currentApText;
        [SerializeField]
        private Text newApText;
        [SerializeField]
        private Text needFpCostText;
        [SerializeField]
        private Text hasFpText;
        [SerializeField]
        private Button enhanceButton;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private EnhanceResultConfirmController enhanceResultPrefs;
        [SerializeField]
        private TextHelpController textHelperPrefs;
        [SerializeField]
        private Image expBar;
        [SerializeField]
        private GameObject materialRes;
        /// <summary>
        /// Amount added to the experience bar fill on each frame in IterateCountUp; at 0.05 a full
        /// bar takes 20 frames.
        /// </summary>
        [SerializeField]
        private float velocity = 0.05f;

        private const string levelUpSe = "se_loginbonus_01";
        /// <summary>
        /// Groups digits with the culture's separator and shows no decimals, e.g. 12345 becomes
        /// 12,345.
        /// </summary>
        private const string deliminateFormat = "{0:#,0}";

        // 素材カードのIcon
        public CardIconController[] CardIcons { private get; set; }
        // 素材カードの画像
        public List<Sprite> MaterialList { private get; set; }
        // 素材カードの画像prefabの処理
        [SerializeField]
        private EnhanceConfirmMaterialItem materialItemPref;
        // enhance between level and need exp as Dictionary
        private Dictionary<int, int> needExpTable;
        // enhancing card data
        private CardOverAllData enhanceCardData;
        /// <summary>
        /// Material cards and items that EnhancePlay serializes to JSON and sends to the server.
        /// </summary>
        private CardList materialCardList;
        private ItemList materialItemList;
        // If selected material is with high rarity, true
        private bool isRarityCheck;
        // callback for closing confirm window
        public Action CloseEvent { private get; set; }
        // callback for finishing enhance
        private Action<EnhanceConfirmController> enhanceFinished;
        /// <summary>
        /// getExp is reduced level by level in PlayResult, so it holds the gained experience only
        /// until the result is played.
        /// </summary>
        private int getExp, currentLevel, afterLevel, maxLevel, currentAp, afterAp, currentExp;
        private string levelFormat = string.Empty;

        private void Awake()
        {
            // The close button starts usable; PlayResult disables it once the result animation
            // begins.
            this.closeButton.interactable = true;
        }

        private void Start()
        {
            // 合成する
            this.enhanceButton
                .OnClickAsObservable()
                .Subscribe(_ =>
                    {
                        // When high-rarity materials are included, a second confirmation is asked
                        // for; only its OK callback goes on to EnhancePlay, while cancel just
                        // destroys the help popup.
                        if (this.isRarityCheck)
                        {
                            var help = Instantiate(this.textHelperPrefs);
                            var title = TextManager.Get(TextType.CardEnhance.SynthesisTitle);
                            var text = TextManager.Get(TextType.CardEnhance.SynthesisConfirmIncludeRare).AddLineFeed(1) + TextManager.Get(TextType.CardEnhance.Confirm);
                            help.Set(title, text, TextAnchor.MiddleCenter, TextAnchor.UpperCenter);
                            PopupWindowManager.OpenCustom(
                                help.gameObject,
                                () =>
                                {
                                    Destroy(help.gameObject);
                                    this.EnhancePlay();
                                },
                                () =>
                                {
                                    Destroy(help.gameObject);
                                },
                                null,
                                PopupWindow.ButtonSpriteType.Selection);
                        }
                        else
                        {
                            this.EnhancePlay();
                        }
                    }
                )
                .AddTo(this.gameObject);

            // 閉じる
            this.closeButton
                .OnClickAsObservable()
                .Subscribe(_ =>
                {
                    // CloseEvent is invoked directly, so it must be set before the close button
                    // can be clicked.
                    this.CloseEvent();
                })
                .AddTo(this.gameObject);
        }

        public void Set(CardList materialCards, ItemList materialItems, int currentExp, Dictionary<int, int> needExpTable, int enhancedLevel,
                        int getExp, int newAp, int needFpCost, bool isRarityCheck, Action<EnhanceConfirmController> openEvent, Action<EnhanceConfirmController> enhanceFinished)
        {
            this.levelFormat = TextManager.Get(TextType.CardDetail.CurAndMax);
            // Works on a new CardOverAllData built from the manager's EnhanceCard, so the level
            // and max level shown here are the values before enhancing.
            this.enhanceCardData = new CardOverAllData(SingletonClass<CardDataManager>.Instance.EnhanceCard);
            this.materialCardList = materialCards;
            this.materialItemList = materialItems;
            this.isRarityCheck = isRarityCheck;
            this.getExp = getExp;
            this.currentExp = currentExp;
            this.currentLevel = this.enhanceCardData.Values.Level;
            this.afterLevel = enhancedLevel;
            this.maxLevel = this.enhanceCardData.Values.MaxLevel;

            this.currentAp = this.enhanceCardData.Values.AppealPoint;
            this.afterAp = newAp;

            this.needExpTable = needExpTable;
            this.enhanceFinished = enhanceFinished;

            // The enhance button is usable only when the user's FanClubPoint covers needFpCost; an
            // equal amount is enough.
            var isFpHave = SingletonClass<GameData>.Instance.UserData.FanClubPoint >= needFpCost;
            this.enhanceButton.interactable = isFpHave;
            this.currentLevelText.text = string.Format(this.levelFormat, this.enhanceCardData.Values.Level.ToString(), this.enhanceCardData.Values.MaxLevel.ToString());
            this.enhancedLevelText.text = string.Format(TextManager.Get(TextType.CardEnhance.AfterLevel), enhancedLevel);
            // needExpTable must contain the key currentLevel + 1, otherwise the lookup throws; the
            // same entry feeds the bar fill below.
            this.nextExpText.text = string.Format(deliminateFormat, this.needExpTable[this.currentLevel + 1]);
            this.getExpText.text = string.Format(deliminateFormat, getExp);
            var apFormat = TextManager.Get(TextType.Card.ApFormat);
            this.currentApText.text = string.Format(apFormat, this.currentAp);
            this.newApText.text = string.Format(apFormat, this.afterAp);
            this.hasFpText.text = string.Format(deliminateFormat, SingletonClass<GameData>.Instance.UserData.FanClubPoint);
            this.needFpCostText.text = string.Format(deliminateFormat, needFpCost);
            // Treats the table entry as experience still needed: currentExp 300 with 700 needed
            // gives 300 / 1000 = 0.3.
            this.expBar.fillAmount = (float)currentExp / (currentExp + this.needExpTable[this.currentLevel + 1]);
            this.ResourceSetting(openEvent);
        }

        private void ResourceSetting(Action<EnhanceConfirmController> openEvent)
        {
            // イメージ画像設定
            foreach (var icon in this.CardIcons)
            {
                // With worldPositionStays false, the icons keep their local layout values when
                // they are moved under materialRes.
                icon.transform.SetParent(this.materialRes.transform, false);
            }
            // Creates one new item per sprite in MaterialList and parents it under the same
            // container as the icons.
            foreach (var material in this.MaterialList)
            {
                var item = Instantiate(this.materialItemPref);
                item.transform.SetParent(this.materialRes.transform, false);
                item.SetSprite(material);
            }
            // openEvent runs only after the card art loads successfully; a failed load shows a
            // download error whose close action closes all popups.
            SingletonClass<CardDataManager>.Instance.LoadNormalSprites(this.enhanceCardData,
                    (bool Succeeded) =>
                    {
                        if (Succeeded)
                        {
                            this.cardImage.texture = this.enhanceCardData.Resource.NormalTexs.BackTex;
                            this.stampImage.sprite = SingletonClass<CardDataManager>.Instance.GetBackStamp(this.enhanceCardData);
                            // Hides the stamp when the card has no back stamp sprite.
                            if (this.stampImage.sprite == null)
                            {
                                this.stampImage.gameObject.SetActive(false);
                            }
                            openEvent(this);
                        }
                        else
                        {
                            PopupWindowManager.Error(SystemErrorType.DownloadAsset,
                                () =>
                                {
                                    PopupWindowManager.CloseAll();
                                }, PopupWindow.SizeType.Small);
                        }
                    }
                );
        }

        // 合成実行
        private void EnhancePlay()
        {
            // Material cards and items are serialized with JsonUtility and sent together with
            // EnhanceId in one command.
            var card = JsonUtility.ToJson(this.materialCardList);
            var item = JsonUtility.ToJson(this.materialItemList);
            var cmd = new NwCmdCardEnhancePlay(SingletonClass<CardDataManager>.Instance.EnhanceId, card, item);
            cmd.SucceededEvent = (NwDataCardEnhancePlay.OutParameter data) =>
            {
                if (data != null)
                {
                    SingletonClass<GameData>.Instance.UserData.Set(data.user_data);
                    // An updated card whose pile_count is 0 is removed from the local card data;
                    // any other card has its values updated.
                    foreach (var updateCard in data.update_card_list)
                    {
                        if (updateCard.pile_count == 0)
                        {
                            var beforeCardData = SingletonClass<CardDataManager>.Instance.GetCardData(updateCard.card_id);
                            var result = SingletonClass<CardDataManager>.Instance.ReMove(beforeCardData);
                        }
                        else
                        {
                            SingletonClass<CardDataManager>.Instance.AddValueData(updateCard);
                        }
                    }
                }
            };
            NetworkManager.ExecCmd(cmd, (NetworkError err) =>
            {
                // Disabled as soon as any response arrives, so the request cannot be sent again
                // from this window.
                this.enhanceButton.interactable = false;
                if (err != null)
                {
                    // On error, once NwErrorProcess has handled it, all cards are refreshed and
                    // only then does the window close.
                    NwErrorProcess.Analyze(err, () =>
                    {
                        SingletonClass<CardDataManager>.Instance.RefreshAllCards(() =>
                        {
                            this.CloseEvent();
                        });
                    });
                }
                else
                {
                    this.PlayResult();
                }
            });
        }

        // 結果表示処理
        private void PlayResult()
        {
            // The close button stays disabled from here on; leaving goes through the result popup
            // and enhanceFinished.
            this.closeButton.interactable = false;
            this.currentLevelText.text = string.Format(this.levelFormat, this.enhanceCardData.Values.Level.ToString(), this.enhanceCardData.Values.MaxLevel.ToString());
            // Highest level key in the table. This local hides the maxLevel field, which still
            // holds the card's own max level for the result popup.
            int maxLevel = this.needExpTable.Max(keyValue => keyValue.Key);
            // Fill used when getExp does not reach the next level: currentExp 300, getExp 200 and
            // 700 needed give 500 / 1000 = 0.5.
            var last = (float)(this.currentExp + this.getExp) / (this.currentExp + this.needExpTable[this.currentLevel + 1]);
            // Spends getExp level by level. With currentExp 300, getExp 1000, 700 needed for the
            // next level and 800 for the one after, 300 remains after the first step, so last is
            // 300 / 800 = 0.375; the next step goes negative and stops.
            for (int i = this.currentLevel + 1; i <= maxLevel; ++i)
            {
                this.getExp -= this.needExpTable[i];
                if (this.getExp >= 0)
                {
                    // Reaching the table's top level leaves the bar empty.
                    if (i == maxLevel)
                    {
                        last = 0f;
                    }
                    else
                    {
                        last = (float)this.getExp / this.needExpTable[i + 1];
                    }
                }
                else
                {
                    break;
                }
            }
            // The number of level-up passes comes from the afterLevel given to Set, not from the
            // loop above.
            this.StartCoroutine(IterateCountUp(this.afterLevel - this.currentLevel, last));
        }

        // 現在のxpから目標のxpまでセクションを跨いで加算表示するアニメーション
        private IEnumerator IterateCountUp(int count, float lastValue)
        {
            this.currentLevelText.text = string.Format(this.levelFormat, this.enhanceCardData.Values.Level.ToString(), this.enhanceCardData.Values.MaxLevel.ToString());
            var cnt = 0;
            var currentAmount = this.expBar.fillAmount;
            while (true)
            {
                currentAmount += velocity;
                this.expBar.fillAmount = currentAmount;
                // Each time the bar fills while level-ups remain, a sound plays, the shown level
                // rises by one and the bar restarts from empty.
                if (count > cnt && currentAmount >= 1.0f)
                {
                    SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_loginbonus_01, false);
                    cnt++;
                    this.currentLevelText.text = string.Format(this.levelFormat, (this.currentLevel + cnt).ToString(), this.enhanceCardData.Values.MaxLevel.ToString());
                    currentAmount = 0f;
                }
                // Stops once every level-up has been shown and the bar reaches lastValue; a left
                // mouse press skips the animation.
                if ((cnt >= count && currentAmount >= lastValue) || Input.GetMouseButtonDown(0))
                {
                    break;
                }
                yield return null;
            }
            // Snaps to the final level and fill, so a skipped animation ends in the same state as
            // a full one.
            currentLevelText.text = string.Format(this.levelFormat, (this.currentLevel + count).ToString(), this.enhanceCardData.Values.MaxLevel.ToString());
            this.expBar.fillAmount = lastValue;
            yield return new WaitForSeconds(0.5f);
            var clone = Instantiate(this.enhanceResultPrefs);
            var resultTitle = TextManager.Get(TextType.CardEnhance.SynthesisResultTitle);
            clone.Set(resultTitle, this.currentLevel, this.afterLevel, this.maxLevel, this.currentAp, this.afterAp);
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_clear_01, false);
            // Closing the result popup destroys it and hands control back through enhanceFinished.
            PopupWindowManager.OpenCustom(clone.gameObject,
                () =>
                {
                    Destroy(clone.gameObject);
                    this.enhanceFinished(this);
                }, null, null, PopupWindow.ButtonSpriteType.Close);
        }
    }
}
