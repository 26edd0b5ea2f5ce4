/*
 * Keeps the menu header in sync with the user data singleton. After login initialization finishes,
 * it watches name, level, currency counts, stamina, experience and stamina refill time through
 * ObserveEveryValueChanged, which checks each value every frame. Each change is pushed into number
 * sprites, gauges and comma images. Stamina changes set the gauge fill, swap in the over-max
 * counter, show or hide the refill countdown, and let the Flash animation run only at full
 * stamina. The purchase button opens the item purchase list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using CRI.Adx2;
using VELBEVEX;

public class MenuHeader : MonoBehaviour {
	#region Serializable
	[SerializeField] private Image actionGauge;
	[SerializeField] private Animator actionGaugeAnime;
	[SerializeField] private NumberSprites curActionNum;
	[SerializeField] private NumberSprites maxActionNum;
	[SerializeField] private NumberSprites overMaxCurActionNum;
	[SerializeField] private GameObject timeRoot;
	[SerializeField] private NumberSprites timeMin;
	[SerializeField] private NumberSprites timeSec;

	[SerializeField] private Image expGauge;
	[SerializeField] private NumberSpriteController expNum;
	
	[SerializeField] private Text userName;
	[SerializeField] private NumberSprites level;
	[SerializeField] private NumberSprites fcPoint;
	[SerializeField] private NumberSprites ticket;
	[SerializeField] private NumberSprites carddassCount;
	[SerializeField] private Image[] fcPointComma;
	[SerializeField] private Image[] ticketComma;
	[SerializeField] private Image[] carddassCountComma;

	[SerializeField] private Button itemPurchaseButton;
	[SerializeField] private ItemPurchase itemPurchase;

	[SerializeField] private Button debugStaminaButton;
	#endregion Serializable

	#region MonoBehaviour functions
	private IEnumerator Start () {
		// Waits for login initialization so the user data is populated before the observers read
		// it.
		yield return StartCoroutine(LoginController.WaitForInitialize());

		userName.text = SingletonClass<GameData>.Instance.UserData.NickName;

		Init();
	}
	#endregion MonoBehaviour functions

	#region private functions
	private void Init()
	{
		this.ObserveEveryValueChanged(_ => SingletonClass<GameData>.Instance.UserData.NickName).Subscribe(v => {
			userName.text = v;
		});
		this.ObserveEveryValueChanged(_ => SingletonClass<GameData>.Instance.UserData.Level).Subscribe(v => {
			level.SetScore(v);
		});
		this.ObserveEveryValueChanged(_ => SingletonClass<GameData>.Instance.UserData.FanClubPoint).Subscribe(v => {
			fcPoint.SetScore(v);
			fcPoint.SkipCountAnimation();
			SetComma(fcPoint.Digit, fcPointComma);
		});
		this.ObserveEveryValueChanged(_ => SingletonClass<GameData>.Instance.UserData.CarddassTicket).Subscribe(v => {
			carddassCount.SetScore(v);
			carddassCount.SkipCountAnimation();
			SetComma(carddassCount.Digit, carddassCountComma);
		});
		this.ObserveEveryValueChanged(_ => SingletonClass<GameData>.Instance.UserData.PremiumGachaTicket).Subscribe(v => {
			ticket.SetScore(v);
			ticket.SkipCountAnimation();
			SetComma(ticket.Digit, ticketComma);
		});
		this.ObserveEveryValueChanged(_ => SingletonClass<GameData>.Instance.UserData.MaxStamina).Subscribe(v => {
			maxActionNum.SetScore(v);
		});
		this.ObserveEveryValueChanged(_ => SingletonClass<GameData>.Instance.UserData.Stamina).Subscribe(v => {
			// The fill is stamina over max. For example, 120/100 gives 1.2, which switches to the
			// over-max counter, while 40/100 fills 0.4 and shows the refill countdown.
			var gauge = (float)v / (float)SingletonClass<GameData>.Instance.UserData.MaxStamina;
			this.actionGauge.fillAmount = gauge;
			this.actionGaugeAnime.enabled = false;
			this.UpdateGaugeAnime();
			this.timeRoot.SetActive((v < SingletonClass<GameData>.Instance.UserData.MaxStamina));
			if (gauge > 1.0f) {
				this.overMaxCurActionNum.gameObject.SetActive(true);
				this.curActionNum.gameObject.SetActive(false);
				this.overMaxCurActionNum.SetScore(v);
			}else {
				this.curActionNum.gameObject.SetActive(true);
				this.overMaxCurActionNum.gameObject.SetActive(false);
				this.curActionNum.SetScore(v);
			}
		});
		this.ObserveEveryValueChanged(_ => SingletonClass<GameData>.Instance.UserData.Exp).Subscribe(v => {
			// The gauge fills by Exp/MaxExp and the number shows experience remaining; for
			// example, 300 of 500 fills 0.6 and shows 200.
			var gauge = (float)v / (float)SingletonClass<GameData>.Instance.UserData.MaxExp;
			this.expGauge.fillAmount = gauge;
			var num = SingletonClass<GameData>.Instance.UserData.MaxExp - SingletonClass<GameData>.Instance.UserData.Exp;
			expNum.SetSprite(num, false, false);
		});
		// Casting to int makes this fire once per whole-second change rather than on every
		// fractional change.
		this.ObserveEveryValueChanged(_ => (int)SingletonClass<GameData>.Instance.UserData.StaminaLeftTime).Subscribe(v => {
			// At full stamina the countdown is hidden here; below full, its visibility is set by
			// the stamina observer.
			if (SingletonClass<GameData>.Instance.UserData.MaxStamina <= SingletonClass<GameData>.Instance.UserData.Stamina) {
				timeRoot.SetActive(false);
			}
			this.SetLeftTime(v);
			this.UpdateGaugeAnime();
		});

		this.itemPurchaseButton.OnClickAsObservable().Subscribe(_ => {
			itemPurchase.SetPurchaseItemList(()=>{});
		}).AddTo(gameObject);
	}

	/// <summary>
	/// ゲージアニメーションの更新
	/// </summary>
	private void UpdateGaugeAnime()
	{
		// At full stamina Flash plays continuously. Below full, the animator is rewound to frame 0
		// and advanced once by a tiny Update so that pose applies, then disabled to freeze the
		// gauge.
		if (SingletonClass<GameData>.Instance.UserData.MaxStamina <= SingletonClass<GameData>.Instance.UserData.Stamina) {
			this.actionGaugeAnime.enabled = true;
			this.actionGaugeAnime.Play("Flash");
		}else {
			this.actionGaugeAnime.enabled = true;
			this.actionGaugeAnime.Play("Flash", 0, 0);
			this.actionGaugeAnime.Update(0.001f);
			this.actionGaugeAnime.enabled = false;
		}
	}
	/// <summary>
	/// 残り時間の設定
	/// </summary>
	/// <param name="v">残り秒数</param>
	private void SetLeftTime(int v)
	{
		// For example, 125 seconds shows 2 minutes and 5 seconds.
		timeMin.SetScore(v / 60);
		timeSec.SetScore(v % 60);
	}
	
	/// <summary>
	/// 桁数によってコンマを表示
	/// </summary>
	/// <param name="digit">Digit.</param>
	private void SetComma(int digit, Image[] comma) {

		for(int i = 0; i < comma.Length; i++) {
			// One comma per full group of three digits beyond the first: 4 digits gives (4-1)/3 =
			// 1 comma, 7 digits gives 2, and 3 digits gives 0.
			comma[i].gameObject.SetActive(i < (digit - 1) / 3);
		}
	}
	#endregion private functions
}
