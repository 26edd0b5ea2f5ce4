/*
 * Fills a scrollable list with one row per border player and reports readiness once loading has
 * stopped. Init stores the callback and builds the rows, then InitEnd resets the scrollbar and
 * waits for LoaderManager to go idle before calling the callback once.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

/// <summary>
/// イベントランキング閾値情報表示画面の基底クラス
/// </summary>
public class RankingBorderListPopup : MonoBehaviour
{
	/// <summary>表示アイテム</summary>
	[SerializeField]
	protected RankingList listItem;
	/// <summary>アイテム表示位置</summary>
	[SerializeField]
	protected Transform listTarget;
	/// <summary>スクロールバー</summary>
	[SerializeField]
	private Scrollbar scrollbar;

	/// <summary>終了時処理</summary>
	private Action finished = null;

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="data">ボーダー情報</param>
	/// <param name="loadFinished">読込終了時処理</param>
	public void Init(NwDataLiveEventRankingInfo.OutParameter.RankingBorderData data, Action loadFinished)
	{
		// The callback is kept in a field so the later subscription in InitEnd can call it and
		// then clear it.
		this.finished = loadFinished;

		// リスト作成
		for (int i = 0; i < data.border_player_info_list.Length; i++)
		{
			// データの取得
			var info = data.border_player_info_list[i];

			// リストの作成
			RankingList rank = Instantiate(listItem);
			rank.transform.SetParent(listTarget);
			// The last argument is false, so each row shows the point title with the event_point
			// value instead of a score.
			rank.Init(
				info.ranking, 
				info.user_code,
				info.user_name,
				info.level,
				info.event_point,
				info.oshimen_id,
				info.illust_card_id,
				info.is_my_account,
				false
				);
		}

		InitEnd();
	}
	/// <summary>
	/// 初期化終了処理
	/// </summary>
	private void InitEnd()
	{
		scrollbar.value = 1.0f;
		// ロード終了待機処理
		this.ObserveEveryValueChanged(_ => LoaderManager.IsLoading)
				.Where(flag => flag == false)
				.Take(1)
				.Subscribe(_ =>
					{
						// Clearing the field after the call keeps the callback from running a
						// second time.
						if (this.finished != null)
						{
							this.finished();
							this.finished = null;
						}
					}
				).AddTo(gameObject);
	}
}
