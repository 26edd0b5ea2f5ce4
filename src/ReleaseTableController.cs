/*
 * Builds the card release screen, where the player picks cards from a server-fetched, paged list
 * and sells them for FP and DP points. CreateRelaseCardList requests a page with the current sort
 * and filter settings, fills cardDataList while dropping cards CheckExclude rejects, and hands off
 * to the base table, which calls back into LoadShowCardDatas and IconCardListSetting. The
 * selection lives in CardDataManager.CodeIdList, which a per-frame loop in Start watches to redraw
 * selection markers and toggle the release button. A click on the release button leads to
 * ReleaseConfirm, then ReleaseCard, then ReleaseResult, which clears the selection and reloads
 * page one.
 */
using VELBEVEX;
using VELBEVEX.Network;
using Manual;
using RichTextUtility;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UniLinq;

/// <summary>
/// カードのリリースをするスクリプト
/// </summary>
public class ReleaseTableController : BaseTableController
{
	/// <summary>
	/// タイトル部分の文字サイズ
	/// </summary>
	[SerializeField]
	private int titleFontSize = 28;


	/// <summary>
	/// 説明部分の文字サイズ
	/// </summary>
	[SerializeField]
	private int descriptionFontSize = 24;


	/// <summary>
	/// ポイント部分の文字サイズ
	/// </summary>
	[SerializeField]
	private int pointFontSize = 25;


	#region ui



	/// <summary>
	/// リリースボタン
	/// </summary>
	[SerializeField]
	private Button releaseButton = null;


	/// <summary>
	/// 選択しているカードのスプライト
	/// </summary>
	[SerializeField]
	private NumberSpriteController selectCount = null;
	#endregion


	/// <summary>
	/// リリースボタンの処理
	/// </summary>
	private IDisposable releaseExe = null;


	/// <summary>
	/// 選択表示リスト
	/// </summary>
	private List<GameObject> selectObjectList = new List<GameObject>();


	/// <summary>
	/// 削除した時の処理
	/// </summary>
	private void OnDestroy()
	{
		// Clears the shared selection so it does not carry over to another screen, then ends the
		// button subscription made by CreateRelaseCardList.
		ResetReleaseCardList();
		releaseExe.Dispose();
		releaseExe = null;
	}


	/// <summary>
	/// 処理を呼ぶ関数
	/// </summary>
	private void Start()
	{
		// selectNum is the selection count last drawn, and isNewPage marks that markers must be
		// redrawn; both persist across frames through the closure.
		int selectNum = 0;
		bool isNewPage = false;
		this
			.UpdateAsObservable()
			.Subscribe(_ =>
			{
				if (!isNewPage)
				{
					// A fresh table or a change in selection count only sets the flag and returns,
					// so the redraw runs on the next frame.
					if (IsCreatedTable || selectNum != (SingletonClass<CardDataManager>.Instance.CodeIdList.Count))
					{
						isNewPage = true;
						return;
					}
				}

				if (isNewPage)
				{
					selectCount.SetSprite(SingletonClass<CardDataManager>.Instance.CodeIdList.Count, false, false);

					for (int i = 0; i < selectObjectList.Count; i++)
					{
						Destroy(selectObjectList[i]);
					}
					selectObjectList.Clear();
					// Places a marker on each selected card that has an icon on the current page;
					// selected cards from other pages have no icon and are skipped.
					foreach (var codeId in SingletonClass<CardDataManager>.Instance.CodeIdList.Keys)
					{

						var icon = cardIconList.Where(icon => icon.CodeId == codeId).FirstOrDefault();

						if (icon == null)
						{
							continue;
						}

						var obj = Instantiate(SelectPrefab);
						obj.transform.SetParent(icon.transform.transform, false);
						selectObjectList.Add(obj.gameObject);
					}
					selectNum = SingletonClass<CardDataManager>.Instance.CodeIdList.Count;
					isNewPage = false;
				}

				// The button is enabled only while at least one card is selected; the click filter
				// in CreateRelaseCardList checks the same condition again.
				if (SingletonClass<CardDataManager>.Instance.CodeIdList.Count == 0)
				{
					releaseButton.interactable = false;
				}
				else
				{
					releaseButton.interactable = true;
				}

			});

		// When the card sell manual is due, it is shown after the entry animation ends, on the
		// first frame where Menu is not busy, and only once because of Take(1).
		if (ManualManager.Instance.IsShow(ManualType.CardSell))
		{
			inAnimeEndEvent = () =>
			 {
				 this.UpdateAsObservable()
				  .Where(_ => !Menu.IsBusy)
				  .Take(1)
				  .Subscribe(_ =>
				  {
					  ManualManager.Instance.Show(ManualType.CardSell, () => { });
				  });
			 };
		}
	}


