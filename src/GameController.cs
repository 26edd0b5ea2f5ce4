/*
 * Drives game-wide startup and per-frame upkeep as a singleton behaviour. Awake picks the frame
 * rate from a spec check and initialises text, and Start starts tracking, creates the tips popup
 * and sets IsReady, which WaitForReady polls. Stamina is updated every frame, reinitialised when
 * its recovery interval changes, and credited with the time spent paused. The OpenMailer overloads
 * fill support mail templates with user and device data and open them as a mailto link.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using MonoBehaviourExtension;
using VELBEVEX.Network;

/////////////////////////////////////////////////////////////////////
// ゲーム全体をコントロールするクラス
/////////////////////////////////////////////////////////////////////
public class GameController : SingletonMonoBehaviour<GameController>
{
    [SerializeField]
    int partytrackIOSAppId;

    [SerializeField]
    string partytrackIOSAppKey;

    [SerializeField]
    int partytrackAndroidAppId;

    [SerializeField]
    string partytrackAndroidAppKey;

    /// <summary>
    /// ポップアップのPrefab.
    /// </summary>
    [SerializeField]
    GameObject tipsPrefab = null;

    /// <summary>
    /// ポップアップのオブジェクト.
    /// </summary>
    GameObject tipsWindow = null;

    /// <summary>
    /// Set when the app pauses; on resume the seconds elapsed since then are credited to stamina.
    /// </summary>
    DateTime resumeTime;

    public static bool IsReady
    {
        get;
        set;
    }

    protected override void Awake()
    {
        base.Awake();
        // Reset here so WaitForReady callers wait until Start has run.
        IsReady = false;
        Application.targetFrameRate = PerformanceChecker.IsHighSpec()
                                    ? GameMaster.Config.frameRateForHighSpec
                                    : GameMaster.Config.frameRateForLowSpec;
        VELBEVEX.TextManager.Initialize();
    }

    void Start()
    {
        Partytrack.start(partytrackAndroidAppId, partytrackAndroidAppKey);

        // Instantiates the prefab only when no window exists yet; SetParent with false keeps the
        // window's local transform under this object.
        this.tipsWindow = this.tipsWindow ?? Instantiate(this.tipsPrefab);
        this.tipsWindow.transform.SetParent(transform, false);

        // NOTE: ゲームのスペックチェック等が終わった処理.
        IsReady = true;

        // Polls the recovery interval every frame and reinitialises stamina whenever its value
        // changes.
        this.ObserveEveryValueChanged(_ => GameData.Instance.UserData.StaminaRecoverySecond)
            .Subscribe((v) => GameData.Instance.UserData.InitStamina());
    }

    void Update()
    {
        GameData.Instance.UserData.UpdateStamina();
    }

    /// <summary>
    /// Coroutine that yields one frame at a time until Start sets IsReady.
    /// </summary>
    public static System.Collections.IEnumerator WaitForReady()
    {
        while (!IsReady) yield return null;
    }

    public void Delay(int frame, Action delayAction)
    {
        this.DelayFrame(frame, delayAction);
    }

    public void OpenMailer()
    {
        StringBundleData data = GameData.Instance.DefaultAsset.GetData<StringBundleData>();
        var email = data.SupportMailAddress;
        var subject = data.SupportMailSubject;
        // Template placeholders {0} to {3} are nickname, user id, device name and OS version;
        // string.Format throws if the template uses a higher index.
        var body = string.Format(data.SupportMailBody,
            GameData.Instance.UserData.NickName,
            VELBEVEX.Network.NetworkSetting.Instance.Auth.UserId,
            VELBEVEX.Network.NetworkSetting.Instance.Auth.DeviceName,
            VELBEVEX.Network.NetworkSetting.Instance.Auth.OSVersion);
        OpenMailer(email, subject, body);
    }

    public void OpenMailer(string errorTime, string errorCode)
    {
        StringBundleData data = GameData.Instance.DefaultAsset.GetData<StringBundleData>();
        var email = data.SupportMailAddress;
        var subject = data.SupportMailSubject;
        // Same fields as the support mail, plus the error time as {4} and the error code as {5}.
        var body = string.Format(data.ErrorMailBody,
            GameData.Instance.UserData.NickName,
            VELBEVEX.Network.NetworkSetting.Instance.Auth.UserId,
            VELBEVEX.Network.NetworkSetting.Instance.Auth.DeviceName,
            VELBEVEX.Network.NetworkSetting.Instance.Auth.OSVersion,
            errorTime, errorCode);
        OpenMailer(email, subject, body);
    }

    void OpenMailer(string email, string subject, string body)
    {
        // Percent-encodes subject and body so spaces, & and ? inside them cannot break the mailto
        // query; the address is inserted as given.
        body = System.Uri.EscapeDataString(body);
        subject = System.Uri.EscapeDataString(subject);
        var url = "mailto:" + email + "?subject=" + subject + "&body=" + body;
        Application.OpenURL(url);
    }

    /// <summary>
    /// Unityの描画時間を設定.
    /// </summary>
    public void SetFixedTime()
    {
        // Sets the physics step: 0.02 s gives 50 fixed updates per second, 0.04 s gives 25.
        if (UserDataLoader.SaveData.IsHighQuality)
            Time.fixedDeltaTime = 0.02f;
        else
            Time.fixedDeltaTime = 0.04f;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (LoginController.IsGetUserInfo)
        {
            // Only whole seconds are credited, so a 90.7 s pause adds 90; nothing is tracked
            // before user info has been fetched.
            if (!pauseStatus)
                GameData.Instance.UserData.AddStaminaLeftTime((int)(DateTime.Now - resumeTime).TotalSeconds);
            else
                resumeTime = DateTime.Now;
        }
    }
}
