/*
 * Menu screen that lists the illustrations the player can choose as the home image, maxShowCount
 * per page. Init loads the current oshimen's small default texture as entry 0, which has an empty
 * id, then SelectShowIllustData appends card-based entries, requests their textures and sets
 * isInitEnd. A one-shot update watcher then waits for isInitEnd and an idle loader, checks that
 * every texture arrived, computes the page count and calls SetPageData. SetPageData rebuilds the
 * tiles for the current page and marks the current home illustration, while isSetting blocks the
 * paging buttons until a page is fully built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;
using UniLinq;
using Card;

public class HomeIllustChangeController : MenuObject
{
	/// <summary>
	/// IllustId is empty for the default character entry; IllustTexture starts null for card
	/// entries and is filled in later by GetIllustTexture.
	/// </summary>
	private class IllustData
	{
		public IllustData(string illustId, Texture2D illustTexture)
		{
			IllustId = illustId;
			IllustTexture = illustTexture;
		}

		public string IllustId { get; set; }
		public Texture2D IllustTexture { get; set; }
	}

	[SerializeField]
	private GameObject illustListRes = default;
	[SerializeField]
	private Button changeOshimenTransitButton = default;
	[SerializeField]
	private IllustCardController illustPrefab = default;
	[SerializeField]
	private NumberSpriteController illustCardNum = default;
	[SerializeField]
	private NumberSpriteController currentPageNum = default;
	[SerializeField]
	private NumberSpriteController maxPageNum = default;
	[SerializeField]
	private Button leftButton = default;
	[SerializeField]
	private Button rightButton = default;
	[SerializeField]
	private Scrollbar scrollBar = default;
	[SerializeField]
	private SetSpriteController selectedObject = default;
	[SerializeField]
	private Sprite[] changeSprites = default;
	[SerializeField]
	private Sprite[] selectSprites = default;

	/// <summary>
	/// Tiles per page, also used as a divisor when counting pages, so it must be nonzero.
	/// </summary>
	[SerializeField]
	private int maxShowCount = 30;

	private List<IllustData> illustDataList = new List<IllustData>();
	private List<IllustCardController> illustObjectList = new List<IllustCardController>();
	private int currentPage = 1;
	private int maxPage = 1;
	/// <summary>
	/// Cached in SelectShowIllustData and used as a 1-based index into changeSprites and
	/// selectSprites.
	/// </summary>
	private int oshimenId = 1;

	private bool isInitEnd;
	private bool isSetting;
	/// <summary>
	/// Kept so that a repeated Init can dispose of the previous waiting subscription before it
	/// starts a new one.
	/// </summary>
	private IDisposable initWaitDisposable;

	void Start()
	{
		changeOshimenTransitButton.OnClickAsObservable()
			.Where(_=>
			   {
				   // The screen change is allowed only after the illustration list is built and
				   // while no other menu work is running.
				   return this.isInitEnd && !Menu.IsBusy;
			   })
			.Subscribe(_ =>
			{
				SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.MyRoomOshimenSelect);
			})
			.AddTo(this.gameObject);

		leftButton.OnClickAsObservable()
			.Where(_ =>
			{
				return this.isSetting;
			})
			.Subscribe(_ =>
			{
				// Does nothing on the first page; isSetting is cleared first so further paging
				// clicks are ignored until SetPageData finishes.
				if (currentPage > 1)
				{
					isSetting = false;
					currentPage--;
					SetPageData();
				}
			})
			.AddTo(this.gameObject);

		rightButton.OnClickAsObservable()
			.Where(_ =>
			{
				return this.isSetting;
			})
			.Subscribe(_ =>
			{
				if (maxPage > currentPage)
				{
					isSetting = false;
					currentPage++;
					SetPageData();
				}
			})
			.AddTo(this.gameObject);
	}

	public override void Init(Action finished)
	{
		isInitEnd = false;
		isSetting = false;

		// This local shadows the field and is used only to build the default texture's file name.
		var oshimenId = (int)SingletonClass<GameData>.Instance.UserData.OshimenType;
		var fileName = string.Format(GameMaster.GetData<AssetName>().HomeDefaultSmallCharaFileFormat, oshimenId);
		LoaderManager.LoadData<Texture2D>(fileName, (assetName, asset) =>
		{
			// The list is cleared so the default entry always sits at index 0 before any cards are
			// added.
			if (asset != null)
			{
				illustDataList.Clear();
				illustDataList.Add(new IllustData(string.Empty, asset));
				SelectShowIllustData();
			}
			else
			{
				// isInitEnd stays false on this path, so the watcher below never fires for this
				// attempt; with a callback the error goes through base.Init, and without one (the
				// retry path) a popup calls Init(null) again.
				systemError = SystemErrorType.DownloadAsset;
				if (finished != null)
				{
					base.Init(finished);
				}
				else
				{
					PopupWindowManager.Error(systemError, () =>
					{
						Init(null);
					});
				}
			}
		});

		// ユーザーデータの取得を待つ
		if (initWaitDisposable != null)
		{
			initWaitDisposable.Dispose();
		}
		initWaitDisposable = this.UpdateAsObservable()
			.Where(_=>
			  {
				  // Fires only after SelectShowIllustData has run and the loader has no pending
				  // work, which gives the texture requests time to complete.
				  return isInitEnd && !LoaderManager.IsLoading;
			  })
			.Take(1)
			.Subscribe(_ =>
			{
				// アセット取得エラー
				if (illustDataList.Where(illust => illust.IllustTexture == null).Count() > 0)
				{
					systemError = SystemErrorType.DownloadAsset;
				}
				else
				{
					var count = illustDataList.Count;
					illustCardNum.SetSprite(count,false,false);
					// maxPage is the count divided by maxShowCount, rounded up; for example 61
					// entries at 30 per page gives 2 plus 1 for the remainder, so 3 pages, while
					// 60 entries gives 2.
					var check = illustDataList.Count % maxShowCount;
					int temp;
					if (check == 0)
					{
						temp = 0;
					}
					else
					{
						temp = 1;
					}
					maxPage = ((illustDataList.Count / maxShowCount) + temp);
					maxPageNum.SetSprite(maxPage,false,false);

					SetPageData();
				}
				// With a callback, the result, including any error, is passed on through
				// base.Init; on the retry path only an error popup is shown, and its button calls
				// Init(null) again.
				if (finished != null)
				{
					base.Init(finished);
				}
				else
				{
					if (systemError != SystemErrorType.None)
					{
						PopupWindowManager.Error(SystemErrorType.DownloadAsset, ()=> 
						{
							Init(null);
						});
					}
				}
			})
			.AddTo(this.gameObject);

	}

	// 所持カードから推しメンのキャラクター種類のカードを探す
	private void SelectShowIllustData()
	{
		// Refreshes the field so that SetPageData picks the sprites for the current oshimen.
		this.oshimenId = (int)SingletonClass<GameData>.Instance.UserData.OshimenType;
		// レアリティがプラチナ以上で主カードIDが推しメンの物を抽出
		var showTargetList = SingletonClass<CardDataManager>.Instance.CardList.Where(card => card != null && !string.IsNullOrEmpty(card.Values.CardId) && card.BaseRarity >= (Card.Rarity)RarityType.Ex && card.Values.IllustCharaId.ToIntArray().Contains(oshimenId))
				.ToList();

		// レアリティの高いものから並べ替えを行い立ち絵がかぶらないようにする
		List<string> showTargetCardList = showTargetList.OrderByDescending(x => x.Values.Rare).Select(card => card.Values.CardId).ToList();

		// 表示割合からIllustDataをリストに詰める
		foreach (var card in showTargetCardList)
		{
			// 進化前のカードを登録しないように
			var evolutionRelationship =  SingletonClass<CardDataManager>.Instance.ParseEvolutionCardId(card);

			// Every card is reduced to Item1 of ParseEvolutionCardId; because cards are visited in
			// descending Rare order, only the first card for each Item1 adds an entry.
			if (!illustDataList.Select(illust => illust.IllustId).ToList().Contains(evolutionRelationship.Item1))
			{
				// ホームに設定しているイラスト
				if (string.Equals(evolutionRelationship.Item1, SingletonClass<GameData>.Instance.UserData.ShowHomeCardId))
				{
					// 1個目には交換できないので必ず2番目に挿入する
					if (1 > illustDataList.Count)
					{
						// Insert at index 1 needs at least one existing entry, so with an empty
						// list the id is appended instead.
						illustDataList.Add(new IllustData(evolutionRelationship.Item1, null));
					}
					else
					{
						// The current home card goes straight after the default entry, so it
						// appears near the start of the first page.
						illustDataList.Insert(1, new IllustData(evolutionRelationship.Item1, null));
					}
				}
				else
				{
					illustDataList.Add(new IllustData(evolutionRelationship.Item1, null));
				}
				
			}
		}

		// カードデータの取得
		for (int i = 1; i < illustDataList.Count; i++)
		{
			// Starts at 1 to skip the default entry, which already has its texture; each reply
			// arrives through GetIllustTexture.
			SingletonClass<CardDataManager>.Instance.GetBaseData(illustDataList[i].IllustId, GetIllustTexture);
		}

		// Set as soon as the requests are issued, not when they finish; the watcher in Init also
		// waits for the loader to go idle.
		isInitEnd = true;
	}

	// カードデータの取得イベント
	private void GetIllustTexture(string assetName, CardData data)
	{
		// Finds the entry whose IllustId equals the returned assetName; First throws if no entry
		// matches.
		IllustData target = illustDataList.First(illust => illust.IllustId == assetName);
		// 表用のアウトゲームイラスト
		target.IllustTexture = data.ThumbnailFront;
	}

	// 表示中のイラスト情報をセットする
	private void SetPageData()
	{
		currentPageNum.SetSprite(currentPage,false,false);
		// For example, page 2 at 30 per page spans indexes 30 to 60, but on the last page the end
		// is the list count, so a short final page is not overrun.
		int from = (currentPage - 1) * maxShowCount;
		int to = 0;
		// 終端が非表示カードがリストを超えていたら織当たりに修正
		if (currentPage == maxPage)
		{
			to = illustDataList.Count;
		}
		else
		{
			to = from + maxShowCount;

		}

		// スクロールエリア上にあるイラストを削除する
		ReleaseIllustObjectList();

		// Each tile is built from the prefab for one entry of the page and is cached so that the
		// next page change can destroy it.
		for (var i = from; i < to; i++)
		{
			// 次に表示するイラストを作成
			var illust = Instantiate(illustPrefab);
			// Passing false keeps the prefab's local position and scale under the list container
			// instead of preserving its world position.
			illust.transform.SetParent(illustListRes.transform.transform,false);

			var illustController = illust.GetComponent<IllustCardController>();

			illustController.Init(illustDataList[i].IllustId, illustDataList[i].IllustTexture);
			// 配列にキャッシュしておく
			illustObjectList.Add(illustController);
		}
		// Only tiles on the current page are searched, so the selection marker appears only on the
		// page that holds the home card.
		var currentSelectIllust = illustObjectList.FirstOrDefault(illust => illust.IllustId == SingletonClass<GameData>.Instance.UserData.ShowHomeCardId);

		if (currentSelectIllust != null)
		{
			// 現在のイラストに表示を行う
			var selectController = Instantiate(selectedObject);
			// Both sprite arrays are indexed by oshimenId - 1 and need one entry for each oshimen
			// id, counting from 1.
			selectController.SetSprite(changeSprites[oshimenId - 1]);
			selectController.SetCheckCharacterSprite(selectSprites[oshimenId - 1]);
			selectController.transform.SetParent(currentSelectIllust.transform,false);
		}

		SetPagingButtons();
		// ScrollBarを最初にセットする
		scrollBar.value = 1.0f;

		// データ設定完了
		isSetting = true;
	}

	/// <summary>
	/// The arrows are hidden when there is only one page; otherwise left is disabled on the first
	/// page and right on the last.
	/// </summary>
	private void SetPagingButtons()
	{
		// ページング用矢印を表示非表示切り替え
		leftButton.gameObject.SetActive(maxPage > 1);
		rightButton.gameObject.SetActive(maxPage > 1);

		// 現在のページで限定し、移動可能か判定
		if (maxPage > 1)
		{
			leftButton.interactable = !(currentPage == 1);
			rightButton.interactable = !(currentPage == maxPage);
		}
	}

	//毎回Destroyしないとスクロールバーの中身が重なって表示されてしまうため、シーンだが使いまわしでDestroyする
	private void ReleaseIllustObjectList()
	{
		// Returns early when there are no tiles yet, as on the first page build.
		if (illustObjectList == null || illustObjectList.Count == 0)
		{
			return;
		}

		var count = illustObjectList.Count;

		for (int i = 0; i < count; i++)
		{
			Destroy(illustObjectList[i].gameObject);
			illustObjectList[i] = null;
		}
		illustObjectList.Clear();
	}
}
