/*
 * Holds the client's copy of the player's profile, stamina, ticket and point counters, refreshed
 * by Set overloads that each take one server response type and copy only the fields that response
 * carries. Because each overload writes a different subset, a value stays as the last response
 * that included it; for instance EventTicket changes only from the live list and live event info
 * responses. The title user response sets the oshimen and fills the per-oshimen home card map,
 * which ShowHomeCardId reads through the current oshimen. Stamina is counted down locally:
 * InitStamina seeds the seconds to the next point from server timing, UpdateStamina ticks it each
 * frame, and AddStaminaLeftTime applies a jump in elapsed seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユーザー情報管理クラス
/// </summary>
public class UserIdentity
{
    public string NickName
    {
        get;
        set;
    }

    public int CardCount
    {
        get;
        set;
    }

    /// <summary>
    /// Default oshimen until a Set call replaces it; it is the key both ShowHomeCardId accessors
    /// use into ShowHomeCardIdList.
    /// </summary>
    private GameUnit.Name oshimenType = GameUnit.Name.Kanade;
    public GameUnit.Name OshimenType
    {
        get
        {
            return oshimenType;
        }
        set
        {
            oshimenType = value;
        }
    }

    public int Level
    {
        get;
        set;
    }

    public int Exp
    {
        get;
        private set;
    }

    public int MaxExp
    {
        get;
        private set;
    }

    /// <summary>
    /// Public setter, so code outside the Set overloads can also change it; the local countdown in
    /// StaminaLeftTime does not follow such writes until InitStamina runs again.
    /// </summary>
    public int Stamina
    {
        get;
        set;
    }

    public int MaxStamina
    {
        get;
        private set;
    }

    /// <summary>
    /// Seconds until the next stamina point; only InitStamina, UpdateStamina and AddStaminaLeftTime
    /// change it, so a Set that changes Stamina leaves it as it was until InitStamina is called
    /// again.
    /// </summary>
    public float StaminaLeftTime
    {
        get;
        private set;
    }

    public string UserCode
    {
        get;
        private set;
    }

    /// <summary>
    /// Home card id per oshimen, created lazily by ShowHomeCardId or the title user Set and never
    /// cleared, so entries from earlier responses remain unless overwritten.
    /// </summary>
    public Dictionary<GameUnit.Name, string> ShowHomeCardIdList
    {
        get;
        private set;
    }

    public string ShowHomeCardId
    {
        // A first read before any Set creates the dictionary with an empty entry for the current
        // oshimen; an oshimen with no entry reads as an empty card id.
        get
        {
            if (ShowHomeCardIdList == null)
            {
                ShowHomeCardIdList = new Dictionary<GameUnit.Name, string>();
                ShowHomeCardIdList[OshimenType] = string.Empty;
            }
            string cardId;
            return ShowHomeCardIdList.TryGetValue(OshimenType, out cardId) ? cardId : string.Empty;
        }
        // Writes under the current OshimenType only, so a card set after an oshimen change is
        // filed under the new oshimen.
        private set
        {
            if (ShowHomeCardIdList == null)
            {
                ShowHomeCardIdList = new Dictionary<GameUnit.Name, string>();
            }
            ShowHomeCardIdList[OshimenType] = value;
        }
    }

    public int LiveTicket
    {
        get;
        private set;
    }

    public int MaxLiveTicket
    {
        get;
        private set;
    }

    public int EventTicket
    {
        get;
        private set;
    }

    public int CarddassTicket
    {
        get;
        private set;
    }

    public int PremiumGachaTicket
    {
        get;
        private set;
    }

    public int PremiumTenPackGachaTicket
    {
        get;
        private set;
    }

    public int EventGachaTicket
    {
        get;
        private set;
    }

    public int PresentCount
    {
        get;
        private set;
    }


    public int FanClubPoint
    {
        get;
        private set;
    }

    public int DrifesPoint
    {
        get;
        private set;
    }

    public Purchase.ProductRank ProductRank
    {
        get;
        private set;
    }


    /// <summary>
    /// Server-given seconds; InitStamina takes it modulo StaminaRecoveryPerSecond to find the
    /// seconds left before the next point.
    /// </summary>
    public int StaminaRecoverySecond
    {
        get;
        private set;
    }
    /// <summary>
    /// スタミナ回復にかかる時間を表します
    /// </summary>
    public int StaminaRecoveryPerSecond
    {
        // Used as the seconds per stamina point; zero makes InitStamina and AddStaminaLeftTime
        // return early without touching StaminaLeftTime.
        get;
        private set;
    }


    public int PayProductCount
    {
        get;
        private set;
    }

    public int FreeProductCount
    {
        get;
        private set;
    }

    public int TotalProductCount
    {
        get;
        private set;
    }

    /// <summary>
    /// スタミナがマックスならtrue
    /// </summary>
    public bool IsMaxStamina
    {
        get
        {
            // Uses >= so a server value above MaxStamina also counts as full and stops local
            // recovery.
            return Stamina >= MaxStamina;
        }
    }

    public UnreadFlags UnreadFlags
    {
        get;
        private set;
    }

    /// <summary>
    /// Copies the profile from the title user response; stamina, ticket and point counters are not
    /// touched here and come from other overloads.
    /// </summary>
    public void Set(NwDataTitleGetUser.OutParameter.UserData userData)
    {
        NickName = userData.nick_name;
        CardCount = userData.card_count;
        // An oshimen id of 0 maps to 1, so this line never stores enum value 0; an id of 3 stays
        // 3.
        OshimenType = (GameUnit.Name)(userData.oshimen_id == 0 ? 1 : userData.oshimen_id);
        Level = userData.level;
        Exp = userData.exp;
        MaxExp = userData.max_exp;
        MaxStamina = userData.max_stamina;
        MaxLiveTicket = userData.max_live_ticket;
        ProductRank = (Purchase.ProductRank)userData.product_rank;
        UserCode = userData.user_code;
        // The map is kept across calls, so oshimen missing from a new list keep their earlier card
        // ids.
        if (ShowHomeCardIdList == null)
        {
            ShowHomeCardIdList = new Dictionary<GameUnit.Name, string>();
        }
        // With no list (or an empty one) from the server, one entry per enum member is built with ids 1..N and an
        // empty card id, assuming the enum values run 1..N in order; with 3 members that gives ids
        // 1, 2, 3.
        if (userData.home_illust_list == null || userData.home_illust_list.Length == 0)
        {
            var len = Enum.GetValues(typeof(GameUnit.Name)).Length;
            // The generated array is stored back into the response object, so the caller's
            // userData carries it afterward.
            userData.home_illust_list = new NwDataTitleGetUser.OutParameter.UserData.HomeIllust[len];
            for (int count = 0; count < len; count++)
            {
                userData.home_illust_list[count] = new NwDataTitleGetUser.OutParameter.UserData.HomeIllust();
                userData.home_illust_list[count].idol_id = count + 1;
                userData.home_illust_list[count].illust_card_id = string.Empty;
            }
        }
        // Later entries with the same idol_id overwrite earlier ones, and each id is cast straight
        // to the enum, so any int becomes a key.
        foreach (var homeIllust in userData.home_illust_list)
        {
            ShowHomeCardIdList[(GameUnit.Name)homeIllust.idol_id] = homeIllust.illust_card_id;
        }
    }

    public void Set(UnreadFlags unreadFlags)
    {
        this.UnreadFlags = unreadFlags;
    }

    /// <summary>
    /// Refreshes stamina and its timing but not StaminaLeftTime; the countdown keeps its old value
    /// until InitStamina runs.
    /// </summary>
    public void Set(NwDataHome.OutParameter.UserData userData)
    {
        CardCount = userData.card_count;
        PresentCount = userData.present_count;
        Stamina = userData.stamina;
        StaminaRecoverySecond = userData.stamina_recovery_second;
        StaminaRecoveryPerSecond = userData.stamina_recovery_per_second;
        LiveTicket = userData.live_ticket;
        FanClubPoint = userData.fan_club_point;
        CarddassTicket = userData.carddass_ticket;
        PremiumGachaTicket = userData.premium_ticket;
    }

    /// <summary>
    /// ホームの立ち絵を変更するときのセット処理
    /// </summary>
    public void Set(NwDataHomeChangeIllust.OutParameter illustData)
    {
        SetShowHomeIllustId(illustData.illust_card_id);
    }

    public void Set(NwDataPresentList.OutParameter userData)
    {
        PresentCount = userData.present_count;
    }

    /// <summary>
    /// Both present-claim overloads update the same counters; unlike the home response they leave
    /// stamina timing fields untouched.
    /// </summary>
    public void Set(NwDataPresentGetAll.OutParameter.UserData userData)
    {
        CardCount = userData.card_count;
        PresentCount = userData.present_count;
        FanClubPoint = userData.fan_club_point;
        Stamina = userData.stamina;
        LiveTicket = userData.live_ticket;
        CarddassTicket = userData.carddass_ticket;
        PremiumGachaTicket = userData.premium_ticket;
    }

    public void Set(NwDataPresentGet.OutParameter.UserData userData)
    {
        CardCount = userData.card_count;
        PresentCount = userData.present_count;
        FanClubPoint = userData.fan_club_point;
        Stamina = userData.stamina;
        LiveTicket = userData.live_ticket;
        CarddassTicket = userData.carddass_ticket;
        PremiumGachaTicket = userData.premium_ticket;
    }

    public void Set(NwDataLiveList.OutParameter.UserData userData)
    {
        Stamina = userData.stamina;
        StaminaRecoverySecond = userData.stamina_recovery_second;
        StaminaRecoveryPerSecond = userData.stamina_recovery_per_second;
        LiveTicket = userData.live_ticket;
        EventTicket = userData.event_ticket;
    }

    /// <summary>
    /// Replaces level and exp with the after values and also MaxStamina, which can change what
    /// IsMaxStamina reports.
    /// </summary>
    public void Set(NwDataLiveResult.OutParameter.UserData userData)
    {
        CardCount = userData.card_count;
        Level = userData.after_level;
        Exp = userData.after_exp;
        MaxExp = userData.after_max_exp;
        Stamina = userData.stamina;
        StaminaRecoverySecond = userData.stamina_recovery_second;
        StaminaRecoveryPerSecond = userData.stamina_recovery_per_second;
        LiveTicket = userData.live_ticket;
        MaxStamina = userData.max_stamina;
        FanClubPoint = userData.fan_club_point;
    }

    /// <summary>
    /// EventGachaTicket is zeroed rather than read from the response, here and in both gacha play
    /// overloads.
    /// </summary>
    public void Set(NwDataGachaList.OutParameter.UserData userData)
    {
        CarddassTicket = userData.carddass_ticket;
        PremiumGachaTicket = userData.premium_ticket;
        PremiumTenPackGachaTicket = userData.premium_ten_pack_ticket;
        EventGachaTicket = 0;
    }

    public void Set(NwDataGachaPlay.OutParameter.UserData userData)
    {
        CardCount = userData.card_count;
        CarddassTicket = userData.carddass_ticket;
        PremiumGachaTicket = userData.premium_ticket;
        PremiumTenPackGachaTicket = userData.premium_ten_pack_ticket;
        EventGachaTicket = 0;
    }

    /// <summary>
    /// Unlike the NwDataGachaPlay overload, leaves PremiumTenPackGachaTicket unchanged.
    /// </summary>
    public void Set(NwDataPurchasePlayGacha.OutParameter.UserData userData)
    {
        CardCount = userData.card_count;
        CarddassTicket = userData.carddass_ticket;
        PremiumGachaTicket = userData.premium_ticket;
        EventGachaTicket = 0;
    }

    /// <summary>
    /// カード一覧レスポンスを受け取った時のセット処理
    /// </summary>
    public void Set(NwDataCardList.OutParameter.UserData userData)
    {
        CardCount = userData.card_count;
    }

    /// <summary>
    /// カードのお気に入りを登録する処理
    /// </summary>
    public void Set(NwDataCardEntry.OutParameter.UserData userData)
    {
        CardCount = userData.card_count;
    }

    /// <summary>
    /// カードを解放するときのセット処理
    /// </summary>
    public void Set(NwDataCardRelease.OutParameter.UserData userData)
    {
        CardCount = userData.card_count;
        FanClubPoint = userData.fan_club_point;
        DrifesPoint = userData.dri_fes_point;
    }


    /// <summary>
    /// スキル強化確認画面用セット処理
    /// </summary>
    public void Set(NwDataCardEnhanceInfo.OutParameter.UserData userData)
    {
        FanClubPoint = userData.fan_club_point;
    }

    /// <summary>
    /// スキル強化用セット処理
    /// </summary>
    public void Set(NwDataCardEnhancePlay.OutParameter.UserData userData)
    {
        FanClubPoint = userData.fan_club_point;
    }

    /// <summary>
    /// 特性スキル強化確認用処理
    /// </summary>
    public void Set(NwDataCardEvolutionInfo.OutParameter.UserData userData)
    {
        FanClubPoint = userData.fan_club_point;
    }

    /// <summary>
    /// 特性スキル強化用処理
    /// </summary>
    public void Set(NwDataCardEvolutionPlay.OutParameter.UserData userData)
    {
        CardCount = userData.card_count;
        FanClubPoint = userData.fan_club_point;
    }

    /// <summary>
    /// スキル強化画面用セット処理
    /// </summary>
    public void Set(NwDataCardEnhanceSkillInfo.OutParameter.UserData userData)
    {
        FanClubPoint = userData.fan_club_point;
    }

    /// <summary>
    /// スキル強化用処理
    /// </summary>
    public void Set(NwDataCardEnhanceSkillPlay.OutParameter.UserData userData)
    {
        FanClubPoint = userData.fan_club_point;
    }

    /// <summary>
    /// 推しメン変更用Response処理
    /// </summary>
    public void Set(NwDataMyroomOshimenChange.OutParameter data)
    {
        // Same 0 to 1 mapping as the title user Set; afterward ShowHomeCardId reads the entry for
        // the new oshimen.
        OshimenType = (GameUnit.Name)(data.oshimen_id == 0 ? 1 : data.oshimen_id);
    }

    public void Set(NwDataLiveItemList.OutParameter.UserData userData)
    {
        Stamina = userData.stamina;
        StaminaRecoverySecond = userData.stamina_recovery_second;
        StaminaRecoveryPerSecond = userData.stamina_recovery_per_second;
    }

    public void Set(NwDataLiveUseItem.OutParameter.UserData userData)
    {
        Stamina = userData.after_stamina;
        StaminaRecoverySecond = userData.stamina_recovery_second;
        StaminaRecoveryPerSecond = userData.stamina_recovery_per_second;
    }

    public void Set(NwDataLiveEventInfo.OutParameter.UserData userData)
    {
        LiveTicket = userData.live_ticket;
        EventTicket = userData.event_ticket;
    }

    public void Set(NwDataShopList.OutParameter.UserData userData)
    {
        FanClubPoint = userData.fan_club_point;
    }
    /// <summary>
    /// The three purchase overloads only cast product_rank into the enum; an int outside the named
    /// values is stored as is.
    /// </summary>
    public void Set(NwDataPurchaseConfirm.OutParameter.UserData userData)
    {
        ProductRank = (Purchase.ProductRank)userData.product_rank;
    }

    public void Set(NwDataPurchaseGetProduct.OutParameter.UserData userData)
    {
        ProductRank = (Purchase.ProductRank)userData.product_rank;
    }

    public void Set(NwDataPurchaseItemList.OutParameter.UserData userData)
    {
        ProductRank = (Purchase.ProductRank)userData.product_rank;
    }

    public void Set(NwDataFriendGreeting.OutParameter.UserData userData)
    {
        FanClubPoint = userData.fan_club_point;
    }

    public void Set(NwDataExchangeShopBuy.OutParameter.UserData userData)
    {
        FanClubPoint = userData.fan_club_point;
        CarddassTicket = userData.carddass_ticket;
        PremiumGachaTicket = userData.premium_ticket;
    }

    public void Set(NwDataDressRewardExchange.OutParameter.UserData userData)
    {
        FanClubPoint = userData.fan_club_point;
        CarddassTicket = userData.carddass_ticket;
        PremiumGachaTicket = userData.premium_ticket;
    }

    /// <summary>
    /// ホーム画面表示の立ち絵IDをセットする
    /// </summary>
    public void SetShowHomeIllustId(string illustId)
    {
        // Null and empty both become string.Empty, stored under the current OshimenType through
        // the private setter.
        ShowHomeCardId = !string.IsNullOrEmpty(illustId) ? illustId : string.Empty;
    }

    /// <summary>
    /// スタミナの初期化
    /// </summary>
    public void InitStamina()
    {
        // With zero seconds per point the modulo below would divide by zero, so the timer is left
        // as it was.
        if (StaminaRecoveryPerSecond == 0)
        {
            return;
        }
        if (IsMaxStamina)
        {
            StaminaLeftTime = 0;
            return;
        }
        // Example: 1000 recovery seconds with 300 per point gives 1000 % 300 = 100 seconds to the
        // next point; 900 gives 0, which the branch below replaces with a full 300.
        StaminaLeftTime = StaminaRecoverySecond % StaminaRecoveryPerSecond;
        if (StaminaLeftTime == 0)
        {
            //最大値からの計算で余り0の時は最大値に回復時間
            StaminaLeftTime = StaminaRecoveryPerSecond;
        }
    }

    /// <summary>
    /// スタミナの更新
    /// </summary>
    public void UpdateStamina()
    {
        if (IsMaxStamina)
        {
            //スタミナマックスの時は回復処理していない
            return;
        }

        // Time.deltaTime is the last frame's duration, so calling this once per frame counts the
        // timer down in real seconds.
        StaminaLeftTime -= Time.deltaTime;
        // One point is added per call and the negative remainder carries into the next interval:
        // 0.1 left with a 0.3 frame gives -0.2, stamina +1, then 299.8 left at 300 per point.
        if (StaminaLeftTime < 0)
        {
            //回復したらスタミナ増やす
            Stamina += 1;
            // Reaching the maximum clamps stamina and parks the timer at 0, so later calls return
            // at the first check.
            if (IsMaxStamina)
            {
                Stamina = MaxStamina;
                StaminaLeftTime = 0;
                return;
            }
            //次の回復までの時間を加算する
            StaminaLeftTime += StaminaRecoveryPerSecond;
        }
    }

    /// <summary>
    /// スタミナの残り時間を加算
    /// </summary>
    public void AddStaminaLeftTime(int addTime)
    {
        if (StaminaRecoveryPerSecond == 0)
        {
            return;
        }
        if (IsMaxStamina)
        {
            return;
        }
        // Example at 300 per point with 100 left: adding 350 gives 350 / 300 = 1 point and 100 -
        // 350 % 300 = 50 left; adding 80 takes the else branch and leaves 20.
        if (addTime > StaminaLeftTime)
        {
            Stamina += addTime / StaminaRecoveryPerSecond;
            // Points past the maximum are dropped by clamping, and the timer stops at 0.
            if (IsMaxStamina)
            {
                //スタミナマックスの時は回復処理していない
                Stamina = MaxStamina;
                StaminaLeftTime = 0;
                return;
            }
            StaminaLeftTime -= addTime % StaminaRecoveryPerSecond;
        }
        else
        {
            StaminaLeftTime -= addTime;
        }
    }

}