	/// <summary>
	/// カードの並び順設定
	/// </summary>
	public override void SettingSortingCard()
	{
		CreateTable();
	}


	/// <summary>
	/// テーブルの生成
	/// </summary>
	protected override void CreateTable()
	{
		// Resets to page one and clears the selection, unlike CreateCardIcons, which keeps the
		// current page and selection.
		CreateRelaseCardList(true, true);
	}


	/// <summary>
	/// カードアイコンの生成
	/// </summary>
	protected override void CreateCardIcons()
	{
		CreateRelaseCardList(false);
	}


	/// <summary>
	/// リリースカード一覧を生成
	/// </summary>
	/// <param name="isFirstPage">最初のページかどうか</param>
	/// <param name="isInit">初期化するかどうか</param>
	private void CreateRelaseCardList(bool isFirstPage, bool isInit = false)
	{
		// The null-coalescing assignment makes sure only one click subscription exists, however
		// often the list is rebuilt.
		releaseExe = releaseExe ?? releaseButton
			.OnClickAsObservable()
			.Where(_ => (SingletonClass<CardDataManager>.Instance.CodeIdList.Count > 0))
			.Subscribe(_ =>
			{
				ReleaseConfirm();
			});
		var sortSetting = SingletonClass<CardDataManager>.Instance.SortSetting;
		// Sort index 0 is the default, 1 is rarity and 2 is AP; if both refines are set, rarity
		// wins because it is checked first.
		int sortIdx = 0;
		if (sortSetting.IsRefines[(int)RefineType.Rare])
		{
			sortIdx = 1;
		}
		else if (sortSetting.IsRefines[(int)RefineType.AP])
		{
			sortIdx = 2;
		}
		
		if (isFirstPage)
		{
			currentPageNum = changePageNum = 1;
		}

		if (isInit)
		{
			ResetReleaseCardList();
		}

		var userCmd = new NwCmdCardReleaseList(
			changePageNum,
			sortIdx,
			sortSetting.IsAscendingOrder,
			sortSetting.SelectIds[(int)NarrowType.Genre],
			sortSetting.SelectIds[(int)NarrowType.Idol],
			sortSetting.SelectIds[(int)NarrowType.Category],
			sortSetting.SelectIds[(int)NarrowType.Brand]);
		userCmd.SucceededEvent = (NwDataCardReleaseList.OutParameter data) =>
		{
			cardNum = data.card_count;
			// A show_count of zero keeps the previous MaxShowCardNum instead of setting it to
			// zero.
			MaxShowCardNum = data.show_count == 0 ? MaxShowCardNum : data.show_count;
			if (cardDataList.Count > 0)
			{
				for (int i = 0; i < cardDataList.Count; i++)
				{
					cardDataList[i] = null;
				}
				cardDataList.Clear();
			}

			foreach (var card in data.card_list)
			{
				CardOverAllData cardData = new CardOverAllData();

				var cardMaster = SingletonClass<CardDataManager>.Instance.GetCardData(card.card_id);
				cardData.SetValueData(cardMaster);

				cardData.SetDetailData(card);

				// CheckExclude runs before the card is added, so its count of same-id entries
				// covers only cards added earlier in this loop.
				if (CheckExclude(cardData))
				{
					//推しカードを除外
					continue;
				}
				cardDataList.Add(cardData);
			}
		};
		NetworkManager.ExecCmd(userCmd, (error) =>
		{
			if (error == null)
			{
				if (isFirstPage)
				{
					UISetting();
				}
				SettingCard();
			}
			else
			{
				networkError = error;
				// The first error only sets isReady and leaves networkError stored; later errors
				// go to NwErrorProcess, which retries with the same page and reset flags.
				if (!isReady.Value)
				{
					isReady.Value = true;
				}
				else
				{
					NwErrorProcess.Analyze(networkError, () =>
					{
						CreateRelaseCardList(isFirstPage, isInit);
					});
				}
			}
		});
	}


