/*
 * Holds the paths, asset names and name formats that other code reads to find its assets, as one
 * ScriptableObject whose private serialized fields are filled in the Unity editor and saved with
 * the asset. Each public property is a get-only wrapper that returns its field unchanged. Nothing
 * here builds, checks or joins strings, so whatever is stored reaches the caller as is, including
 * a blank entry. Callers fetch the shared instance and read the property they need; the brand
 * loader, for example, uses GameMaster.GetData<AssetName>(). Changing a location therefore means
 * editing the asset, not this code.
 */
using UnityEngine;

/// <summary>
/// アセットの名前、パス等を纏めるクラス
/// </summary>
public class AssetName : ScriptableObject
{
    #region serialize info
    // 共通
    [SerializeField]
    private string defaultAssetBundlePath;

    // チュートリアル
    [SerializeField]
    private string tutorialDataPath;
    /// <summary>
    /// The tutorial location is split into a path and an asset name in separate fields.
    /// TutorialDataPath and TutorialDataName return each one as stored, and nothing in this class
    /// joins the two.
    /// </summary>
    [SerializeField]
    private string tutorialDataName;

    /// <summary>
    /// Unity saves each serialized value under its field name. Renaming this or any other field in
    /// this class drops the value already saved in the asset unless the old name is kept with
    /// FormerlySerializedAs.
    /// </summary>
    [SerializeField]
    private string titleTextureFormat;

    /// <summary>
    /// This is kept apart from titleTextureFormat, and the class never checks that the two agree,
    /// so each must be filled in the asset on its own.
    /// </summary>
    [SerializeField]
    private string titleTextureFileName;

    // Home キャラクタールーム
    [SerializeField]
    private string homeCharaFileFormat;
    /// <summary>
    /// The default Home character comes in four variants (full, small, medium and icon), each a
    /// separate string rather than one format with a size argument. Adding another size needs a new
    /// field, a new property and a value in the asset.
    /// </summary>
    [SerializeField]
    private string homeDefaultCharaFileFormat;
    [SerializeField]
    private string homeDefaultSmallCharaFileFormat;
    [SerializeField]
    private string homeDefaultMediumCharaFileFormat;
    [SerializeField]
    private string homeDefaultIconFileFormat;

    // Live
    [SerializeField]
    private string stageDataPathFormat;
    /// <summary>
    /// Live stage data uses one path format and two name formats. The property summaries call the
    /// second name format the demo file name; which of the two is used is decided by the caller,
    /// not here.
    /// </summary>
    [SerializeField]
    private string stageDataNameFormat;
    [SerializeField]
    private string stageDataExtraNameFormat;

    [SerializeField]
    private string costumePathFormat;
    /// <summary>
    /// The accessory path format sits next to accessoryName, which is a plain name rather than a
    /// format. Each has its own property, and neither is combined with the other here.
    /// </summary>
    [SerializeField]
    private string accessoryPathFormat;

    [SerializeField]
    private string accessoryName;

    /// <summary>
    /// Card path formats come as A, B and C plus a Home variant, each with its own field and
    /// getter. Another card variant needs both added and a value set in the asset.
    /// </summary>
    [SerializeField]
    private string cardAPathFormat;

    [SerializeField]
    private string cardBPathFormat;

    [SerializeField]
    private string cardCPathFormat;

    [SerializeField]
    private string cardHomePathFormat;

    // Manual
    [SerializeField]
    private string manualPathFormat;

    /// <summary>
    /// The manual, tips, banner and short banner formats are independent strings with no shared
    /// folder field, so a common folder change has to be edited in each entry.
    /// </summary>
    [SerializeField]
    private string tipsPathFormat;

    [SerializeField]
    private string bannerPathFormat;

    [SerializeField]
    private string shortBannerPathFormat;

    // EventLoginBonusPathFormat
    [SerializeField]
    private string eventLoginBonusPathFormat;

    // ShopBrandData
    [SerializeField]
    private string brandPath;

    // CommonMenuRule
    [SerializeField]
    private string menuRuleFormat;

    // FansiteData
    [SerializeField]
    private string fanserDataPathFormat;

    /// <summary>
    /// This is read through FanserNamePathFormat, whose summary calls it a file name even though
    /// both the field and the property names say Path.
    /// </summary>
    [SerializeField]
    private string fanserNamePathFormat;

    // SeriesCompletion
    [SerializeField]
    private string seriesCompPathFormat;
    /// <summary>
    /// Series completion, mini game and monitor script data each follow the same layout: a path
    /// format plus a name format held in two fields.
    /// </summary>
    [SerializeField]
    private string seriesCompNameFormat;

