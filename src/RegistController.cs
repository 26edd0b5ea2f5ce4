/*
 * Collects up to five serial codes, shows them as formatted rows in a scroll view, and sends them
 * together in one card-entry command. Codes enter through SetSerialCode, which checks for
 * duplicates and the pattern, and leave through DeleteSerialFromList. A per-frame subscription in
 * Start adds missing rows whenever codeList and inputSerialList differ in count. Sending runs
 * RegistCard, then CardRegistFinish, then SucceededEvent, which either plays the card-get
 * animation before RegistCardResult or shows the result popup directly. IsBusy is set while
 * sending and cleared on each path that ends with SerialListClear and FinishRegist.
 */
using VELBEVEX;
using VELBEVEX.Network;


using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UniLinq;

using UniRx;
using UniRx.Triggers;

using UnityEngine;
using UnityEngine.UI;



public class RegistController : MenuObject
{
	#region serializeFeild
	/// <summary>シリアル文字列の正規表現に使用するパターン </summary>
	[SerializeField]
	private string pattern = "[a-zA-Z0-9]{16}";
	/// <summary>入力切り替えボタン</summary>
	[SerializeField]
	private Button inputChangeButton;
	/// <summary> シリアルを表示するプレハブ</summary>
	[SerializeField]
	private InputSerialController inputSerialPrefab;
	/// <summary> スクロールビュー</summary>
	[SerializeField]
	private ScrollRect scrollView;
	/// <summary>スクロールビュー表示 切り替えボタン</summary>
	[SerializeField]
	private Button viewButton;
	/// <summary>共通 登録キャンバス</summary>
	[SerializeField]
	private GameObject registCommonCanvas;
	/// <summary> Qrコード登録キャンバス</summary>
	[SerializeField]
	private GameObject qrCode;
	/// <summary> カードシリアルコード登録キャンバス</summary>
	[SerializeField]
	private GameObject serialCode;
	/// <summary> 送信ボタン</summary>
	[SerializeField]
	private Button sendButton;
	/// <summary> 登録の文字画像</summary>
	[SerializeField]
	private Sprite registTextImage;
	/// <summary>閉じるの文字画像</summary>
	[SerializeField]
	private Sprite closeTextImage;
	/// <summary> カード取得演出コントローラー</summary>
	[SerializeField]
	private CardGetAnimationController cardGetAnimation;
	/// <summary>  取得報酬表示のプレハブ </summary>
	[SerializeField]
	private RegistRewardInfo rewardInfoPrefab;
	/// <summary> 選択シリアルの配列 </summary>
	private List<string> codeList = new List<string>();
	/// <summary>  正規表現</summary>
	private Regex regex;
	#endregion serializeFeild
	/// <summary> シリアルの表示バーのリスト </summary>
	private List<InputSerialController> inputSerialList = new List<InputSerialController>();
	/// <summary> シリアルの最大登録数 </summary>
	private const int maxRegistNum = 5;
	/// <summary> シリアルの文字列の長さ </summary>
	private const int serialCodeLength = 16;
	/// <summary> ViewListが表示状態かどうか</summary>
	private bool isView = true;
	/// <summary>取得報酬表示の変数 </summary>
	private RegistRewardInfo rewardInfoPopup;

	/// <summary>
	/// Reused across retries through ?? in RegistCard and set to null once CardRegistFinish handles
	/// a result, so the next send after completion builds a new command.
	/// </summary>
	private VELBEVEX.Network.NwCmdCardEntry nwCardEntry;

	/// <summary>
	/// Holds the last command error because CardRegistFinish takes no arguments and must tell
	/// success from failure; the retry button clears it before resending.
	/// </summary>
	private NetworkError nwError;

	/// <summary>登録完了時に行う処理のAction</summary>
	public Action FinishRegist { private get; set; }
	/// <summary>文字列の長さを返すプロパティ</summary>
	public int SerialCodeLength

	{
		get { return serialCodeLength; }
	}
	/// <summary>これ以上の登録を受け付けられるかを判断するプロパティ</summary>
	public bool IsMaxInput
	{
		// Equality is enough: codeList only grows in SetSerialCode, which refuses once this is
		// true, so the count stops at five.
		get { return this.codeList.Count == maxRegistNum; }
	}
	/// <summary>送信中かどうか</summary>
	public bool IsBusy { get; set; }