	/// <summary>
	/// ショーカードの詳細一覧をロードする
	/// </summary>
	/// <param name="startNum">開始位置</param>
	/// <param name="finishNum">終了位置</param>
	protected override void LoadShowCardDatas(out int startNum, out int finishNum)
	{
		// The server already returns only one page, so the whole cardDataList is the range to
		// load.
		startNum = 0;
		finishNum = cardDataList.Count;

		for (int i = startNum; i < finishNum; i++)
		{
			CardOverAllData showCard = cardDataList[i];
			SingletonClass<CardDataManager>.Instance.LoadBaseData(showCard, null);
		}
	}


	/// <summary>
	/// アイコンカードの一覧設定
	/// </summary>
	/// <param name="iconCard">アイコンカードの元</param>
	/// <param name="startNum">開始位置</param>
	/// <param name="finishNum">終了位置</param>
	protected override void IconCardListSetting(CardIconController iconCard, int startNum, int finishNum)
	{
		for (int i = startNum; i < finishNum; i++)
		{
			var iconObject = Instantiate(iconCard);
			iconObject.SetCardData(cardDataList[i], false, true);
			// Each list entry is shown as a single icon, so the pile count display is turned off.
			iconObject.PileShow(false);
			cardIconList.Add(iconObject);
		}
	}


	/// <summary>
	/// リリース対象外にするかどうか
	/// </summary>
	/// <param name="showCard">表示用のカード</param>
	/// <returns></returns>
	protected override bool CheckExclude(CardOverAllData showCard)
	{
		// Locked cards are always excluded.
		bool isExclude = showCard.Values.IsLock;
		// リリース時に編成に入っている残り１枚のカードをリリース処理から除外
		if (!isExclude && SingletonClass<DeckDataManager>.Instance.IncludeCard(showCard.Values.CardId))
		{
			//リストに編成に入っているカードの重複数を追加、リストから重複しているカードを削除し、一覧、リストに２枚以上カードが所持しているか（リリース可能か）を確認（相手と自分で３枚以上）
			if (showCard.Values.PileCount > 1)
			{
				// Example: PileCount 3 for a card in a deck: the third entry with that CardId
				// finds 2 earlier entries, 3 - 1 == 2, so it is excluded and one copy stays out of
				// the release list.
				isExclude = showCard.Values.PileCount - 1 == cardDataList.Where(card => card.Values.CardId == showCard.Values.CardId).Count();
			}
		}
		if (!isExclude)
		{
			// Also excludes any card for which IsLineage is true for a card id in the home display
			// list.
			foreach (var cardId in SingletonClass<GameData>.Instance.UserData.ShowHomeCardIdList.Values)
			{
				if (showCard.IsLineage(cardId))
				{
					isExclude = true;
					break;
				}
			}
		}
		return isExclude;
	}