    // MiniGame
    [SerializeField]
    private string miniGamePathFormat;
    [SerializeField]
    private string miniGameNameFormat;

    // Jacket
    [SerializeField]
    private string jacketPathFormat;

    // Movie
    [SerializeField]
    private string monitorScriptPathFormat;
    [SerializeField]
    private string monitorScriptNameFormat;

    // Item
    [SerializeField]
    private string itemPathFormat;

    /// <summary>
    /// The scenario script, character, background and corner entries sit under the Item heading
    /// comment, but they are read through the scenario properties further down.
    /// </summary>
    [SerializeField]
    private string scenarioScriptPathFormat;

    [SerializeField]
    private string scenarioCharaPathFormat;

    [SerializeField]
    private string scenarioBgFileFormat;

    [SerializeField]
    private string scenarioCornerPathFormat;

    [SerializeField]
    private string scenarioCornerNameFormat;

    [SerializeField]
    private string optionHelpFileName;

    [SerializeField]
    private string musicPathFormat;

    [SerializeField]
    private string musicNameFormat;
    /// <summary>
    /// The Home character voice path, name and sheet formats have properties without summaries.
    /// Like every other entry, they are returned unchanged.
    /// </summary>
    [SerializeField]
    private string homeCharaVoicePathFormat;
    [SerializeField]
    private string homeCharaVoiceNameFormat;

    [SerializeField]
    private string homeCharaVoiceSheetFormat;

    // MusicSelect
    [SerializeField]
    private string previewMusicPathFormat;
    /// <summary>
    /// Preview music has its own path and name formats, separate from musicPathFormat and
    /// musicNameFormat above, so changing one pair leaves the other alone.
    /// </summary>
    [SerializeField]
    private string previewMusicNameFormat;

    // FanserVoice
    [SerializeField]
    private string fanserSoundPathFormat;
    /// <summary>
    /// Fanser sound uses one path format with three file formats (name, voice and SE). The Battle
    /// sound fields at the end of this list repeat the same layout.
    /// </summary>
    [SerializeField]
    private string fanserSoundNameFormat;

    [SerializeField]
    private string fanserVoiceFileFormat;

    [SerializeField]
    private string fanserSeFileFormat;

    // SeriesCompVoice
    [SerializeField]
    private string seriesCompSoundPathFormat;
    [SerializeField]
    private string seriesCompSoundFileFormat;

    // MuvieManager
    [SerializeField]
    private string musicVideoPathFormat;

    /// <summary>
    /// Music video data is a path format, a CPK file format and a name format; the property summary
    /// describes the middle one as the CPK file name.
    /// </summary>
    [SerializeField]
    private string musicVideoCpkFormat;

    [SerializeField]
    private string musicVideoNameFormat;

    // Scenario
    [SerializeField]
    private string scenarioBgmFileFormat;

    /// <summary>
    /// The scenario BGM, voice and SE file formats are grouped under their own Scenario heading,
    /// apart from the other scenario fields above.
    /// </summary>
    [SerializeField]
    private string scenarioVoiceFileFormat;

    [SerializeField]
    private string scenarioSeFileFormat;

    // PlayCornerSound
    [SerializeField]
    private string cornerSoundPathFormat;

    [SerializeField]
    private string cornerSoundNameFormat;

    // CommonSound
    [SerializeField]
    private string commonBgmFileFormat;

    // HomeVoice
    [SerializeField]
    private string cardVoiceFormat;

    // ガチャ
    [SerializeField]
    private string gachaDataPathFormat;
    /// <summary>
    /// Gacha data pairs a path format with a fixed file name rather than with a name format.
    /// </summary>
    [SerializeField]
    private string gachaDataFileName;

    // EventData
    [SerializeField]
    private string eventDataFormat;

    // EventHelpListData
    [SerializeField]
    private string eventHelpListPath;

    // EventRuleDetailData
    [SerializeField]
    private string eventRuleDataPath;

    // EventBoostRuleDetailData
    [SerializeField]
    private string eventBoostRuleDataPath;

    // EventUISettingData
    [SerializeField]
    private string eventUISettingPath;

    // EventTransitShopData
    [SerializeField]
    private string eventTransitShopPath;

    // EventTransitShopTextData
    [SerializeField]
    private string eventTransitShopTextPath;

    // EventPointTextSpriteData
    [SerializeField]
    private string eventPointTextSpritePath;

    // EventData
    [SerializeField]
    private string eventBackGroundPath;