	/// <summary>
	/// Restores the menu background that OnEnable hides.
	/// </summary>
	public override void OnReturn()
	{
		if (Menu.Instance.BackGroundController != null)
		{
			Menu.Instance.BackGroundController.gameObject.SetActive(true);
		}
	}

	#region Monobehaviour関数
	private void OnEnable()
	{
		// Hides the shared background, header and home button and clears the title while this
		// screen is shown; InputChange and the result flow turn them back on for the serial-code
		// view.
		SingletonMonoBehaviour<Menu>.Instance.BackGroundController.gameObject.SetActive(false);
		SingletonMonoBehaviour<Menu>.Instance.Header.gameObject.SetActive(false);
		SingletonMonoBehaviour<Menu>.Instance.SetHomeButton(false);
		SingletonMonoBehaviour<Menu>.Instance.SetTitleSprite(null);
		SingletonMonoBehaviour<Menu>.Instance.BackGroundController.gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		// Rows are destroyed here explicitly; entries whose objects are already gone compare equal
		// to null in Unity and are skipped.
		for (int i = 0; i < this.inputSerialList.Count; i++)
		{
			if (this.inputSerialList[i] != null)
			{
				Destroy(this.inputSerialList[i].gameObject);
			}
		}
		this.inputSerialList.Clear();
	}

