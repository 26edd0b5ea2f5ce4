/*
 * Shows home news in one popup window whose content area swaps between the current news list, a
 * history list and a single news item. Each switch first fetches data from the server.
 * ChangeNewsPart then destroys the previous content and parents the new one under newsPartParent,
 * which is taken from the list when the popup first opens. newsPopupWindow is shared state: it is
 * set when a popup opens and cleared when it closes, and the switch methods reuse it for sprites.
 * OpenNewsInfoImmediately opens a separate single-item popup, with a link button when the item has
 * a link.
 */
using System;
using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// ホームの📰お知らせ表示用
/// </summary>
public class MenuNewsPopup : SingletonMonoBehaviour<MenuNewsPopup>
{
	/// <summary>
	/// Prefabs cloned on each switch; ChangeNewsPart or closing the popup destroys the clones.
	/// </summary>
	[SerializeField] MenuNewsList newsListPrefab = default;
    [SerializeField] MenuHistoryNewsList historyNewsListPrefab = default;
    [SerializeField] MenuNewsInfo newsInfoPrefab = default;

	/// <summary>
	/// Parent the first list has after OpenCustom places it; all later content goes there.
	/// </summary>
	Transform newsPartParent;
	/// <summary>
	/// Content currently shown; only one exists at a time.
	/// </summary>
	GameObject newsPart;

	PopupWindow newsPopupWindow;
    /// <summary>
    /// Optional; runs after the list popup is closed.
    /// </summary>
    public Action CallBackEvent { private get; set; }
	
	/// <summary>
	/// isHistory selects the history list. completedEvent runs only on success; errors go to
	/// NwErrorProcess, and then no callback runs.
	/// </summary>
	void ExecNewsApi(bool isHistory, Action<NwDataHomeNewsList.OutParameter> completedEvent)
	{
		var cmd = new NwCmdHomeNewsList(isHistory);

        NetworkManager.ExecCmd(cmd, error =>
        {
            if (error == null)
            {
                completedEvent(cmd.Data.OutParam);
            }
            else
            {
                NwErrorProcess.Analyze(error);
            }
        });
	}

	void ChangeNewsPart(GameObject part)
    {
        // The old content is destroyed before the new one takes its place.
        if (newsPart != null)
        {
            Destroy(newsPart);
        }

        newsPart = part;
        part.transform.SetParent(newsPartParent);
        part.transform.localPosition = Vector3.zero;
        part.transform.localScale = Vector3.one;
    }

	public void OpenNewsPopup()
    {
		SwitchNewsList();
    }

    /// <summary>
    /// ログインボーナスの処理からお知らせを表示する場合こちらを呼ぶ
    /// </summary>
    /// <param name="bannerId"></param>
    /// <param name="newsId"></param>
    public void OpenNewsInfoImmediately(int bannerId, int newsId)
    {
        // Nothing opens if the call fails or returns no item.
        var cmd = new NwCmdHomeNewsInfo(newsId);

        NetworkManager.ExecCmd(cmd, error =>
        {
            if (error == null)
            {
                var news = cmd.Data.OutParam;
                if (news != null)
                {
                    var newsInfoWindow = Instantiate(newsInfoPrefab);
                    newsInfoWindow.gameObject.SetActive(true);
                    // No back button, since there is no list to return to.
                    newsInfoWindow.HideBackButton();

                    // Uses a fixed caption when the item has none.
                    var caption = !string.IsNullOrEmpty(news.caption) ? news.caption : "[お知らせ]";
                    // The window's own action does nothing; the popup buttons handle closing.
                    var ok = new Action(() => { });
                    newsInfoWindow.Init(caption, news, ok);

                    bool useLink = !string.IsNullOrEmpty(news.link_name);
                    var cancel = new Action(() =>
                    {
                        Destroy(newsInfoWindow.gameObject);
                        newsPopupWindow = null;
                    });
                    var decision = new Action(() => 
                    {
                        var kpicmd = new NwCmdKpiExternalTransition(bannerId); 
                        NetworkManager.ExecCmd(kpicmd, _error =>
                        {
                            // The link is opened once the KPI call ends, whether or not the call
                            // succeeded. The window is closed only after that.
                            Application.OpenURL(news.link_name);
                            Destroy(newsInfoWindow.gameObject);
                            newsPopupWindow = null;
                        });
                    });

                    // The decision button is passed only when the item has a link; otherwise only
                    // closing is possible.
                    if (useLink)
                    {
                        newsPopupWindow = PopupWindowManager.OpenCustom(newsInfoWindow.gameObject, cancel, decision, null, PopupWindow.ButtonSpriteType.Close); 
                    }
                    else
                    {
                        newsPopupWindow = PopupWindowManager.OpenCustom(newsInfoWindow.gameObject, cancel, null, null, PopupWindow.ButtonSpriteType.Close);
                    }

                    newsPopupWindow.HideTitleSprite();
                }
            }
            else
            {
                NwErrorProcess.Analyze(error);
            }
        });    
    }

