/*
 * Fills the live-select info board for one song. SetListData wires the music-type, difficulty and
 * drop-detail buttons. SetMusicData then draws the chosen song's title, genre, member SD icons,
 * cost, brand, level number and stars, difficulty buttons and unlock condition. The last song and
 * level are kept in musicData and levelData, so the detail button and ShowCostImage read the
 * current selection. Enum values map to array slots as value minus one, so the sprite and button
 * arrays are ordered by enum value starting at 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Live;
using System;
using System.Collections.Generic;
using VELBEVEX;
using UniRx;

/// <summary>
/// ライブ選択で表示する基本情報画面 ボード情報
/// </summary>
public class LiveSelectBoard : MonoBehaviour
{
	/// <summary>
	/// Difficulty-click callback. It is assigned on each SetMusicData call and read by the level
	/// button handlers at click time, so a click always reaches the callback from the latest song.
	/// </summary>
	private Action<LevelType> LevelChangeEvent = null;

	[SerializeField]
	private Text musicTitle;			// 楽曲名
	[SerializeField]
	private Image genreImage;			// 楽曲ジャンル画像
	[SerializeField]
	private Sprite[] genreSprites;		// 楽曲ジャンル画像リスト
	[SerializeField]
	private Image[] sdImages;			// 楽曲メンバーSD画像リスト
	[SerializeField]
	private Button[] musicTypeButtons;	// 楽曲の種類ボタンリスト
	[SerializeField]
	private Image[] musicTypeTextImages;// 楽曲の種類ボタンの文字部分リスト
	[SerializeField]
	private Sprite[] sdSprites;			// SD画像リスト
	[SerializeField]
	private Sprite musicTypeOnSprite;		// 楽曲の種類ボタン ON画像
	[SerializeField]
	private Sprite eventOnSprite;			// 楽曲の種類ボタン ON画像(イベント)
	[SerializeField]
	private Sprite musicTypeOffSprite;		// 楽曲の種類ボタン OFF画像
	[SerializeField]
	private Sprite[] musicTypeTextOnSprites;	// 楽曲の種類ボタンの文字部分 ON画像リスト
	[SerializeField]
	private Sprite[] musicTypeTextOffSprites;	// 楽曲の種類ボタンの文字部分 OFF画像リスト
	[SerializeField]
	private GameObject ticketCountObj;	// スカウトチケット所持数オブジェクト
	[SerializeField]
	private Text useTicketCount;		// 所持スカウトチケット数
	[SerializeField]
	private Image costBoardImage;		// 消費コスト板画像
	[SerializeField]
	private Sprite useStaminaSprite;		// スタミナ消費板画像
	[SerializeField]
	private Sprite useTicketSprite;		// スカウトチケット消費板画像
	[SerializeField]
	private Text useCostText;			// 消費コスト
	[SerializeField]
	private Image brandImage;			// ブランド画像
	[SerializeField]
	private Image levelNumImage;		// 数字画像
	[SerializeField]
	private Image[] levelStars;			// 星リスト
	[SerializeField]
	private Button[] levelButtons;		// 難易度ボタンリスト
	[SerializeField]
	private Sprite[] levelNumSprites;	// 難易度数字画像
	[SerializeField]
	private Sprite levelStarEmptySprite;// 星の空画像
	[SerializeField]
	private Sprite[] levelStarSprites;	// 星の画像リスト（難易度毎の色違い）
	[SerializeField]
	private Sprite[] levelButtonOnSprites;	// 難易度ボタン画像 ON
	[SerializeField]
	private Sprite[] levelButtonOffSprites;	// 難易度ボタン画像 OFF
	[SerializeField]
	private GameObject levelConditionObj;	// 難易度開放条件オブジェクト
	[SerializeField]
	private Sprite[] conditionLevelSprites;	// 難易度表示画像リスト
	[SerializeField]
	private Image currentLevelImage;	// 現在の難易度画像
	[SerializeField]
	private Image nextLevelImage;		// 難易度開放時の難易度画像
	[SerializeField]
	private NumberSprites nextLevelCount;		// 難易度開放時必要数

	[SerializeField]
	private GameObject musicConditionObj;	// 楽曲開放条件オブジェクト
	[SerializeField]
	private NumberSprites nextMusicCount;		// 楽曲解放時必要数

	[SerializeField]
	private GameObject campaignObj;		// キャンペーン中オブジェクト

	[SerializeField]
	private Button detailButton;		// 収益化チケット詳細ボタン

	/// <summary>
	/// Song and level from the latest SetMusicData call. The detail button handler reads them when
	/// clicked, not when wired, so it reports the current selection; both stay null until
	/// SetMusicData runs.
	/// </summary>
	private NwDataLiveList.OutParameter.Music musicData = null;	// 楽曲データ
	private NwDataLiveList.OutParameter.Music.Level levelData = null;	// 楽曲レベルデータ


	/// <summary>
	/// リストデータをセット
	/// </summary>
	public void SetListData(int musicConditionCount, Dictionary<MusicType, List<NwDataLiveList.OutParameter.Music>> musicDatas, MusicType selectMusicType, Action<MusicType> changeEvent, Action<NwDataLiveList.OutParameter.Music, NwDataLiveList.OutParameter.Music.Level> showDetailEvent)
	{
		// 楽曲タイプボタン
		for (int i = 0; i < musicTypeButtons.Length; i++)
		{
			// Button slot i stands for MusicType value i + 1, e.g. slot 0 is type 1;
			// musicTypeTextOnSprites and musicTypeTextOffSprites use the same slot order.
			MusicType type = (MusicType)(i + 1);
			// A type is enabled only when the dictionary holds it and its list is non-empty; a
			// missing key and an empty list both grey the button out.
			if (musicDatas.ContainsKey(type) && 0 < musicDatas[type].Count)
			{
				musicTypeButtons[i].interactable = true;

				// The selected type gets the event ON frame when it is MusicType.Event and the
				// normal ON frame otherwise; every other enabled type gets the OFF frame.
				musicTypeButtons[i].gameObject.GetComponent<Image>().sprite = type == selectMusicType ? (type == MusicType.Event ? eventOnSprite : musicTypeOnSprite) : musicTypeOffSprite;
				musicTypeTextImages[i].sprite = type == selectMusicType ? musicTypeTextOnSprites[i] : musicTypeTextOffSprites[i];
			}
			else
			{
				musicTypeButtons[i].gameObject.GetComponent<Image>().sprite = musicTypeOffSprite;
				musicTypeTextImages[i].sprite = musicTypeTextOffSprites[i];
				musicTypeButtons[i].interactable = false;
			}

			// type is a per-iteration local, so each handler captures its own value. A click
			// restyles all type buttons first and then informs the caller; AddTo ends the
			// subscription with this GameObject.
			musicTypeButtons[i].OnClickAsObservable()
				.Subscribe(_ => 
				{
					UpdateMusicType(type);
					changeEvent(type);
				})
				.AddTo(gameObject);
		}

		// 難易度ボタン
		for (int i = 0; i < levelButtons.Length; i++)
		{
			LevelType type = (LevelType)(i + 1);

			levelButtons[i].OnClickAsObservable()
				.Subscribe(_ => 
				{
					// LevelChangeEvent is read at click time, so SetMusicData must have run before
					// any level button is pressed.
					LevelChangeEvent(type);
				})
				.AddTo(gameObject);
		}

		// ドロップ一覧
		detailButton.OnClickAsObservable()
			.Subscribe(_ =>
			{
				// Sends whatever song and level SetMusicData stored last.
				showDetailEvent(musicData, levelData);
			})
			.AddTo(gameObject);
	}


	/// <summary>
	/// 楽曲の種類ボタンの状態を更新
	/// </summary>
	private void UpdateMusicType(MusicType selectMusicType)
	{
		// Changes sprites only and leaves interactable untouched, so types disabled in SetListData
		// stay disabled.
		for (int i = 0; i < musicTypeButtons.Length; i++)
		{
			MusicType type = (MusicType)(i + 1);

			musicTypeButtons[i].gameObject.GetComponent<Image>().sprite = type == selectMusicType ? (type == MusicType.Event ? eventOnSprite : musicTypeOnSprite) : musicTypeOffSprite;
			musicTypeTextImages[i].sprite = type == selectMusicType ? musicTypeTextOnSprites[i] : musicTypeTextOffSprites[i];
		}
	}


	/// <summary>
	/// 楽曲リストデータをセット
	/// </summary>
	public void SetMusicData(NwDataLiveList.OutParameter.Music musicData, Dictionary<LevelType, NwDataLiveList.OutParameter.Music.Level> levelList, LevelType selectLevelType, Action<LevelType> changeEvent)
	{
		// 楽曲データ保持
		this.musicData = musicData;

		musicTitle.text = musicData.name;
		// genre is 1-based: genre 1 uses genreSprites[0].
		genreImage.sprite = genreSprites[this.musicData.genre - 1];
		for (int i = 0; i < sdImages.Length; i++)
		{
			// One SD icon per live member, up to sdImages.Length; spare slots are hidden. unit_id
			// is 1-based into sdSprites.
			if (i < this.musicData.live_member_list.Length)
			{
				sdImages[i].gameObject.SetActive(true);
				sdImages[i].sprite = sdSprites[this.musicData.live_member_list[i].unit_id - 1];
			}
			else
			{
				sdImages[i].gameObject.SetActive(false);
			}
		}

		LevelChangeEvent = changeEvent;
		// Indexing throws KeyNotFoundException when levelList lacks selectLevelType, so callers
		// must pass a type that levelList holds. This must precede ShowCostImage, which reads
		// levelData.
		levelData = levelList[selectLevelType];
		// 消費コスト表示
		ShowCostImage();

		// ブランド表示
		BrandData brand = SingletonClass<BrandDataManager>.Instance.GetBrandData(this.musicData.brand);
		// When no brand data is found, the previous sprite stays, but the image is still resized
		// to it.
		if (brand != null)
		{
			brandImage.sprite = brand.MusicBrandSprite;
		}
		brandImage.SetNativeSize();

		// 楽曲の種類と難易度の表示
		levelNumImage.sprite = levelNumSprites[levelData.level - 1];
		for (int i = 0; i < levelStars.Length; i++)
		{
			// One star per level value, each star using the selected difficulty's colored sprite;
			// level 3 fills stars 0 to 2 and leaves the rest empty.
			levelStars[i].sprite = (i < levelData.level) ? levelStarSprites[(int)selectLevelType - 1] : levelStarEmptySprite;
		}

		// Difficulty slot i is LevelType i + 1. Only levels present in levelList are clickable,
		// and only the selected one gets its ON sprite.
		for (int i = 0; i < levelButtons.Length; i++)
		{
			LevelType type = (LevelType)(i + 1);
			if (levelList.ContainsKey(type))
			{
				levelButtons[i].interactable = true;
				levelButtons[i].gameObject.GetComponent<Image>().sprite = (type == selectLevelType) ? levelButtonOnSprites[i] : levelButtonOffSprites[i];
			}
			else
			{
				levelButtons[i].gameObject.GetComponent<Image>().sprite = levelButtonOffSprites[i];
				levelButtons[i].interactable = false;
			}
		}

		// 難易度開放条件
		if (1 < this.musicData.next_level && 0 < this.musicData.next_level_clear_count)	// next_levelが2以上 and 次のレベル解放クリア数が0より大きい:候補がある
		{
			levelConditionObj.SetActive(true);
			// next_level is 1-based into conditionLevelSprites: next_level 3 shows slot 1 as the
			// current level and slot 2 as the unlock target. The guard next_level > 1 keeps
			// next_level - 2 from going negative.
			currentLevelImage.sprite = conditionLevelSprites[this.musicData.next_level - 2];
			nextLevelImage.sprite = conditionLevelSprites[this.musicData.next_level - 1];
			currentLevelImage.SetNativeSize();
			nextLevelImage.SetNativeSize();
			nextLevelCount.SetScore(this.musicData.next_level_clear_count);
		}
		else
		{
			// Hidden when there is no higher level to unlock or no clear count is required.
			levelConditionObj.SetActive(false);
		}

		// キャンペーン中
		campaignObj.SetActive(this.musicData.is_opened_campaign);
	}


	/// <summary>
	/// 消費スタミナ or スカウトチケット画像を表示
	/// </summary>
	private void ShowCostImage()
	{
		// The ticket cost applies only when a ticket is needed and no stamina is; a level with
		// both costs positive shows the stamina board.
		bool isScoutTicket = (levelData.use_live_ticket >= 1) && (levelData.use_stamina <= 0);	// スカウトチケットを使用する条件

		ticketCountObj.SetActive(isScoutTicket);
		// The owned ticket count is written even while ticketCountObj is hidden.
		useTicketCount.text = SingletonClass<GameData>.Instance.UserData.LiveTicket.ToString();
		costBoardImage.sprite = isScoutTicket ? useTicketSprite : useStaminaSprite;
		// E.g. use_live_ticket 1 with use_stamina 0 shows the ticket board reading 1; use_stamina
		// 10 shows the stamina board reading 10.
		useCostText.text = isScoutTicket ? levelData.use_live_ticket.ToString() : levelData.use_stamina.ToString();
	}
}
