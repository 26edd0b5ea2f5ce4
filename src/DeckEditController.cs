/*
 * Drives the deck edit screen. It loads the deck master, plays a greeting voice, and loops between
 * the deck view and the card table, where a chosen card opens the table narrowed to its category.
 * Leaving by back or home asks for confirmation when DeckDataManager reports changed cards: Yes
 * sends every deck before navigating, and No discards the candidates. isBackPush and isHomePush
 * remember which exit opened the prompt, and prevEvent holds the delegate for the pending back
 * action. The recommend popup re-applies the selected deck and re-dresses the character through
 * the costume controller.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using VELBEVEX.Network;
using UniRx;
using UniRx.Triggers;

public class DeckEditController : BaseDeckController
{
	/// <summary>
	/// Example: oshimen type 3 and a random pick of 2 give vo_cardset_03_02; Random.Range(1, 3) on
	/// ints yields only 1 or 2.
	/// </summary>
	readonly string voiceNameFormat = "vo_cardset_{0:D2}_{1:D2}";

	[SerializeField]
	GameObject updateAnime;

	bool isBackPush = false;
	bool isHomePush = false;

	public override void OnDecision()
	{
		DesideChangeDeck();
	}

	public override void OnReturn()
	{
		// Before loading completes, back is absorbed by a delegate returning true, and no exit
		// flag is set.
		if (!IsAllCompleted)
		{
			prevEvent = () => { return true; };
			return;
		}

		isBackPush = true;
		if (SingletonClass<DeckDataManager>.Instance.CheckHasChangeCard())
		{
			SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.DeckConfirm);
			// The popup opens now, but its buttons are hooked only when this delegate runs.
			prevEvent = () =>
			{
				DeckConfirmPopUpController confirmPopUp = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject.GetComponent<DeckConfirmPopUpController>();
				if (confirmPopUp != null)
				{
					ConfirmPopUpEvent(confirmPopUp);
				}
				return true;
			};
		}
		else
		{
			SingletonClass<DeckDataManager>.Instance.CandidateCardListReset();
			// Without changes, the candidates are cleared and Back, which returns false, becomes
			// the pending action.
			prevEvent = Back;
		}
	}

	public override bool MoveHome()
	{
		if (!IsAllCompleted)
		{
			return false;
		}

		isHomePush = true;
		// Clearing isBackPush sends the popup's Yes and No choices to the top menu instead of the
		// previous one.
		isBackPush = false;
		if (SingletonClass<DeckDataManager>.Instance.CheckHasChangeCard())
		{
			SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.DeckConfirm);
			DeckConfirmPopUpController confirmPopUp = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject.GetComponent<DeckConfirmPopUpController>();
			if (confirmPopUp != null)
			{
				ConfirmPopUpEvent(confirmPopUp);
			}
			// Returning false holds the move until the popup choice itself navigates to the top
			// menu.
			return false;
		}

		return true;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	public override void Init(Action finished)
	{
		// On success the parameterless Init overload runs; on failure the error is stored and
		// completion is marked, so the wait below still fires.
		SingletonClass<DeckDataManager>.Instance.GetCardDeckMaster(() => Init()
		, (err) =>
		{
			networkError = err;
			IsComplete = true;
		});
		SingletonClass<DeckDataManager>.Instance.ChangedCard = string.Empty;

		// 初期化が完了したら
		this.ObserveEveryValueChanged(_ => IsComplete)
		.Where(flag => flag)
		.Take(1)
		.Subscribe(_ =>
		{
			// 通信エラー判定
			if (IsFailedLoadDeck || Character != null && Character.IsLoadingError)
			{
				// A failed deck load or a character load error is reported as an asset download
				// error before base.Init runs.
				systemError = SystemErrorType.DownloadAsset;
			}

			base.Init(finished);

			// ネットワークエラーが発生したとき、初期化に失敗していると思う。
			if (IsInitFailed)
			{
				return;
			}

			// 推しメン挨拶
			string voiceName = string.Format(voiceNameFormat, (int)SingletonClass<GameData>.Instance.UserData.OshimenType, UnityEngine.Random.Range(1, 3));
			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(voiceName);

			// テーブルを生成
			MoveEditTable();
			// Every frame pins the camera to the deck position and enables the decision button
			// only while candidate cards exist.
			this.UpdateAsObservable()
				.Subscribe(observer =>
				{
					Camera3d.transform.position = CameraPosOnDeck;
					DecisionButton.interactable = SingletonClass<DeckDataManager>.Instance.CandidateCardList.Count > 0;
				});
		}).AddTo(gameObject);
	}

	/// <summary>
	/// 全デッキの変更を送信
	/// </summary>
	void DesideChangeDeck()
	{
		List<DeckOverAllData> decks = new List<DeckOverAllData>();
		// Decks are sent in DeckList order, and updateAnime is spawned only when the push
		// completes.
		foreach (DeckSettingController deck in DeckList)
		{
			decks.Add(deck.DeckData);
		}
		SingletonClass<DeckDataManager>.Instance.PushAllDecksUpdate(decks, () =>
		{
			Instantiate(updateAnime);
		});
	}

	/// <summary>
	/// 編集テーブルに移動
	/// </summary>
	void MoveEditTable()
	{
		int tableMenuId = (int)MenuType.CardTable;
		SingletonClass<DeckDataManager>.Instance.ChangedCard = string.Empty;
		// ChangedCard is cleared first, so its current empty value is filtered out and only the
		// next card selection fires.
		this.ObserveEveryValueChanged(_ => SingletonClass<DeckDataManager>.Instance.ChangedCard)
		.Where(cardId => cardId != string.Empty)
		.Take(1)
		.Subscribe(cardId =>
		{
			var deckCards = DeckList[SingletonClass<DeckDataManager>.Instance.SelectIdx].DeckData.BaseDeckData.GetDeckCards();
			// First throws if the selected deck holds no card with that id.
			var targetCard = deckCards.Where(deckCard => deckCard != null && deckCard.Values.CardId == cardId).First();

			var behindSortSetting = SingletonClass<CardDataManager>.Instance.SortSetting;
			// A combined tops-and-bottoms card narrows the table to Tops.
			behindSortSetting.SelectIds[(int)NarrowType.Category] = targetCard.Values.Category == (int)CategoryType.TopsBottoms ? (int)CategoryType.Tops : targetCard.Values.Category;
			behindSortSetting.DeckEdit = behindSortSetting.SelectIds[(int)NarrowType.Category];

			// The PartsType is found by matching enum names with CategoryType; a combined card
			// uses category value 2 in place of its own.
			CategoryType type = (CategoryType)(targetCard.Values.Category != (int)CategoryType.TopsBottoms ? targetCard.Values.Category : 2);
			SingletonClass<DeckDataManager>.Instance.DeckCardCategory = Enum.GetValues(typeof(PartsType)).Cast<PartsType>().Where(part => part.ToString() == type.ToString()).First();
			// Records the selected deck as the candidate, which DeckCostumeController compares
			// against when deciding on the change effect.
			SingletonClass<DeckDataManager>.Instance.CandidateDeck = SingletonClass<DeckDataManager>.Instance.SelectDeck.BaseDeckData;
			SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(tableMenuId);
			this.UpdateAsObservable()
			.Where(_ => Menu.CurMenuType == MenuType.CardTable)
			.Take(1)
			.Subscribe(_ =>
			{
				// キャラを退場
				Character.Hide();
			});
			// Once the deck menu is current again and the menu is idle, the wait is re-armed, so
			// each table visit handles one card selection.
			this.UpdateAsObservable()
			.Where(_ => !Menu.IsBusy && Menu.CurMenuType == MenuType.CardDeck)
			.Take(1)
			.Subscribe(_ =>
			{
				MoveEditTable();
			});
		}).AddTo(gameObject);
	}

	void ConfirmPopUpEvent(DeckConfirmPopUpController confirmPopUp)
	{
		// Acts on the first non-None button; each branch returns after closing the popup.
		this.ObserveEveryValueChanged(_ => confirmPopUp.SelectType)
			.Where(type => type != DeckConfirmPopUpController.ButtonType.None)
			.First()
			.Subscribe(type =>
			{
				// 閉じる
				if (type == DeckConfirmPopUpController.ButtonType.Close)
				{
					confirmPopUp.Close();
					return;
				}

				// はい
				if (type == DeckConfirmPopUpController.ButtonType.Yes)
				{
					// OnClosed is assigned before Close, so the send and the navigation run after
					// the popup has closed.
					confirmPopUp.OnClosed = () =>
					{
						// 変更したデッキ変更を送信
						DesideChangeDeck();

						// 初期画面に戻る
						this.UpdateAsObservable()
						.Where(_ => SingletonClass<DeckDataManager>.Instance.CandidateCardList.Count == 0)
						.First()
						.Subscribe(_ =>
						{
							// Navigation waits until the candidate card list has been emptied.
							prevEvent = null;
							if (isBackPush)
							{
								prevEvent = Back;
								SingletonMonoBehaviour<Menu>.Instance.PrevMenu();
							}
							else if (isHomePush)
							{
								SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.MenuTop);
							}
						}).AddTo(gameObject);
					};
					confirmPopUp.Close();
					return;
				}

				// いいえ
				if (type == DeckConfirmPopUpController.ButtonType.No)
				{
					confirmPopUp.OnClosed = () =>
					{
						// No sends nothing: the candidates are discarded and the same exit as Yes
						// is taken at once.
						prevEvent = null;
						// 何もしないで戻る
						SingletonClass<DeckDataManager>.Instance.CandidateCardListReset();
						if (isBackPush)
						{
							prevEvent = Back;
							SingletonMonoBehaviour<Menu>.Instance.PrevMenu();
						}
						else if (isHomePush)
						{
							SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.MenuTop);
						}
					};
					confirmPopUp.Close();
					return;
				}
			}).AddTo(gameObject);
	}

	/// <summary>
	/// ボーナス詳細画面表示処理
	/// </summary>
	/// <param name="detailData"></param>
	protected override void BonusDetailShow(NwDataCardDeckDetail.OutParameter detailData)
	{
		SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.BonusEditDetail, () =>
		{
			// Closing the detail popup re-enables movement and destroys the popup.
			canMove = true;
			SingletonMonoBehaviour<CardPopUpWindow>.Instance.DestroyPopUp();
		});

		BonusDetailPopUpController bonusDetailController
			= SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject.GetComponent<BonusDetailPopUpController>();
		bonusDetailController.Set(SelectDeckData, detailData);
	}

	/// <summary>
	/// おすすめボタンを押した時
	/// </summary>
	protected override void OnRecommendButton()
	{
		// canMove is false only while the popup is created and its close handler attached.
		canMove = false;
		SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUp(Card.MenuPopUp.DeckRecommend);
		DeckRecommendPopUpController recommendPopUp = SingletonMonoBehaviour<CardPopUpWindow>.Instance.PopUpObject
			.GetComponent<DeckRecommendPopUpController>();

		recommendPopUp.OnClosed = () =>
		{
			DeckSettingController currentDeck = DeckList[SingletonClass<DeckDataManager>.Instance.SelectIdx];
			// After the recommendation closes, the current deck is re-set from its index, and the
			// character is re-dressed once setting completes.
			currentDeck.Setting(SingletonClass<DeckDataManager>.Instance.SelectIdx);

			this.UpdateAsObservable()
				.Where(_ => currentDeck.IsSettingComplete)
				.First()
				.Subscribe(_ =>
				{
					currentDeck.SetActiveDeckCards(true);
					costumeController.ChangeCostume(SelectDeckData);
				}).AddTo(gameObject);
		};
		canMove = true;
	}

	/// <summary>
	/// Always returns false; it is the pending back action for exits that need no confirmation.
	/// </summary>
	bool Back()
	{
		return false;
	}
}