    /// <summary>
    /// The end, scenario and select-live event backgrounds sit under a second EventData heading
    /// comment. Only eventDataFormat belongs to the first one.
    /// </summary>
    [SerializeField]
    private string eventEndBackGroundPath;

    [SerializeField]
    private string eventScenarioBackGroundPath;

    [SerializeField]
    private string eventSelectLiveBackGround;

    [SerializeField]
    private string eventIconFileFormat;

    [SerializeField]
    private string eventBannerFileFormat;

    // EventPointIcon
    [SerializeField]
    private string eventPointIconFormat;
    /// <summary>
    /// The event change asset path and format are read through properties that have no summaries.
    /// </summary>
    [SerializeField]
    private string eventChangeAssetPath;
    [SerializeField]
    private string eventChangeAssetFormat;

    // Present
    [SerializeField]
    private string notReceiveFormat;

    // KizunaList
    [SerializeField]
    private string roomBgFormat;
    /// <summary>
    /// The Kizuna room entries cover the background, board and shelf, plus poster, badge and doll
    /// sets. Poster and badge each carry a voice format; doll has none.
    /// </summary>
    [SerializeField]
    private string roomBoardFormat;
    [SerializeField]
    private string roomShelfFormat;
    [SerializeField]
    private string posterListFormat;
    [SerializeField]
    private string posterDetailFormat;
    [SerializeField]
    private string posterIconFormat;
    [SerializeField]
    private string posterVoiceFormat;
    [SerializeField]
    private string badgeListFormat;
    [SerializeField]
    private string badgeDetailFormat;
    [SerializeField]
    private string badgeMyroomFormat;
    [SerializeField]
    private string badgeIconFormat;
    [SerializeField]
    private string badgeVoiceFormat;
    [SerializeField]
    private string dollListFormat;
    [SerializeField]
    private string dollDetailFormat;
    [SerializeField]
    private string dollMyroomFormat;
    [SerializeField]
    private string dollIconFormat;

    // MusicSelect
    [SerializeField]
    private string musicIconFormat;

    // material
    [SerializeField]
    private string materialIconFormat;

    // review
    [SerializeField]
    private string reviewTitleFormat;

    // PresentGet
    [SerializeField]
    private string presentGetDataFormat;
    /// <summary>
    /// Unlike presentGetDataFormat, specialPresentData has no Format suffix, and its property has
    /// no summary.
    /// </summary>
    [SerializeField]
    private string specialPresentData;

    // itemExchange
    [SerializeField]
    private string giftIconsFormat;

    /// <summary>
    /// Item exchange uses a format and a point icon format, plus two plain paths for the point text
    /// sprites and the top data.
    /// </summary>
    [SerializeField]
    private string itemExchangeFormat;

    [SerializeField]
    private string itemExchangePointIconFormat;
    [SerializeField]
    private string itemExchangePointTextSpritePath;
    [SerializeField]
    private string itemExchangeTopDatasPath;

    // Vote
    [SerializeField]
    private string voteFormat;
    /// <summary>
    /// Vote and vote rule each pair a format with a data path held in a separate field.
    /// </summary>
    [SerializeField]
    private string voteAssetDataPath;

    [SerializeField]
    private string voteRuleFormat;
    [SerializeField]
    private string voteRuleDataPath;

    // Login Bonus
    [SerializeField]
    private string premiumLoginBonusDataFormat;
    /// <summary>
    /// Premium and new-user login bonus data are separate formats, so each must be set in the
    /// asset.
    /// </summary>
    [SerializeField]
    private string newUserLoginBonusDataFormat;

    // Comeback
    [SerializeField]
    private string comebackTitleFormat;

    //ドレスルーム
    [SerializeField]
    private string stylePath;

    /// <summary>
    /// The dress room entries are all plain paths; none of them is named as a format.
    /// </summary>
    [SerializeField]
    private string dressDataPath;

    [SerializeField]
    private string dressBgPath;

    [SerializeField]
    private string dressHelpPath;

    [SerializeField]
    private string dressRulePath;

    [SerializeField]
    private string dressLabelPath;

    // Battle
    [SerializeField]
    private string battleSoundPathFormat;

    [SerializeField]
    private string battleSoundNameFormat;

    /// <summary>
    /// The Battle voice and SE file formats mirror fanserVoiceFileFormat and fanserSeFileFormat.
    /// The two groups are separate fields, so editing one does not change the other.
    /// </summary>
    [SerializeField]
    private string battleVoiceFileFormat;

    [SerializeField]
    private string battleSeFileFormat;

