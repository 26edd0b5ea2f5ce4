/*
 * Builds the news history list from an already fetched news array. Each entry gets one board under
 * contentTarget showing its date and caption, and clicking it reports its array index. A back
 * button calls backEvent, and all subscriptions end with this object through AddTo.
 */
using VELBEVEX;
using VELBEVEX.Network;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class MenuHistoryNewsList : MonoBehaviour
{
	
	[SerializeField] Sprite titleSprite;
	[SerializeField] GameObject newsListBoardPrefab;
	[SerializeField] Transform contentTarget;
	[SerializeField] Transform bannerParent;
	[SerializeField] MenuBanner bannerPrefab;
	[SerializeField] Button backButton;

	public Sprite TitleSprite { get { return titleSprite; } }

	public void Init(NwDataHomeNewsList.OutParameter.News[] news_list, System.Action<int> buttonEvent, System.Action backEvent)
	{
		transform.localPosition = Vector3.zero;

		//newsListの表示
		for (var i = 0; i < news_list.Length; i++)
		{
			var target = Instantiate(newsListBoardPrefab);
			target.transform.SetParent(contentTarget);
			target.transform.localPosition = Vector3.zero;

			var news = news_list[i];
			var board = target.GetComponent<MenuNewsListBoard>();
			board.SetUpdate(news.update_at);
			board.SetCaption(news.caption);
			// A per-iteration copy is needed because every closure shares i, which would read
			// news_list.Length once the loop ends.
			var buttonIndex = i;

			var button = target.GetComponent<Button>();
			button.OnClickAsObservable()
				.Subscribe(_ =>
				{
					buttonEvent(buttonIndex);
				})
				.AddTo(gameObject);
		}

		transform.localPosition = Vector3.zero;

		backButton.OnClickAsObservable()
			.Subscribe(x => backEvent())
			.AddTo(gameObject);
	}
}