	// Use this for initialization
	void Start()
	{

		// Assigned to the inherited inAnimeEndEvent; it waits for the first frame where Menu is
		// not busy, opens the card-registration manual, and Take(1) ends the wait.
		inAnimeEndEvent = () =>
		{
			this.UpdateAsObservable().Where(_ => { return !Menu.IsBusy; }).Take(1).Subscribe(_ =>
			{
				SingletonMonoBehaviour<Manual.ManualManager>.Instance.Show(Manual.ManualType.CardRegist, () =>
				{
					return;
				});
			});
		};

		this.UpdateAsObservable().Subscribe(_ =>
		{
			if (this.codeList.Count != this.inputSerialList.Count)
			{
				// Drops rows whose objects have been destroyed before any missing ones are added.
				this.inputSerialList.RemoveAll((serial) =>
				{
					return serial == null;
				});
				string serialFormat = "{0}  {1}  {2}  {3}";


				foreach (string code in this.codeList)
				{
					int selialPartNum = 4;
					string[] serialSplit = new string[selialPartNum];

					for (int i = 0; i < selialPartNum; i++)
					{
						// Splits the code into four 4-character groups: for ABCD1234EFGH5678, i =
						// 2 takes Substring(8, 4) = EFGH, and the format joins the groups as ABCD
						// 1234  EFGH  5678. selialPartNum is used both as the group count and as
						// the group length.
						serialSplit[i] = code.Substring(i * selialPartNum, selialPartNum);
					}
					string customCode = string.Format(serialFormat, serialSplit);

					// A code that already has a row, matched by its formatted text, is skipped, so
					// only new codes get a row.
					if (this.inputSerialList.FirstOrDefault(serial => serial.InputSerial == customCode) != null)
					{
						continue;
					}
					InputSerialController _serial = Instantiate(inputSerialPrefab);
					_serial.SetText(this, customCode);
					// Passing false keeps the prefab's local layout under the scroll content.
					_serial.transform.SetParent(this.scrollView.content.transform, false);
					this.inputSerialList.Add(_serial);
				}
			}

			// isView is toggled by viewButton and reapplied here every frame; both buttons are
			// enabled only while at least one code is queued.
			this.scrollView.gameObject.SetActive(this.isView);
			if (this.codeList.Count > 0)
			{
				this.viewButton.interactable = true;
				this.sendButton.interactable = true;
			}
			else
			{
				this.viewButton.interactable = false;
				this.sendButton.interactable = false;
			}
		});


		// Fires when codeList.Count changes to five and offers to send the full list. Cancelling
		// starts a one-shot wait: FinishRegist runs as soon as a code is removed, while TakeWhile
		// ends the wait without calling it if the list is emptied first.
		this.ObserveEveryValueChanged(_ => this.codeList.Count).Where(cnt => { return IsMaxInput; })
			.Subscribe(cnt =>
			{
				PopupWindow window = PopupWindowManager.Open(TextManager.Get(TextType.CardRegist.MaxRegistConfirm),
						() =>
						{
							RegistCard();
						},
						() =>
						{
							this.UpdateAsObservable().TakeWhile(unit => { return this.codeList.Count > 0; }).Where(unit => { return !IsMaxInput; }).Take(1).Subscribe(unit =>
							{
								FinishRegist();
							});
						}, buttonSpriteType: PopupWindow.ButtonSpriteType.Close);
				window.SetButtonSprite(0, registTextImage, PopupWindow.ButtonType.Decision);
				window.SetButtonSprite(1, closeTextImage, PopupWindow.ButtonType.Cancel);
			}).AddTo(this.gameObject);

		this.sendButton.OnClickAsObservable().Subscribe(_ =>
		{
			string message = string.Empty;

			int i;
			for (i = 0; i < this.inputSerialList.Count; i++)
			{
				// The confirmation body lists each row's formatted text in uppercase, one per
				// line.
				message += this.inputSerialList[i].InputSerial.ToUpper() + "\n";
			}

			// Two or fewer codes use the Normal size, and three to five use Small.
			PopupWindow.SizeType sizeType = this.codeList.Count <= 2 ? PopupWindow.SizeType.Normal : PopupWindow.SizeType.Small;

			PopupWindowManager.Open(string.Format(TextManager.Get(TextType.CardRegist.RegistConfirm), message, this.codeList.Count),
				() =>
				{
					RegistCard();
				},
				() =>
				{
					// Cancelling leaves the list untouched.
					return;
				}, null, PopupWindow.ButtonSpriteType.Selection, sizeType);
		}).AddTo(this.gameObject);

		this.viewButton.OnClickAsObservable().TakeUntilDestroy(this.gameObject).Subscribe(_ =>
		{
			this.isView = !this.isView;
		}).AddTo(this.gameObject);

		// While WaitingForReview is set, the button that switches between QR and serial input is
		// hidden.
		if (SingletonClass<GameData>.Instance.StateKeyList[GameData.StateKey.WaitingForReview])
		{
			this.inputChangeButton.gameObject.SetActive(false);
		}
		else
		{
			this.inputChangeButton.gameObject.SetActive(true);
		}

		// Switching input is ignored while a send is in progress.
		this.inputChangeButton.OnClickAsObservable().Where(_ => { return !this.IsBusy; }).Subscribe(_ =>
		{
			this.InputChange();
		}).AddTo(this.gameObject);
	}
	#endregion

	#region Public methods

	public override void SetBackGround(MenuBackGroundController bgController)
	{
		bgController.SetChildren(BgObjects);
		bgController.SetTexture(BgTexture);
	}

	public override bool MoveHome()
	{
		// Re-shows the background that OnEnable hid before the menu moves home.
		SingletonMonoBehaviour<Menu>.Instance.BackGroundController.gameObject.SetActive(true);
		return true;
	}

	/// <summary>
	/// シリアルコードをリストに追加する
	/// </summary>
	/// <param name="serialCode">シリアル番号</param>
	/// <param name="errorEvent">リストに登録済みのシリアルを打ち込もうとしたときのイベント</param>
	/// <returns>追加したかどうか</returns>
	public bool SetSerialCode(string serialCode, Action errorEvent = null)
	{
		// Checks run in order: full list, duplicate, then pattern; only the duplicate popup
		// receives errorEvent.
		if (IsMaxInput)
		{
			return false;
		}

		// The duplicate check compares the exact string as given; RegistByUserInput uppercases the
		// code before calling.
		if (this.codeList.Contains(serialCode))
		{
			PopupWindowManager.Open(TextManager.Get(TextType.CardRegist.AlreadyRegist), errorEvent, buttonSpriteType: PopupWindow.ButtonSpriteType.Close);
			return false;
		}

		// The Regex is built on first use and cached, so later changes to pattern are not picked
		// up; IgnoreCase lets lowercase codes pass.
		this.regex = this.regex ?? new Regex(this.pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);

		if (!this.regex.IsMatch(serialCode))
		{
			PopupWindowManager.Open(TextManager.Get(TextType.CardRegist.UseDishonestString), null, buttonSpriteType: PopupWindow.ButtonSpriteType.Close);
			return false;
		}
		// The new count is picked up by Start's subscriptions on the next frame, which add a row
		// and, at five, offer to send.
		this.codeList.Add(serialCode);
		return true;
	}