    #endregion //serialize info
    #region public property
    /// <summary>
    /// 共通で使用するリソースへのパス
    /// </summary>
    public string DefaultAssetBundlePath
    {
        // Like every property below, this returns the serialized field with no fallback, trimming
        // or null check, so an entry left blank in the asset reaches the caller blank.
        get { return this.defaultAssetBundlePath; }
    }
    /// <summary>
    /// チュートリアル用データへの相対パス
    /// </summary>
    public string TutorialDataPath
    {
        get { return this.tutorialDataPath; }
    }

    /// <summary>
    /// チュートリアル用データのアセット名
    /// </summary>
    public string TutorialDataName
    {
        get { return this.tutorialDataName; }
    }

    /// <summary>
    /// This property has no summary, and despite the Format name this class never formats the
    /// value; it only hands back the stored string.
    /// </summary>
    public string TitleTextureFormat
    {
        get { return this.titleTextureFormat; }
    }

    /// <summary>
    /// タイトル背景用のアセット名
    /// </summary>
    public string TitleTextureFileName
    {
        get { return this.titleTextureFileName; }
    }

    /// <summary>
    /// Homeで使用する衣装モデルへのパス
    /// </summary>
    public string HomeCharaFileFormat
    {
        get { return this.homeCharaFileFormat; }
    }

    /// <summary>
    /// Homeで使用するデフォルトキャラのパス
    /// </summary>
    public string HomeDefaultCharaFileFormat
    {
        get { return this.homeDefaultCharaFileFormat; }
    }

    /// <summary>
    /// Homeで使用する小デフォルトキャラのパス
    /// </summary>
    public string HomeDefaultSmallCharaFileFormat
    {
        get { return this.homeDefaultSmallCharaFileFormat; }
    }

    /// <summary>
    /// Homeで使用する中デフォルトキャラのパス
    /// </summary>
    public string HomeDefaultMediumCharaFileFormat
    {
        get { return this.homeDefaultMediumCharaFileFormat; }
    }

    /// <summary>
    /// Homeで使用アセットアイコンのパス
    /// </summary>
    public string HomeDefaultIconFileFormat
    {
        get { return this.homeDefaultIconFileFormat; }
    }

    /// <summary>
    /// ライブ用リズムゲームデータへのパス
    /// </summary>
    public string StageDataPathFormat
    {
        get { return this.stageDataPathFormat; }
    }

    /// <summary>
    /// ライブ用リズムゲームデータのアセットファイル名
    /// </summary>
    public string StageDataNameFormat
    {
        get { return this.stageDataNameFormat; }
    }

    /// <summary>
    /// ライブ用リズムゲームデータのデモ用ファイル名
    /// </summary>
    public string StageDataExtraNameFormat
    {
        get { return this.stageDataExtraNameFormat; }
    }

    /// <summary>
    /// SDコスチュームへのパス
    /// </summary>
    public string CostumePathFormat
    {
        get { return this.costumePathFormat; }
    }

    /// <summary>
    /// SDコスチュームアクセサリへのパス
    /// </summary>
    public string AccessoryPathFormat
    {
        get { return this.accessoryPathFormat; }
    }

    /// <summary>
    /// Returns the plain accessory name stored beside AccessoryPathFormat.
    /// </summary>
    public string AccessoryName
    {
        get { return this.accessoryName; }
    }

    /// <summary>
    /// カードコスチュームへのパス
    /// </summary>
    public string CardAPathFormat
    {
        get { return this.cardAPathFormat; }
    }

    /// <summary>
    /// カードコスチュームへのパス
    /// </summary>
    public string CardBPathFormat
    {
        get { return this.cardBPathFormat; }
    }

    /// <summary>
    /// カードコスチュームへのパス
    /// </summary>
    public string CardCPathFormat
    {
        get { return this.cardCPathFormat; }
    }

    /// <summary>
    /// ホームカードコスチュームへのパス
    /// </summary>
    public string CardHomePathFormat
    {
        get { return this.cardHomePathFormat; }
    }

    /// <summary>
    /// 使用方法へのパス
    /// </summary>
    public string ManualPathFormat
    {
        get { return this.manualPathFormat; }
    }

    /// <summary>
    /// Tipsへのパス
    /// </summary>
    public string TipsPathFormat
    {
        get { return this.tipsPathFormat; }
    }

    /// <summary>
    /// Bannerへのパス
    /// </summary>
    public string BannerPathFormat
    {
        get { return this.bannerPathFormat; }
    }

    /// <summary>
    /// ShortBannerへのパス
    /// </summary>
    public string ShortBannerPathFormat
    {
        get { return this.shortBannerPathFormat; }
    }