	void SwitchNewsList()
	{
		ExecNewsApi(false, data => 
		{
			if (data != null)
			{
				var newsList = Instantiate(newsListPrefab);

				// The popup is opened only once. Later calls, such as going back from history or
				// an item, reuse it and only swap the content.
				if (newsPopupWindow == null)
				{
					newsPopupWindow = PopupWindowManager.OpenCustom(newsList.gameObject, 
					(() => 
					{
						// Closing destroys the current content and clears the shared window, so
						// the next open creates a new one. It then runs the optional callback.
						Destroy(newsPart);
						newsPopupWindow = null;

						if (this.CallBackEvent != null)
						{
							this.CallBackEvent();
						}
					}), 
					null, null, PopupWindow.ButtonSpriteType.Close);
					// Taken here, so it is set before the ChangeNewsPart call below.
					newsPartParent = newsList.transform.parent;
				}

				newsList.gameObject.SetActive(true);
				ChangeNewsPart(newsList.gameObject); 
				
				// index is a position in data.news_list; false makes back from the item return to
				// the current list.
				var onItemSelected = new Action<int>(index => SwitchNewsInfo(data.news_list[index].caption, data.news_list[index].news_id, false)); 
				var onChangeToHistory = new Action(() => SwitchHistoryNewsList());

				var popup = newsPopupWindow;
				// Sprites are reapplied on each switch, because the item view hides the title.
				popup.SetButtonSprite(0, null, PopupWindow.ButtonType.Cancel);
				popup.SetTitleSprite(newsList.TitleSprite);
				newsList.Init(data, onItemSelected, onChangeToHistory);
			}	
		});
	}
 
	void SwitchHistoryNewsList()
	{
		ExecNewsApi(true, data => 
		{
			var historyNewsList = Instantiate(historyNewsListPrefab);
			historyNewsList.gameObject.SetActive(true);
			ChangeNewsPart(historyNewsList.gameObject);

			// true makes back from the item return to the history list.
			var onItemSelected = new Action<int>(index => SwitchNewsInfo(data.news_list[index].caption, data.news_list[index].news_id, true));
			var onBack = new Action(() => SwitchNewsList());

			historyNewsList.Init(data.news_list, onItemSelected, onBack);

			// The popup is already open here, since the history list is reached only from a list
			// inside it.
			var popup = newsPopupWindow;
			popup.SetButtonSprite(0, null, PopupWindow.ButtonType.Cancel);
			popup.SetTitleSprite(historyNewsList.TitleSprite);
		});
	}

    /// <summary>
    /// hideBackButton defaults to false, and the calls in this class leave it at that.
    /// </summary>
    void SwitchNewsInfo(string caption, int newsId, bool isHistory, bool hideBackButton = false)
    {
        var cmd = new NwCmdHomeNewsInfo(newsId);

        NetworkManager.ExecCmd(cmd, error =>
        {
            if (error == null)
            {
                var news = cmd.Data.OutParam;
                if (news != null)
                {
                    var newsInfo = Instantiate(newsInfoPrefab);
                    newsInfo.gameObject.SetActive(true);
                    ChangeNewsPart(newsInfo.gameObject);

                    if (hideBackButton)
                    {
                        newsInfo.HideBackButton();
                    }

                    // Back fetches the list again from the server rather than reusing the earlier
                    // data.
                    var onBack = new Action( 
                    () => 
                    {
                        if (isHistory)
                        {
                            SwitchHistoryNewsList();
                        }
                        else
                        {
                            SwitchNewsList();
                        }
                    });
                    newsInfo.Init(caption, news, onBack);

                    var popup = newsPopupWindow;
                    // The item view has no title sprite; the list views set it again when shown.
                    popup.HideTitleSprite();
                }
            }
            else
            {
                NwErrorProcess.Analyze(error);
            }
        });
    }
}
