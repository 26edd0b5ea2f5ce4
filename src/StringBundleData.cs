/*
 * Holds per-platform text and links as a Unity asset. It covers a policy version number with iOS
 * and Android policy texts, and store and review links for each platform. It also holds support
 * and debug mail addresses, a mail subject and mail bodies, settlement and transaction texts for
 * each platform, and a gacha shop text. Every value is read-only in this code.
 */
using UnityEngine;

public class StringBundleData : ScriptableObject
{
    [SerializeField]
    private int acceptableUsePolicyVersion;
    public int AcceptableUsePolicyVersion { get { return this.acceptableUsePolicyVersion; } }

    /// <summary>
    /// Multiline(30) makes the inspector show a 30-line text box for the policy text; it does not
    /// limit the stored string.
    /// </summary>
    [Multiline(30)]
    [SerializeField]
    private string acceptableUsePolicyIOS;
    public string AcceptableUsePolicyIOS { get { return this.acceptableUsePolicyIOS; } }

    [Multiline(30)]
    [SerializeField]
    private string acceptableUsePolicyAndroid;
    public string AcceptableUsePolicyAndroid { get { return this.acceptableUsePolicyAndroid; } }
    
    [SerializeField]
    private string storeUrlIOS;
    public string StoreUrlIOS { get { return this.storeUrlIOS; } }

    [SerializeField]
    private string storeReviewUrlIOS;
    public string StoreReviewUrlIOS { get { return this.storeReviewUrlIOS; } }

    [SerializeField]
    private string storeUrlAndroid;
    public string StoreUrlAndroid { get { return this.storeUrlAndroid; } }

    [SerializeField]
    private string storeReviewUrlAndroid;
    public string StoreReviewUrlAndroid { get { return this.storeReviewUrlAndroid; } }

    [SerializeField]
    private string debugSupportMailAddress;
    public string DebugSupportMailAddress { get { return this.debugSupportMailAddress; } }

    [SerializeField]
    private string supportMailAddress;
    public string SupportMailAddress { get { return this.supportMailAddress; } }

    [SerializeField]
    private string supportMailSubject;
    public string SupportMailSubject { get { return this.supportMailSubject; } }

    /// <summary>
    /// Multiline with no count gives a smaller default box in the inspector; the string can still
    /// hold any number of lines.
    /// </summary>
    [SerializeField, Multiline]
    private string supportMailBody;
    public string SupportMailBody { get { return this.supportMailBody; } }

    [SerializeField, Multiline]
    private string errorMailBody;
    public string ErrorMailBody { get { return this.errorMailBody; } }

    [Multiline]
    [SerializeField]
    private string fundSettlementIOS;
    public string FundSettlementIOS { get { return this.fundSettlementIOS; } }

    [Multiline]
    [SerializeField]
    private string fundSettlementAndroid;
    public string FundSettlementAndroid { get { return this.fundSettlementAndroid; } }

    /// <summary>
    /// The property keeps the field's spelling, SpecifiedTrancations, so any lookup by name must
    /// use it as written.
    /// </summary>
    [SerializeField, Multiline]
    private string specifiedTrancationsIOS;
    public string SpecifiedTrancationsIOS { get { return this.specifiedTrancationsIOS; } }

    [Multiline]
    [SerializeField]
    private string specifiedTrancationsAndroid;
    public string SpecifiedTrancationsAndroid { get { return this.specifiedTrancationsAndroid; } }

    [SerializeField, Multiline]
    private string gachaShopConsiderations;
    public string GachaShopConsiderations { get { return this.gachaShopConsiderations; } }
}
