/*
 * Drives one jacket tile in a scrolling live-select carousel. Init stores its fixed scroll slot
 * and wires the target button, SetWeekHelpButton wires the drop-list and help buttons, and SetData
 * fills the tile with a song, a level and a texture. Tiles are reused, so MusicIndex changes while
 * ScrollIndex stays fixed. Reset sets MusicIndex to -1, which no valid list index equals.
 * SetPriority fades, scales and sorts the tile by its distance from the center. Button handlers
 * read musicData and levelData at click time, so they act on the latest SetData.
 */
using UnityEngine;
using UnityEngine.UI;
using Live;
using System;
using UniRx;

/// <summary>
/// ライブ選択楽曲画像
/// </summary>
public class LiveSelectJacket : MonoBehaviour
{
	[SerializeField]
	private Canvas canvas;
	[SerializeField]
	private CanvasGroup canvasGroup;
	[SerializeField]
	private RawImage jacketImage;
	[SerializeField]
	private GameObject fullComboImage;
    [SerializeField]
    private GameObject newImage;
	[SerializeField]
	private Button targetButton;
	[SerializeField]
	private GameObject weekdayObj;			// 曜日オブジェクト
	[SerializeField]
	private Image weekdayLiveTypeImage;		// 曜日ライブタイプ画像
	[SerializeField]
	private Sprite[] weekdayLiveTypeSprites;	// 曜日ライブタイプ画像リスト
	[SerializeField]
	private Image weekdayImage;				// 曜日画像
	[SerializeField]
	private Sprite[] weekdaySprites;		// 曜日画像リスト
	[SerializeField]
	private Sprite[] weekdayTargetCharaSprites;		// 曜日対象キャラ画像リスト
	[SerializeField]
	private Image[] weekdayTargetCharaImages;			// 曜日対象キャラ画像
	[SerializeField]
	private Button weekdayHelpButton;	// 理解度アップスイッチさせているかどちらか要素が出なかった場合はヘルプボタン

	[SerializeField]
	private DropItemListPopup dropItemPop;
	[SerializeField]
	private Button dropDetailButton;     // 曜日開催中かつ、ドロップ発生時はドロップ情報表示ボタン

    [SerializeField]
    private Image scoreRankImage;
    [SerializeField]
    private Image comboRankImage;
    [SerializeField]
    private Image clearRankImage;
    [SerializeField]
    private Sprite[] rankSprites;

    private NwDataLiveList.OutParameter.Music musicData;		// 楽曲データ
	private NwDataLiveList.OutParameter.Music.Level levelData;	// 選択中レベル固有データ
	public int ScrollIndex { get; private set; } // 画像と楽曲インデックスは異なり固定枚数で動くため スクロール画像インデックス
	public int MusicIndex { get; private set; } // スクロール楽曲インデックス
	public float Priority { get; private set; } // 画面中心と画像の距離 ※0～正数 0が中心
	public float ScrollRate { get; private set; } // 画面スクロールとの比率 上1下-1


	public void Init(int idx, Action<NwDataLiveList.OutParameter.Music, NwDataLiveList.OutParameter.Music.Level> showTargetEvent)
	{
		ScrollIndex = idx;

		// 必要獲得理解度ポップ
		targetButton.OnClickAsObservable()
			.Subscribe(_ =>
			{
				// Sends the stored song and level, which are both null after SetData received no
				// level.
				showTargetEvent(musicData, levelData);
			})
			.AddTo(gameObject);
	}

	/// <summary>
	/// Both handlers ignore clicks while levelData is null, so a tile cleared by SetData does
	/// nothing.
	/// </summary>
	public void SetWeekHelpButton()
	{
		// ドロップアイテムボタン
		dropDetailButton.OnClickAsObservable()
			.Where(_ => levelData != null)
			.Subscribe(_ =>
			{
				// A new popup is instantiated on each click and destroyed by the first callback
				// passed to OpenCustom.
				DropItemListPopup pop = Instantiate(dropItemPop);
				pop.Create(levelData.drop_item_list, musicData.name, levelData.level_type);

				PopupWindowManager.OpenCustom(pop.gameObject, () =>
				{
					Destroy(pop.gameObject);
				}, null, null, PopupWindow.ButtonSpriteType.Close);
			})
			.AddTo(gameObject);

		// 理解度・対象キャラ説明ボタン（ライブ詳細表示のポップとは別）
		weekdayHelpButton.OnClickAsObservable()
			.Where(_ => levelData != null)
			.Subscribe(_ =>
			{
				// Shows the song's event description in a close-only window.
				PopupWindowManager.Open(
					musicData.event_data.description,
					() =>
					{
						// 閉じる
					},
					null,
					null,
					PopupWindow.ButtonSpriteType.Close);
			})
			.AddTo(gameObject);
	}

