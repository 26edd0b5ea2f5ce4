/*
 * Runs the card enhancement selection table for the current enhancement kind, which is kept in the
 * static EnhanceType property and used as an integer index into sprite arrays and per-kind "rule
 * read" save flags. Init sets up the images, the first-visit rule popup and the help button, then
 * hands off to the base table. CreateTable and ReCreateTable both arm EnhanceTap before building
 * the table, so choosing a card opens exactly one screen through SettingEnhanceUI. CheckExclude
 * filters out cards that cannot go through the current kind of enhancement. OpenEnhanceRule loads
 * the rule data for the kind once, caches it, and shows a popup that is destroyed when it reports
 * closed.
 */
using System;
using CRI.Adx2;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Enhance {
    /// <summary>
    /// スキル強化画面テーブル制御クラス
    /// </summary>
    public class EnhanceTableController : BaseTableController {
        /// <summary>背景画像</summary>
        [SerializeField] private Image descriptionImage = null;

        /// <summary>文言画像</summary>
        [SerializeField] private Sprite[] titleSprites;

        /// <summary>解説画像</summary>
        [SerializeField] private Sprite[] descriptionSprites;

        /// <summary>ルール画像</summary>
        [SerializeField] private Image ruleTextImage = null;

        /// <summary>ルール画像</summary>
        [SerializeField] private Sprite[] ruleSprites;

        /// <summary>ヘルプ用ルールのUIの参照</summary>
        [SerializeField] private BaseRuleController enhanceRulePrefab = null;

        /// <summary>ルールデータのUIの親の参照</summary>
        [SerializeField] private GameObject enhanceRuleDataRes = null;

        /// <summary>ヘルプボタン</summary>
        [SerializeField] private Button helpButton = null;

        /// <summary>ブロック用画像</summary>
        [SerializeField] private Image blockImage = null;

        /// <summary>動的に生成したルールのUIの参照</summary>
        private BaseRuleController enhanceRule = null;

        /// <summary>参照するべきルールデータ</summary>
        private RuleData showRuleData = null;

        /// <summary>
        /// 強化種別
        /// </summary>
        public static EnhanceType EnhanceType { get; set; }
        
        /// <summary>
        /// 削除されたときに呼ばれるイベント
        /// </summary>
        private void OnDestroy() {
            // EnhanceType is static, so it outlives this object. It is kept while the menu moves
            // to one of the enhancement sub-screens, which read it, and is reset to None only when
            // leaving that group of screens.
            if (Menu.CurMenuType != MenuType.CardEnhanceTable
                && Menu.CurMenuType != MenuType.CardEnhance
                && Menu.CurMenuType != MenuType.CardSkillEnhance
                && Menu.CurMenuType != MenuType.CardEvolution) {
                EnhanceType = EnhanceType.None;
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Init(Action finished) {
            if (UserDataLoader.SaveData.IsReadEnhanceRules == null) {
                // GetHashCode on an enum gives its integer value. For example, if that value is 2,
                // this creates bool[2]; the length check below then finds 2 <= 2 and resizes the
                // array to 3, so index 2 is valid.
                UserDataLoader.SaveData.IsReadEnhanceRules = new bool[EnhanceType.GetHashCode()];
                for (int i = 0; i < UserDataLoader.SaveData.IsReadEnhanceRules.Length; i++) {
                    UserDataLoader.SaveData.IsReadEnhanceRules[i] = false;
                    UserDataLoader.SaveData.IsReadEnhanceRules[i] = false;
                }
            }

            // Grows the saved flag array so the current kind's index is in range, then saves at
            // once so the larger array is persisted. Existing flags are kept and new slots start
            // false.
            if (UserDataLoader.SaveData.IsReadEnhanceRules.Length <= EnhanceType.GetHashCode()) {
                bool[] temp = UserDataLoader.SaveData.IsReadEnhanceRules;
                Array.Resize(ref temp, EnhanceType.GetHashCode() + 1);
                UserDataLoader.SaveData.IsReadEnhanceRules = temp;
                UserDataLoader.Save();
            }

            // titleSprites, descriptionSprites and ruleSprites are all indexed by the enum value,
            // so each needs one entry per kind up to the current one.
            this.TitleSprite = this.titleSprites[EnhanceType.GetHashCode()];
            // Skill enhancement shows no description image, so only the other kinds assign and
            // resize it.
            if (EnhanceType == EnhanceType.SkillEnhance) {
                this.descriptionImage.gameObject.SetActive(false);
            } else {
                this.descriptionImage.sprite = this.descriptionSprites[EnhanceType.GetHashCode()];
                this.descriptionImage.SetNativeSize();
            }

            this.ruleTextImage.sprite = this.ruleSprites[EnhanceType.GetHashCode()];
            this.ruleTextImage.SetNativeSize();
            // Runs after the table's intro animation. The rules open automatically only while this
            // kind's read flag is still false, which OpenEnhanceRule sets on its first call.
            this.inAnimeEndEvent = () => {
                if (!UserDataLoader.SaveData.IsReadEnhanceRules[EnhanceType.GetHashCode()]) {
                    this.OpenEnhanceRule();
                }
            };

            this.helpButton.gameObject.SetActive(true);
            // The help button opens the rules on every click and does nothing when no rule prefab
            // is assigned. The subscription ends with this object.
            this.helpButton
                .OnClickAsObservable()
                .Where(_ => this.enhanceRulePrefab != null)
                .Subscribe(_ => this.OpenEnhanceRule())
                .AddTo(this.gameObject);

            // The base Init runs last, so the sprites and the intro callback are in place before
            // the base class uses them.
            base.Init(finished);
        }

        /// <summary>
        /// テーブル生成
        /// </summary>
        protected override void CreateTable() {
            // The card-tap watcher is armed before the table is built, so the first card selected
            // is caught.
            this.EnhanceTap();

            this.DefaultUiControl(true);

            // プレハブ化してるのでインスタンス化
            base.CreateTable();
        }

        /// <summary>
        /// 強化するカードの選択を監視
        /// </summary>
        private void EnhanceTap() {
            // Clears EnhanceId and then polls each frame until the card manager holds an
            // EnhanceCard. Take(1) makes sure only one screen change happens per call.
            SingletonClass<CardDataManager>.Instance.EnhanceId = string.Empty;
            // カードが選択されたら各強化画面へ遷移
            this.UpdateAsObservable()
                .Where(_ => SingletonClass<CardDataManager>.Instance.EnhanceCard != null)
                .Take(1)
                .Subscribe(_ => this.SettingEnhanceUI())
                .AddTo(gameObject);
        }

        /// <summary>
        /// テーブル生成
        /// </summary>
        public override bool ReCreateTable() {
            CardSortSetting setting = SingletonClass<CardDataManager>.Instance.SortSetting;
            // Sets the category filter slot, indexed by the enum value, to 0 before the rebuild
            // and clears the enhance id.
            setting.SelectIds[NarrowType.Category.GetHashCode()] = 0;
            SingletonClass<CardDataManager>.Instance.EnhanceId = string.Empty;

            this.ReCreateEnhanceTable();

            // テーブル生成・破棄完了を監視してタイトルを変更
            this.ObserveEveryValueChanged(_ => this.IsCreatedTable)
                .Where(flag => flag)
                .Take(1)
                .Subscribe(_ => this.DefaultUiControl(true))
                .AddTo(gameObject);
            // Returns true on every path. The UI refresh happens later, on the first frame in
            // which IsCreatedTable is true.
            return true;
        }

        /// <summary>
        /// テーブルの作成
        /// </summary>
        private void ReCreateEnhanceTable() {
            this.EnhanceTap();

            // プレハブ化してるのでインスタンス化
            base.CreateTable();
        }

        /// <summary>
        /// カード情報から弾くカードかどうか調べる
        /// </summary>
        /// <param name="showCard">カード情報</param>
        /// <returns>bool</returns>
        protected override bool CheckExclude(CardOverAllData showCard) {
            bool isExclude = false;

            // Returns true to hide a card from the table. For example, in limit break a card at
            // level 50/50 that is not limit broken and is an initial card with PileCount 1 is
            // hidden, because 1 < 1 is false. With PileCount 2 it stays.
            switch (EnhanceType) {
                case EnhanceType.SkillEnhance:
                    // スキルが未所持 or スキルレベルがMaxなら強化できない
                    isExclude = showCard.SkillValues == null
                                || showCard.SkillValues.SkillLevel == showCard.SkillValues.MaxSkillLevel;
                    break;
                case EnhanceType.None:
                    // The None kind maps to the plain card enhance screen, so cards already at
                    // their maximum level are hidden.
                    isExclude = showCard.Values.Level == showCard.Values.MaxLevel;
                    break;
                case EnhanceType.CardLimiteBreak:
                    isExclude = showCard.IsLimitBreak // 限界突破済み
                             || showCard.Values.Level != showCard.Values.MaxLevel // カードレベルがMAXじゃない
                                 || (Card.InitCards.IsInitCardCheck(showCard.Values.CardId)
                                             && !(1 < showCard.Values.PileCount)); // 最初のお友達であまりがいない
                    break;
                case EnhanceType.CardEvolution:
                    // Evolution needs a limit-broken, max-level, non-Normal card whose evolution
                    // type, cast to Card.Evolution, is still below EvolutionDash.
                    isExclude = !showCard.IsLimitBreak // 限界突破がされてない
                                || showCard.BaseRarity == Card.Rarity.Normal // ノーマルカード
                                || Card.Evolution.EvolutionDash <= (Card.Evolution) showCard.Values.EvolutionType // ダッシュ型カードか||次の進化がない
                                || showCard.Values.Level != showCard.Values.MaxLevel; // レベルがMAXじゃない
                    break;
                // Other kinds exclude nothing.
                default:
                    isExclude = false;
                    break;
            }

            return isExclude;
        }


        /// <summary>
        /// 各強化画面ごとにMenu.csのChnageMenuを呼び出す
        /// </summary>
        private void SettingEnhanceUI() {
            // Limit break and evolution share the CardEvolution menu. A kind not listed here
            // leaves the menu unchanged.
            switch (EnhanceType) {
                case EnhanceType.SkillEnhance:
                    Menu.Instance.ChangeMenu(MenuType.CardSkillEnhance);
                    break;
                case EnhanceType.None:
                    Menu.Instance.ChangeMenu(MenuType.CardEnhance);
                    break;
                case EnhanceType.CardLimiteBreak:
                case EnhanceType.CardEvolution:
                    Menu.Instance.ChangeMenu(MenuType.CardEvolution);
                    break;
            }
        }


        /// <summary>
        /// 各画面のヘルプを表示
        /// </summary>
        private void OpenEnhanceRule() {
            // Marks this kind's rules as read and saves only the first time, so the popup is not
            // opened automatically again.
            if (!UserDataLoader.SaveData.IsReadEnhanceRules[EnhanceType.GetHashCode()]) {
                UserDataLoader.SaveData.IsReadEnhanceRules[EnhanceType.GetHashCode()] = true;
                UserDataLoader.Save();
            }

            Action showRule = () =>
            {
                // Reuses a popup that is still open and otherwise instantiates one. It is parented
                // with worldPositionStays false, so it takes its layout from the container.
                this.enhanceRule = this.enhanceRule ?? Instantiate(this.enhanceRulePrefab);
                this.enhanceRuleDataRes.gameObject.SetActive(true);
                this.enhanceRule.transform.SetParent(this.enhanceRuleDataRes.transform, false);
                this.enhanceRule.Create(this.showRuleData, this.blockImage);

                // When the popup reports IsClosed, it is destroyed and the reference is cleared,
                // so the next call creates a fresh instance.
                this.UpdateAsObservable()
                    .Where(unit => this.enhanceRule.IsClosed)
                    .Take(1)
                    .Subscribe(unit =>
                    {
                        Destroy(this.enhanceRule.gameObject);
                        this.enhanceRule = null;
                    })
                    .AddTo(this.gameObject);
            };

            // Rule data is loaded once per controller, and later calls show the cached asset at
            // once.
            if (this.showRuleData != null) {
                showRule.Invoke();
                return;
            }

            // The asset name is built from the shared format string and the rule enum name for
            // each kind. Any other kind returns without loading or showing anything.
            string assetName = string.Empty;
            switch (EnhanceType) {
                case EnhanceType.None:
                    assetName = string.Format(GameMaster.GetData<AssetName>().MenuRuleFormat,
                        MenuRule.MenuRule.Synthesis.ToString());
                    break;
                case EnhanceType.CardEvolution:
                    assetName = string.Format(GameMaster.GetData<AssetName>().MenuRuleFormat,
                        MenuRule.MenuRule.Evolution.ToString());
                    break;
                case EnhanceType.CardLimiteBreak:
                    assetName = string.Format(GameMaster.GetData<AssetName>().MenuRuleFormat,
                        MenuRule.MenuRule.LimitBreak.ToString());
                    break;
                case EnhanceType.SkillEnhance:
                    assetName = string.Format(GameMaster.GetData<AssetName>().MenuRuleFormat,
                        MenuRule.MenuRule.SkillEnhance.ToString());
                    break;
                default:
                    return;
            }

            // Loading completes through the callback. A null asset leaves showRuleData unset, so
            // nothing is shown and the next call tries the load again.
            LoaderManager.LoadData<RuleData>(assetName, (_, ruleAsset) =>
            {
                if (ruleAsset != null) {
                    showRuleData = ruleAsset;
                    showRule.Invoke();
                }
            });
        }
    }
}