    /// <summary>
    /// イベントログインボーナス
    /// </summary>
    public string EventLoginBonusPathFormat
    {
        get { return eventLoginBonusPathFormat; }
    }

    /// <summary>
    /// ブランドデータリスト
    /// </summary>
    public string BrandPath
    {
        // BrandDataManager passes this value as the asset name to
        // LoaderManager.LoadData<BrandDataList> when both downloading and loading, so changing it
        // in the asset changes where brand data comes from.
        get { return brandPath; }
    }

    /// <summary>
    /// 共通メニュールールへのパス
    /// </summary>
    public string MenuRuleFormat
    {
        get { return this.menuRuleFormat; }
    }

    /// <summary>
    /// FanSiteデータへのパス
    /// </summary>
    public string FanserDataPathFormat
    {
        get { return this.fanserDataPathFormat; }
    }

    /// <summary>
    /// FanSiteデータのファイル名
    /// </summary>
    public string FanserNamePathFormat
    {
        get { return this.fanserNamePathFormat; }
    }

    /// <summary>
    /// シリーズコンプリートデータへのパス
    /// </summary>
    public string SeriesCompPathFormat
    {
        get { return this.seriesCompPathFormat; }
    }

    public string SeriesCompNameFormat
    {
        get { return this.seriesCompNameFormat; }
    }

    /// <summary>
    /// ミニゲームデータへのパス
    /// </summary>
    public string MiniGamePathFormat
    {
        get { return this.miniGamePathFormat; }
    }
    /// <summary>
    /// ミニゲームデータのファイル名
    /// </summary>
    public string MiniGameNameFormat
    {
        get { return this.miniGameNameFormat; }
    }

    /// <summary>
    /// アルバム用のジャケット写真へのパス
    /// </summary>
    public string JacketPathFormat
    {
        get { return this.jacketPathFormat; }
    }

    /// <summary>
    /// 動画用のスクリプトデータへのパス
    /// </summary>
    public string MonitorScriptPathFormat
    {
        get { return this.monitorScriptPathFormat; }
    }

    /// <summary>
    /// 動画用のスクリプトデータの名前の下部
    /// </summary>
    public string MonitorScriptNameFormat
    {
        get { return this.monitorScriptNameFormat; }
    }

    /// <summary>
    /// アイテムアイコンへのパス
    /// </summary>
    public string ItemPathFormat
    {
        get { return this.itemPathFormat; }
    }

    /// <summary>
    /// シナリオ用スクリプトデータへのパス
    /// </summary>
    public string ScenarioScriptPathFormat
    {
        get { return this.scenarioScriptPathFormat; }
    }

    public string ScenarioCharaPathFormat
    {
        get { return this.scenarioCharaPathFormat; }
    }

    /// <summary>
    /// シナリオ用背景ファイル名
    /// </summary>
    public string ScenarioBgFileFormat
    {
        get { return this.scenarioBgFileFormat; }
    }

    /// <summary>
    /// シナリオ用コーナーキャラクタへのパス
    /// </summary>
    public string ScenarioCornerPathFormat
    {
        get { return this.scenarioCornerPathFormat; }
    }

    /// <summary>
    /// シナリオ用コーナーキャラクタファイル名
    /// </summary>
    public string ScenarioCornerNameFormat
    {
        get { return this.scenarioCornerNameFormat; }
    }

    /// <summary>
    /// オプションヘルプのファイル名
    /// </summary>
    public string OptionHelpFileName
    {
        get { return this.optionHelpFileName; }
    }

    /// <summary>
    /// カード用楽曲へのパス
    /// </summary>
    public string MusicPathFormat
    {
        get { return this.musicPathFormat; }
    }

    /// <summary>
    /// カード用楽曲へのファイル名
    /// </summary>
    public string MusicNameFormat
    {
        get { return this.musicNameFormat; }
    }

    public string HomeCharaVoicePathFormat
    {
        get { return this.homeCharaVoicePathFormat; }
    }

    public string HomeCharaVoiceNameFormat
    {
        get { return this.homeCharaVoiceNameFormat; }
    }

    public string HomeCharaVoiceSheetFormat
    {
        get { return this.homeCharaVoiceSheetFormat; }
    }

    /// <summary>
    /// 選曲画面の視聴用楽曲へのパス
    /// </summary>
    public string PreviewMusicPathFormat
    {
        get { return this.previewMusicPathFormat; }
    }

    /// <summary>
    /// 選曲画面の視聴用楽曲へのファイル名
    /// </summary>
    public string PreviewMusicNameFormat
    {
        get { return this.previewMusicNameFormat; }
    }