	/// <summary>
	/// リリース処理
	/// </summary>
	private void ReleaseCard()
	{
		string[] releaseCards = SingletonClass<CardDataManager>.Instance
			.CodeIdList.Select(x => x.Key.ToString())
			.ToArray();
		// The count is taken before the request, because the success handler may remove cards from
		// CardDataManager.
		int releaseCount = releaseCards.Length;
		var userCmd = new NwCmdCardRelease(CSVExtentions.StringsToCSV(releaseCards));
		userCmd.SucceededEvent = (NwDataCardRelease.OutParameter data) =>
		{
			SingletonClass<GameData>.Instance.UserData.Set(data.user_data);
			foreach (var card in data.release_card_list)
			{
				var cardData = SingletonClass<CardDataManager>.Instance.GetCardData(card.card_id);
				cardData.Values.AppealPoint = card.ap;
				cardData.Values.PileCount = card.pile_count;
				// A pile count of zero means no copies remain, so the card is removed from the
				// local card data.
				if (cardData.Values.PileCount == 0)
				{
					SingletonClass<CardDataManager>.Instance.ReMove(cardData);
				}
			}
		};
		NetworkManager.ExecCmd(userCmd, (err) =>
		{
			if (err == null)
			{
				// If the local card count no longer matches the server's CardCount, all cards are
				// refreshed before the result is shown.
				if (SingletonClass<CardDataManager>.Instance.CardList.Count != SingletonClass<GameData>.Instance.UserData.CardCount)
				{
					SingletonClass<CardDataManager>.Instance.RefreshAllCards(() =>
					{
						ReleaseResult(releaseCount);
					});
				}
				else
				{
					ReleaseResult(releaseCount);
				}
			}
			else
			{
				// The retry rebuilds the request from CodeIdList, so the selection must still be
				// intact at that point.
				NwErrorProcess.Analyze(err, ReleaseCard);
			}
		});
	}