	/// <summary>
	/// 曲画像オブジェクトにデータをセットする
	/// </summary>
	/// <param name="idx"></param>
	/// <param name="musicData"></param>
	/// <param name="jacketTex"></param>
	public void SetData(int idx, NwDataLiveList.OutParameter.Music musicData, NwDataLiveList.OutParameter.Music.Level levelData, Texture2D jacketTex)
	{
		MusicIndex = idx;
		jacketImage.texture = jacketTex;

		if (levelData != null)
		{
			// The same song and difficulty return early. MusicIndex and the texture are already
			// updated, but the marks and the whole weekday section below are skipped.
			if (this.musicData != null && this.musicData.music_id == musicData.music_id
				&& this.levelData != null && this.levelData.level_type == levelData.level_type)
			{
				// 同一楽曲・難易度では更新不要
				return;
			}

			this.musicData = musicData;
			this.levelData = levelData;

			bool isNew = false;
			// NEW shows when any difficulty of the song is new, not only the selected one.
			foreach(NwDataLiveList.OutParameter.Music.Level _level in musicData.level_list)
            {
				isNew |= _level.is_new;
            }
			newImage.SetActive(isNew);

			// Ranks index rankSprites directly, so slot 0 is never shown; a rank of 0 or less
			// hides the image, and score_rank 3 uses rankSprites[3].
			if (0 < levelData.score_rank)
            {
                scoreRankImage.gameObject.SetActive(true);
                scoreRankImage.sprite = rankSprites[levelData.score_rank];
            }
            else
            {
                scoreRankImage.gameObject.SetActive(false);
            }
            if (0 < levelData.combo_rank)
            {
                comboRankImage.gameObject.SetActive(true);
                comboRankImage.sprite = rankSprites[levelData.combo_rank];
            }
            else
            {
                comboRankImage.gameObject.SetActive(false);
            }
            // フルコンマークの表示/非表示
            if (levelData.combo_rank == 5)
            {
                // Only a combo_rank of exactly 5 shows the full-combo mark.
                fullComboImage.SetActive(true);
            }
            else
            {
                fullComboImage.SetActive(false);
            }
            if (0 < levelData.clear_rank)
            {
                clearRankImage.gameObject.SetActive(true);
                clearRankImage.sprite = rankSprites[levelData.clear_rank];
            }
            else
            {
                clearRankImage.gameObject.SetActive(false);
            }
        }
        else
        {
            // With no level, every mark is hidden and the stored song and level are cleared, so
            // the next SetData with a level always redraws.
            scoreRankImage.gameObject.SetActive(false);
            comboRankImage.gameObject.SetActive(false);
            clearRankImage.gameObject.SetActive(false);
            newImage.SetActive(false);
            fullComboImage.SetActive(false);
            this.musicData = null;
			this.levelData = null;
		}

		dropDetailButton.gameObject.SetActive(false);	// ドロップボタン非表示デフォ
		weekdayHelpButton.gameObject.SetActive(false);  // ヘルプボタン非表示デフォ
                                                        // 曜日情報更新
        if (musicData.music_type == ((int)Live.MusicType.Weekday)
			|| musicData.music_type == ((int)Live.MusicType.Grade)
			|| musicData.music_type == ((int)Live.MusicType.Event)
				&& levelData != null && levelData.has_common_event_data)
        {
            // && binds before ||, so Weekday and Grade songs always get here, while Event songs
            // need a non-null level with has_common_event_data. event_type is 1-based for
            // weekdayLiveTypeSprites: event_type 2 uses slot 1.
            WeekType wT = (WeekType)musicData.event_data.event_type;
            int _idx = musicData.event_data.event_type -1;
            if (wT == WeekType.MovieLive)
            {
                // 映像タイプは表示なし
                weekdayLiveTypeImage.gameObject.SetActive(false);
            }
            else
            {
                weekdayLiveTypeImage.sprite = weekdayLiveTypeSprites[_idx];
                weekdayLiveTypeImage.gameObject.SetActive(true);
            }


				// week_id indexes weekdaySprites directly; the sprite is set for all three types
				// but shown only for Weekday songs.
				weekdayImage.sprite = weekdaySprites[musicData.event_data.week_id];
				weekdayImage.gameObject.SetActive(musicData.music_type == ((int)Live.MusicType.Weekday));  // 曜日ライブだけ曜日画像出す※他は画像がないので

			// ドロップ or 理解度・対象キャラボタン
			if(levelData != null && levelData.drop_item_list != null && levelData.drop_item_list.Length > 0)
			{
				// Both buttons were hidden above, so exactly one shows: drop when the level has
				// drops, help otherwise, including for a null level.
				dropDetailButton.gameObject.SetActive(true);
			}
			else
			{
				weekdayHelpButton.gameObject.SetActive(true);
			}

			SetWeekdayTargetChara(musicData);

			weekdayObj.SetActive(true);
		}
		else
		{
			// Other song types hide the whole weekday panel; the drop and help buttons keep their
			// hidden defaults.
			weekdayObj.SetActive(false);
		}
	}

