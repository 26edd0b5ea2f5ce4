/*
 * Builds the current news screen once the option popup window stops animating. It creates one
 * board per news entry, each showing a date and caption and reporting its index on click, then
 * adds an event banner if this object is active. The history button is wired at once to
 * historyEvent, and all subscriptions end with this object through AddTo.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using VELBEVEX;
using VELBEVEX.Network;

public class MenuNewsList : MonoBehaviour 
{
	[SerializeField] Sprite titleSprite;
	[SerializeField] GameObject newsListBoardPrefab;
	[SerializeField] Transform contentTarget;
	[SerializeField] Transform bannerParent;
	[SerializeField] MenuBanner bannerPrefab;
	[SerializeField] Button historyButton;

	public Sprite TitleSprite { get { return titleSprite; } }

	public void Init(NwDataHomeNewsList.OutParameter data, System.Action<int> buttonEvent, System.Action historyEvent)
	{
		//ページを全部開ききって表示開始
		OptionPopUpWindow.Window.ObserveEveryValueChanged(x => OptionPopUpWindow.Window.IsAnime)
			.Where(x => OptionPopUpWindow.Window.IsAnime == false)
			.Subscribe(x =>
			{
				var news_list = data.news_list;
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
					// Copied per iteration so each handler reports its own position; a closure
					// over i would see news_list.Length for every board.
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

				//バナーの表示
				if (gameObject.activeSelf)
				{
					// Reached only when this object is active by its own flag (activeSelf, not
					// activeInHierarchy).
					var banner = Instantiate(bannerPrefab);
					banner.transform.SetParent(bannerParent);
					banner.transform.localPosition = Vector3.zero;
					// SetParent keeps world scale, so the prefab's local scale is restored
					// explicitly.
					banner.transform.localScale = bannerPrefab.transform.localScale;
					// The first two callbacks do nothing; clicks pass the banner id, type and link
					// name to MenuBanner.ClickBanner.
					banner.InitBanner(data.event_banner_list, () => { }, () => { },
						(bannerId, type, linkName) =>
						{
							MenuBanner.ClickBanner(bannerId, type, linkName);
						});
				}
				
			})
			.AddTo(gameObject);

		historyButton.OnClickAsObservable()
				.Subscribe(x =>
				{
					historyEvent();
				})
				.AddTo(gameObject);
	}

}