	/// <summary>
	/// リリース後の結果を表示
	/// </summary>
	/// <param name="releaseCount"></param>
	private void ReleaseResult(int releaseCount)
	{
		string releaseResult = TextManager.Get(TextType.CardRelease.ReleaseResult);
		string fpResultTips = TextManager.Get(TextType.CardRelease.ResultFP);
		string dpResultTips = TextManager.Get(TextType.CardRelease.ResultDP);

		string popWindowText = string.Format(releaseResult.AddLineFeed(2), releaseCount);

		// The DP line is added only when the player holds DP; the FP line is always shown.
		if (SingletonClass<GameData>.Instance.UserData.DrifesPoint > 0) // DPを所持しているかどうか
		{
			popWindowText += string.Format(fpResultTips, SingletonClass<GameData>.Instance.UserData.FanClubPoint).AddLineFeed(1) + string.Format(dpResultTips, SingletonClass<GameData>.Instance.UserData.DrifesPoint);
		}
		else // FPのみの場合
		{
			popWindowText += string.Format(fpResultTips,
				SingletonClass<GameData>.Instance.UserData.FanClubPoint);
		}

		PopupWindow popup = PopupWindowManager.Open(popWindowText, null, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
		popup.DetailText.fontSize = 26;

		// Rebuilding the table clears the selection and reloads page one, so released cards
		// disappear from the list.
		CreateTable();
	}


	/// <summary>
	/// リリース確認
	/// </summary>
	private void ReleaseConfirm()
	{
		var codeIdList = SingletonClass<CardDataManager>.Instance.CodeIdList;
		List<CardOverAllData> releaseCards = new List<CardOverAllData>();
		foreach (var codeId in codeIdList)
		{
			releaseCards.Add(SingletonClass<CardDataManager>.Instance.GetCardData(codeId.Value));
		}

		int sumFP = 0;
		int sumDP = 0;

		// Sale prices are indexed by rarity minus one: a Rare 2 card adds fpPrices[1] and
		// dpPrices[1], and a rarity past the end of a table adds nothing for that table.
		int[] fpPrices = SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>().SaleFPPrices;
		int[] dpPrices = SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>().SaleDPPrices;
		foreach (var card in releaseCards)
		{
			if (fpPrices.Length > (card.Values.Rare - 1)) { sumFP += fpPrices[card.Values.Rare - 1]; }
			if (dpPrices.Length > (card.Values.Rare - 1)) { sumDP += dpPrices[card.Values.Rare - 1]; }
		}

		string formatReleaseCheck = TextManager.Get(TextType.CardRelease.ReleaseFormat);
		string title = TextManager.Get(TextType.CardRelease.ReleaseTitle);
		title = title.ChangeFontSize(titleFontSize);
		string releaseConfirm = TextManager.Get(TextType.CardRelease.ReleaseConfirm);
		releaseConfirm = releaseConfirm.ChangeFontSize(descriptionFontSize);
		string textStr = string.Empty;
		string titles = string.Empty;
		string description = string.Empty;
		titles = TextManager.Get(TextType.CardRelease.ReleaseAttention).AddLineFeed(1);
		// Max would throw on an empty selection; the click filter only lets this method run when
		// CodeIdList has at least one entry.
		if (releaseCards.Select(x => x.Values.Rare).Max() > (int)Card.Rarity.Normal)
		{
			titles = titles + TextManager.Get(TextType.CardRelease.RarityCheck);
		}

		string spriteFP = string.Empty;
		if (sumFP > 0)
		{
			string fpPriceTemp = TextManager.Get(TextType.CardRelease.GetFPCount);
			spriteFP = string.Format(fpPriceTemp, sumFP);
			spriteFP = spriteFP.ChangeFontSize(pointFontSize);
		}

		string spriteDP = string.Empty;
		if (sumDP > 0)
		{
			string dpPriceTemp = TextManager.Get(TextType.CardRelease.GetDPCount);
			spriteDP = string.Format(dpPriceTemp, sumDP);
			spriteDP = spriteDP.ChangeFontSize(pointFontSize);
		}
		PopupWindow popup = null;
		if (sumFP > 0 && sumDP > 0)
		{
			description = spriteFP.AddLineFeed(1) + spriteDP;
			// The format arguments are in this order: title, confirmation text, point lines, then
			// the attention text.
			textStr = string.Format(formatReleaseCheck, title, releaseConfirm, description, titles);
			popup = PopupWindowManager.Open(
			textStr,
			() =>
			{
				ReleaseCard();
			},
			() =>
			{
			},
			null,
			PopupWindow.ButtonSpriteType.Selection,
			PopupWindow.SizeType.Normal);
		}
		else
		{
			// Only one kind of point is shown here; if both sums are zero, the FP line is the
			// empty string.
			if (sumDP > 0)
			{
				description = spriteDP;
				textStr = string.Format(formatReleaseCheck, title, releaseConfirm, description, titles);
			}
			else
			{
				description = spriteFP;
				textStr = string.Format(formatReleaseCheck, title, releaseConfirm, description, titles);
			}
			popup = PopupWindowManager.Open(
			textStr,
			() =>
			{
				ReleaseCard();
			},
			() =>
			{
			},
			null,
			PopupWindow.ButtonSpriteType.Selection,
			PopupWindow.SizeType.Small);
		}

		// These layout changes apply to whichever popup was opened, and SetWindowSize sets its
		// final size after the SizeType passed to Open.
		popup.DetailText.lineSpacing = 0.65f;
		popup.DetailText.fontSize = 20;
		popup.DetailText.gameObject.transform.localPosition = new Vector3(popup.DetailText.gameObject.transform.localPosition.x, 32.0f, popup.DetailText.gameObject.transform.localPosition.z);
		popup.SetWindowSize(new Vector2(700f, 440f));
	}


	/// <summary>
	/// リリースリストをリセットする
	/// </summary>
	private void ResetReleaseCardList()
	{
		// Clearing the shared list changes the count that the Start loop watches, so the markers
		// are removed and the button is disabled on the following frames.
		SingletonClass<CardDataManager>.Instance.CodeIdList.Clear();
	}
}