    /// <summary>
    /// ファンサー用サウンドへのパス
    /// </summary>
    public string FanserSoundPathFormat
    {
        get { return this.fanserSoundPathFormat; }
    }

    /// <summary>
    /// ファンサー用サウンドへへのファイル名
    /// </summary>
    public string FanserSoundNameFormat
    {
        get { return this.fanserSoundNameFormat; }
    }

    /// <summary>
    /// ファンサー用ボイスメールへへのファイル名
    /// </summary>
    public string FanserVoiceFileFormat
    {
        get { return this.fanserVoiceFileFormat; }
    }

    /// <summary>
    /// ファンサー用効果音へへのファイル名
    /// </summary>
    public string FanserSeFileFormat
    {
        get { return this.fanserSeFileFormat; }
    }

    /// <summary>
    /// シリーズコンプリート用ボイスへのパス
    /// </summary>
    public string SeriesCompSoundPathFormat
    {
        get { return this.seriesCompSoundPathFormat; }
    }

    /// <summary>
    /// シリーズコンプリート用ボイスのファイル名
    /// </summary>
    public string SeriesCompSoundFileFormat
    {
        get { return this.seriesCompSoundFileFormat; }
    }

    /// <summary>
    /// ミュージックビデオへのパス
    /// </summary>
    public string MusicVideoPathFormat
    {
        get { return this.musicVideoPathFormat; }
    }

    /// <summary>
    /// ミュージックビデオ用CPKファイル名
    /// </summary>
    public string MusicVideoCpkFormat
    {
        get { return this.musicVideoCpkFormat; }
    }

    /// <summary>
    /// ミュージックビデオファイル名
    /// </summary>
    public string MusicVideoNameFormat
    {
        get { return this.musicVideoNameFormat; }
    }

    /// <summary>
    /// シナリオ用BGMファイル名
    /// </summary>
    public string ScenarioBgmFileFormat
    {
        get { return this.scenarioBgmFileFormat; }
    }

    /// <summary>
    /// シナリオ用ボイスファイル名
    /// </summary>
    public string ScenarioVoiceFileFormat
    {
        get { return this.scenarioVoiceFileFormat; }
    }

    /// <summary>
    /// シナリオ用SEファイル名
    /// </summary>
    public string ScenarioSeFileFormat
    {
        get { return this.scenarioSeFileFormat; }
    }

    /// <summary>
    /// コーナービデオ用音声へのパス
    /// </summary>
    public string CornerSoundPathFormat
    {
        get { return this.cornerSoundPathFormat; }
    }

    /// <summary>
    /// コーナービデオ用音声へのファイル名
    /// </summary>
    public string CornerSoundNameFormat
    {
        get { return this.cornerSoundNameFormat; }
    }

    /// <summary>
    /// 共通BGMファイル名
    /// </summary>
    public string CommonBgmFileFormat
    {
        get { return this.commonBgmFileFormat; }
    }

    /// <summary>
    /// ホームボイスファイル名形式
    /// </summary>
    public string CardVoiceFormat
    {
        get { return this.cardVoiceFormat; }
    }

    /// <summary>
    /// ガチャデータへのパス
    /// </summary>
    public string GachaDataPathFormat
    {
        get { return this.gachaDataPathFormat; }
    }

    /// <summary>
    /// ガチャデータ用ファイル名
    /// </summary>
    public string GachaDataFileName
    {
        get { return this.gachaDataFileName; }
    }
    /// <summary>
    /// イベントデータへのパス
    /// </summary>
    public string EventDataFormat
    {
        get { return this.eventDataFormat; }
    }

    /// <summary>
    /// EventHelpListデータへのパス
    /// </summary>
    public string EventHelpListPath
    {
        get { return this.eventHelpListPath; }
    }

    /// <summary>
    /// EventRuleDetailデータへのパス
    /// </summary>
    public string EventRuleDataPath
    {
        get { return this.eventRuleDataPath; }
    }

    /// <summary>
    /// EventBoostRuleDetailデータへのパス
    /// </summary>
    public string EventBoostRuleDataPath
    {
        get { return this.eventBoostRuleDataPath; }
    }

    /// <summary>
    /// イベントUIデータへのパス
    /// </summary>
    public string EventUISettingPath
    {
        get { return this.eventUISettingPath; }
    }

    /// <summary>
    /// EventPointTextSpriteデータへのパス
    /// </summary>
    public string EventPointTextSpritePath
    {
        get { return this.eventPointTextSpritePath; }
    }