	/// <summary>
	/// 対象キャラ画像設定
	/// </summary>
	/// <param name="musicData"></param>
	private void SetWeekdayTargetChara(NwDataLiveList.OutParameter.Music musicData)
	{
		// 画像非表示
		foreach (Image image in weekdayTargetCharaImages)
		{
			// Every slot is hidden first, so icons from an earlier song don't linger when the new
			// target list is shorter or empty.
			image.gameObject.SetActive(false);
		}

		// 対象キャラIDが存在すれば設定
		string targetStr = musicData.event_data.target_chara_ids;
		if (!string.IsNullOrEmpty(targetStr))
		{
			// The i-th id fills image slot i and is 1-based into weekdayTargetCharaSprites, so
			// there must be no more ids than weekdayTargetCharaImages.
			var targets = targetStr.ToIntArray();
			if (targets != null && targets.Length > 0)
			{
				// 対象キャラ数分
				for (int i = 0; i < targets.Length; i++)
				{
					weekdayTargetCharaImages[i].sprite = weekdayTargetCharaSprites[targets[i] - 1];
					weekdayTargetCharaImages[i].gameObject.SetActive(true);
				}
			}
		}
	}


	/// <summary>
	/// 楽曲画像インデックスをリセットする
	/// </summary>
	public void Reset()
	{
		// -1 matches no valid list index; SetData assigns a real index again.
		MusicIndex = -1;
	}

	/// <summary>
	/// 曲画像の座標に応じた重要度を代入する
	/// </summary>
	public void SetPriority(float priority, float rate)
	{
		// E.g. priority 0 gives order 20, alpha 1 and scale 1; priority 0.25 gives order 15, alpha
		// 0.45 and scale 0.75.
		canvas.sortingOrder = (int)(priority * -20f) + 20;	// しきい値10  10~30
		canvasGroup.alpha = 1f - priority * 2.2f;	// しきい値0.5 0~1
		transform.localScale = Vector3.one * (1f - priority * 1.0f);	// しきい値0.5 0.5~1

		Priority = priority;
		ScrollRate = rate;
	}

	/// <summary>
	/// On destroy, the texture and sprite references on the images are cleared and the serialized
	/// sprite arrays are emptied.
	/// </summary>
	private void OnDestroy()
	{
		jacketImage.texture = null;
		weekdayLiveTypeImage.sprite = null;
		weekdayImage.sprite = null;
		scoreRankImage.sprite = null;
		comboRankImage.sprite = null;
		clearRankImage.sprite = null;

		for (int i = 0; i < weekdayTargetCharaImages.Length; i++)
		{
			weekdayTargetCharaImages[i].sprite = null;
		}

		for (int i = 0; i < weekdayLiveTypeSprites.Length; i++)
		{
			weekdayLiveTypeSprites[i] = null;
		}

		for (int i = 0; i < weekdaySprites.Length; i++)
		{
			weekdaySprites[i] = null;
		}

		for (int i = 0; i < weekdayTargetCharaSprites.Length; i++)
		{
			weekdayTargetCharaSprites[i] = null;
		}

        for (int i = 0; i < rankSprites.Length; i++)
        {
            rankSprites[i] = null;
        }
    }
}