	/// <summary>
	/// リストからシリアルを削除する
	/// </summary>
	/// <param name="serial">削除するシリアル</param>
	public void DeleteSerialFromList(string serial)
	{
		// A serial not in the list is ignored; Remove drops only the first equal entry.
		if (this.codeList.Contains(serial))
		{
			this.codeList.Remove(serial);
		}
	}

	/// <summary>
	/// 登録一連の流れ
	/// </summary>
	public void RegistCard()
	{
		// IsBusy blocks input switching here and the register button on the typing screen until a
		// completion path clears it.
		IsBusy = true;
		this.nwCardEntry = this.nwCardEntry ?? new NwCmdCardEntry();
		// Every queued code goes out in the single command.
		this.nwCardEntry.Data.InParam.codes = this.codeList;
		VELBEVEX.Network.NetworkManager.ExecCmd(this.nwCardEntry,
			err => 
			{
				// Stored so that CardRegistFinish can read the outcome both when called directly
				// and when passed as the callback to NwErrorProcess.Analyze.
				this.nwError = err;
				if (nwError == null)
				{
					/// 結果表示
					this.CardRegistFinish();
				}
				else 
				{
					VELBEVEX.Network.NwErrorProcess.Analyze(err, CardRegistFinish);
				}
			});
		return;
	}
	#endregion
	#region Private methods
	/// <summary>
	/// カードの入力切替処理
	/// </summary>
	private void InputChange()
	{
		// The serial view shows the menu background, header and title, while the QR view hides
		// them; if neither object is active, nothing changes.
		if (this.qrCode.activeSelf)
		{
			this.qrCode.SetActive(false);
			this.serialCode.SetActive(true);
			Menu.Instance.BackGroundController.gameObject.SetActive(true);
			Menu.Instance.Header.gameObject.SetActive(true);
			Menu.Instance.SetTitleSprite(this.TitleSprite);
		}
		else if (this.serialCode.activeSelf)
		{
			this.serialCode.SetActive(false);
			this.qrCode.SetActive(true);
			Menu.Instance.BackGroundController.gameObject.SetActive(false);
			Menu.Instance.Header.gameObject.SetActive(false);
			Menu.Instance.SetTitleSprite(null);
		}
	}