    /// <summary>
    /// EventTransitShopデータへのパス
    /// </summary>
    public string EventTransitShopPath
    {
        get { return this.eventTransitShopPath; }
    }

    /// <summary>
    /// EventTransitShopTextデータへのパス
    /// </summary>
    public string EventTransitShopTextPath
    {
        get { return this.eventTransitShopTextPath; }
    }

    /// <summary>
    /// イベント画面用背景へのパス
    /// </summary>
    public string EventBackGroundPath
    {
        get { return this.eventBackGroundPath; }
    }

    public string EventEndBackGroundPath
    {
        get { return this.eventEndBackGroundPath; }
    }

    public string EventScenarioBackGroundPath
    {
        get { return this.eventScenarioBackGroundPath; }
    }

    public string EventSelectLiveBackGroundPath
    {
        // The property name ends in Path but reads eventSelectLiveBackGround. Renaming the field
        // to match would change the key its saved value is stored under.
        get { return this.eventSelectLiveBackGround; }
    }

    /// <summary>
    /// イベント用アイコンファイルへのファイル名
    /// </summary>
    public string EventIconFileFormat
    {
        get { return this.eventIconFileFormat; }
    }

    /// <summary>
    /// イベント用バナーファイルへのファイル名
    /// </summary>
    public string EventBannerFileFormat
    {
        get { return this.eventBannerFileFormat; }
    }

    /// <summary>
    /// イベント用ポイントアイコンへのパス
    /// </summary>
    public string EventPointIconFormat
    {
        get { return this.eventPointIconFormat; }
    }

    public string EventChangeAssetPath
    {
        get { return this.eventChangeAssetPath; }
    }

    public string EventChangeAssetFormat
    {
        get { return this.eventChangeAssetFormat; }
    }

    /// <summary>
    /// プレゼント受け取りフラグファイル名フォーマット
    /// </summary>
    public string NotReceiveFormat
    {
        get { return this.notReceiveFormat; }
    }

    /// <summary>
    /// 絆部屋背景へのパス
    /// </summary>
    public string RoomBgFormat
    {
        get { return this.roomBgFormat; }
    }
    /// <summary>
    /// 絆部屋ボードへのパス
    /// </summary>
    public string RoomBoardFormat
    {
        get { return this.roomBoardFormat; }
    }
    /// <summary>
    /// 絆部屋棚へのパス
    /// </summary>
    public string RoomShelfFormat
    {
        get { return this.roomShelfFormat; }
    }
    /// <summary>
    /// 絆部屋ポスターリストへのパス
    /// </summary>
    public string PosterListFormat
    {
        get { return this.posterListFormat; }
    }
    /// <summary>
    /// 絆部屋ポスター詳細へのパス
    /// </summary>
    public string PosterDetailFormat
    {
        get { return this.posterDetailFormat; }
    }
    /// <summary>
    /// 絆部屋ポスターアイコンへのパス
    /// </summary>
    public string PosterIconFormat
    {
        get { return this.posterIconFormat; }
    }
    /// <summary>
    /// 絆部屋ポスターディテールボイスへのパス
    /// </summary>
    public string PosterVoiceFormat
    {
        get { return this.posterVoiceFormat; }
    }
    /// <summary>
    /// 絆部屋バッジリストへのパス
    /// </summary>
    public string BadgeListFormat
    {
        get { return this.badgeListFormat; }
    }
    /// <summary>
    /// 絆部屋バッジ詳細へのパス
    /// </summary>
    public string BadgeDetailFormat
    {
        get { return this.badgeDetailFormat; }
    }
    /// <summary>
    /// 絆部屋バッジマイルームへのパス
    /// </summary>
    public string BadgeMyroomFormat
    {
        get { return this.badgeMyroomFormat; }
    }
    /// <summary>
    /// 絆部屋バッジアイコンへのパス
    /// </summary>
    public string BadgeIconFormat
    {
        get { return this.badgeIconFormat; }
    }
    /// <summary>
    /// 絆部屋バッジ詳細ボイスへのパス
    /// </summary>
    public string BadgeVoiceFormat
    {
        get { return this.badgeVoiceFormat; }
    }
    /// <summary>
    /// 絆部屋ドールリストへのパス
    /// </summary>
    public string DollListFormat
    {
        get { return this.dollListFormat; }
    }
    /// <summary>
    /// 絆部屋ドール詳細へのパス
    /// </summary>
    public string DollDetailFormat
    {
        get { return this.dollDetailFormat; }
    }
    /// <summary>
    /// 絆部屋ドールマイルームへのパス
    /// </summary>
    public string DollMyroomFormat
    {
        get { return this.dollMyroomFormat; }
    }
    /// <summary>
    /// 絆部屋ドールアイコンへのパス
    /// </summary>
    public string DollIconFormat
    {
        get { return this.dollIconFormat; }
    }

    /// <summary>
    /// 選曲画面用アイコンへのパス
    /// </summary>
    public string MusicIconFormat
    {
        get { return musicIconFormat; }
    }

    /// <summary>
    /// MaterialIconへのパス
    /// </summary>
    public string MaterialIconFormat
    {
        get { return materialIconFormat; }
    }

    /// <summary>
    /// レビューフォーマットへのパス
    /// </summary>
    public string ReviewTitleFormat
    {
        get { return reviewTitleFormat; }
    }

    /// <summary>
    /// プレゼント受け取りパス
    /// </summary>
    public string PresentGetDataFormat
    {
        get { return presentGetDataFormat; }
    }
    public string SpecialPresentData
    {
        get { return specialPresentData; }
    }

    /// <summary>
    /// 対象アイテムアイコンへのパス
    /// </summary>
    public string GiftIconsFormat
    {
        get { return giftIconsFormat; }
    }

    public string ItemExchangeFormat
    {
        get { return itemExchangeFormat; }
    }

    public string ItemExchangePointIconFormat
    {
        get { return itemExchangePointIconFormat; }
    }
    public string ItemExchangePointTextSpritePath
    {
        get { return itemExchangePointTextSpritePath; }
    }
    public string ItemExchangeTopDatasPath
    {
        get { return itemExchangeTopDatasPath; }
    }

    /// <summary>
    /// Voteシーン用リソース名
    /// </summary>
    public string VoteFormat
    {
        get { return this.voteFormat; }
    }

    /// <summary>
    /// Voteシーン用アセットデータの格納場所
    /// </summary>
    public string VoteAssetDataPath
    {
        get { return this.voteAssetDataPath; }
    }

    /// <summary>
    /// ルール用アセットフォーマット
    /// </summary>
    public string VoteRuleFormat
    {
        get { return this.voteRuleFormat; }
    }

    /// <summary>
    /// ルール用アセットデータへのパス
    /// </summary>
    public string VoteRuleDataPath
    {
        get { return this.voteRuleDataPath; }
    }

    /// <summary>
    /// プレミアムログインボーナスデータへのパス
    /// </summary>
    public string PremiumLoginBonusDataFormat
    {
        get { return premiumLoginBonusDataFormat; }
    }

    /// <summary>
    /// 新規ユーザーログインボーナスデータへのパス
    /// </summary>
    public string NewUserLoginBonusDataFormat
    {
        get { return newUserLoginBonusDataFormat; }
    }

    /// <summary>
    /// 復帰ユーザー用タイトルフォーマット
    /// </summary>
    public string ComebackTitleFormat
    {
        get { return comebackTitleFormat; }
    }

    //ドレスルーム

    /// <summary>
    /// StyleIconへのパス
    /// </summary>
    public string StylePath
    {
        get { return stylePath; }
    }

    /// <summary>
    /// Dressデータへのパス
    /// </summary>
    public string DressDataPath
    {
        get { return dressDataPath; }
    }

    /// <summary>
    /// Dress背景へのパス
    /// </summary>
    public string DressBgPath
    {
        get { return dressBgPath; }
    }

    /// <summary>
    /// Dressヘルプへのパス
    /// </summary>
    public string DressHelpPath
    {
        get { return dressHelpPath; }
    }

    /// <summary>
    /// Dressルールへのパス
    /// </summary>
    public string DressRulePath
    {
        get { return dressRulePath; }
    }

    /// <summary>
    /// DressLabelへのパス
    /// </summary>
    public string DressLabelPath
    {
        get { return dressLabelPath; }
    }

    /// <summary>
    /// Battle用のサウンドへのパス
    /// </summary>
    public string BattleSoundPathFormat
    {
        get { return this.battleSoundPathFormat; }
    }

    /// <summary>
    /// Battle用楽曲へのファイル名
    /// </summary>
    public string BattleSoundNameFormat
    {
        get { return this.battleSoundNameFormat; }
    }

    /// <summary>
    /// Battle用のファンサーボイスメールへのファイル名
    /// </summary>
    public string BattleVoiceFileFormat
    {
        get { return this.battleVoiceFileFormat; }
    }

    /// <summary>
    /// Battle用のファンサー効果音へのファイル名
    /// </summary>
    public string BattleSeFileFormat
    {
        get { return this.battleSeFileFormat; }
    }
    #endregion // public property
}