	private void CardRegistFinish()
	{
		if (this.nwError == null)
		{
			List<CardOverAllData> getCardList = new List<CardOverAllData>();
			// total_card_count is read before UserData.Set stores the returned user data.
			int totalCardCount = this.nwCardEntry.Data.OutParam.user_data.total_card_count;
			SingletonClass<GameData>.Instance.UserData.Set(this.nwCardEntry.Data.OutParam.user_data);
			NwDataCardEntry.OutParameter.Regist[] registList = this.nwCardEntry.Data.OutParam.regist_list;
			NwDataCardEntry.OutParameter.GetCard[] getCardArray = this.nwCardEntry.Data.OutParam.get_card_list;
			// Each returned card is added to CardDataManager, copied into a new CardOverAllData,
			// and has its base data and normal sprites loaded; an empty result means
			// SucceededEvent skips the animation.
			foreach (NwDataCardEntry.OutParameter.GetCard nwCardData in getCardArray)
			{
				CardOverAllData valueData = SingletonClass<CardDataManager>.Instance.AddValueData(nwCardData);
				CardOverAllData data = new CardOverAllData(valueData);
				SingletonClass<CardDataManager>.Instance.LoadBaseData(data);
				SingletonClass<CardDataManager>.Instance.LoadNormalSprites(data);
				getCardList.Add(data);
			}

			// カードが増えてるのにダウンロードしてない場合は一旦ダウンロードする
			if (totalCardCount != SingletonClass<CardDataManager>.Instance.TotalCardCount())
			{
				// All cards are refreshed only when the server total differs from the local count
				// and at least one entry has status_code 2; SucceededEvent then runs in the
				// refresh callback.
				if (registList.Count(regist => regist.status_code == 2) > 0)
				{
					SingletonClass<CardDataManager>.Instance.RefreshAllCards(() =>
					{
						this.SucceededEvent(getCardList, registList);
					});
					// The command is cleared on both the early-return and normal paths, so the
					// next send builds a new one.
					this.nwCardEntry = null;
					return;
				}
			}

			this.SucceededEvent(getCardList, registList);
			this.nwCardEntry = null;
		}
		else 
		{
			/// リトライするか聞く
			var popup = PopupWindowManager.Open(TextManager.Get(TextType.RegistResult.RegistNetworkError),
			() => 
			{
				// Retry clears the stored error and resends the same codeList.
				nwError = null;
				RegistCard();
			},
			() =>
			{
				// Giving up discards the queued codes and rows, clears IsBusy and runs
				// FinishRegist.
				IsBusy = false;
				SerialListClear();
				FinishRegist();
			}, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
			popup.SetButtonSprite(0, registTextImage, PopupWindow.ButtonType.Decision);
			popup.SetButtonSprite(1, closeTextImage, PopupWindow.ButtonType.Cancel);
			this.nwCardEntry = null;
		}
	}

	/// <summary>
	/// With at least one card, hides the registration canvases, plays the card-get animation and
	/// leaves the result popup to RegistCardResult; with none, shows the result popup at once and
	/// clears the list when it closes.
	/// </summary>
	private void SucceededEvent(List<CardOverAllData> cardList, NwDataCardEntry.OutParameter.Regist[] registList)
	{
		// 初回ではない時獲得演出をスキップする
		if (cardList.Count > 0)
		{
			this.registCommonCanvas.SetActive(false);
			// The active view is remembered so RegistCardResult can restore that same view after
			// the animation.
			bool isQr = this.qrCode.activeInHierarchy;
			if (isQr)
			{
				this.qrCode.SetActive(false);
			}
			else
			{
				this.serialCode.SetActive(false);
				SingletonMonoBehaviour<Menu>.Instance.SetTitleSprite(null);
			}
			// カード取得演出・取得したカード一覧を登録
			CardGetAnimationController getAnimation = Instantiate(this.cardGetAnimation);
			List<GetCardData> getCardDataList = new List<GetCardData>();
			foreach (CardOverAllData card in cardList)
			{
				GetCardData cardData = new GetCardData(0, card, false);
				getCardDataList.Add(cardData);
			}

			getAnimation.PlayAnimation(CardGetAnimationController.CardGetSituation.RegistCard, getCardDataList.ToArray(), () =>
			{
				this.RegistCardResult(getAnimation.gameObject, registList, isQr);
			});
			// The menu canvas stays hidden during the animation and is re-enabled in
			// RegistCardResult's close handler.
			SingletonMonoBehaviour<Menu>.Instance.ChangeActiveCanvas(false);
		}
		else
		{
			SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.Regist);
			var returnController = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject.GetComponent<RegistPopUpController>();
			returnController.Set(registList);
			returnController.OnClosed = () =>
			{
				this.SerialListClear();
				IsBusy = false;
				this.FinishRegist();
				SingletonMonoBehaviour<CardPopUpWindow>.Instance.ResetAllPopUp();
			};
		}
	}
	/// <summary>
	/// 送信完了時の処理
	/// </summary>
	private void SerialListClear()
	{

		// With both lists emptied, the per-frame sync sees equal zero counts and adds nothing
		// back.
		this.codeList.Clear();

		// 送信が成功したら 送信リストを削除する
		for (int i = 0; i < this.inputSerialList.Count; i++)
		{
			if (this.inputSerialList[i] != null)
			{
				Destroy(this.inputSerialList[i].gameObject);
			}
		}
		this.inputSerialList.Clear();
	}
	/// <summary>
	/// 送信結果を表示する処理
	/// </summary>
	private void RegistCardResult(GameObject getAnimationObject, NwDataCardEntry.OutParameter.Regist[] registList, bool isQr)
	{
		// Shows the per-code result popup; the reward popup appears only after it closes, and
		// closing the reward popup restores the screen.
		SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.Regist);
		var controller = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject.GetComponent<RegistPopUpController>();
		controller.Set(registList);
		// アニメーションを消して登録リストを非表示
		controller.OnClosed = () =>
		{
			// 登録報酬画像を出す
			System.Action popupWindow = () =>
			{
				// Undoes SucceededEvent: destroys the animation, returns to the previous BGM,
				// re-shows the canvases and the remembered view, then clears IsBusy and the list.
				Destroy(getAnimationObject);

				BgmManager.Prev();

				if (this.rewardInfoPopup != null)
				{
					Destroy(this.rewardInfoPopup.gameObject);
					this.rewardInfoPopup = null;
				}
				SingletonMonoBehaviour<Menu>.Instance.ChangeActiveCanvas(true);
				this.registCommonCanvas.SetActive(true);
				if (isQr)
				{
					this.qrCode.SetActive(true);
					Menu.Instance.Header.gameObject.SetActive(false);
				}
				else
				{
					this.serialCode.SetActive(true);
					SingletonMonoBehaviour<Menu>.Instance.SetTitleSprite(this.TitleSprite);
				}
				this.IsBusy = false;
				SerialListClear();
				this.FinishRegist();
				SingletonMonoBehaviour<CardPopUpWindow>.Instance.ResetAllPopUp();
				GC.Collect();
			};
			// The number of initial-entry codes decides the pattern. Zero gives NoReward with no
			// title; otherwise AllReward is used, switching to Reward with the codes listed when
			// this count differs from the number of entries with status_code 1.
			int newRrgistCnt = registList.Count(regist => regist.is_initial_entry == true);
			string rewardTitle = string.Empty;
			string rewardBody = string.Empty;
			RegistRewardInfo.Pattern pattern = RegistRewardInfo.Pattern.NoReward;
			// 初回登録のカードがない場合
			if (newRrgistCnt == 0)
			{
				rewardBody = TextManager.Get(TextType.RegistReward.NoReward);
			}
			else
			{
				rewardTitle = TextManager.Get(TextType.RegistReward.RewardInfoTitle);
				rewardBody = string.Format(TextManager.Get(TextType.RegistReward.RewardItem), newRrgistCnt);
				pattern = RegistRewardInfo.Pattern.AllReward;

				// 全てのカードが重複でない
				if (newRrgistCnt != registList.Count(regist => regist.status_code == 1))
				{
					// With three entries of which two are initial entries, the body gets two extra
					// lines, each formatted like ABCD  1234  EFGH  5678; every entry code needs at
					// least 16 characters for the Substring calls.
					string bodyFormat = "{0}  {1}  {2}  {3}";
					int selialPartNum = 4;
					string[] serialSplit = new string[selialPartNum];
					foreach (NwDataCardEntry.OutParameter.Regist regist in registList)
					{
						for (int i = 0; i < selialPartNum; i++)
						{
							serialSplit[i] = regist.code.Substring(i * selialPartNum, selialPartNum);
						}
						string serialPart = string.Format(bodyFormat, serialSplit);
						if (regist.is_initial_entry)
						{
							rewardBody += '\n' + serialPart;
						}
					}
					pattern = RegistRewardInfo.Pattern.Reward;
				}
			}
			// Created when absent; popupWindow destroys it and resets the field, so each result
			// shows a new instance.
			this.rewardInfoPopup = this.rewardInfoPopup ?? Instantiate<RegistRewardInfo>(this.rewardInfoPrefab);
			this.rewardInfoPopup.SetInfo(rewardTitle, rewardBody, pattern);

			PopupWindowManager.OpenCustom(this.rewardInfoPopup.gameObject, popupWindow, buttonSpriteType: PopupWindow.ButtonSpriteType.Close);
		};
	}

	#endregion Private methods
}
