/*
 * Shows one news article. Init sets the caption and message at once, then waits until
 * OptionPopUpWindow.Window is no longer animating before ShowNewsList downloads the event banner.
 * The banner board appears only when a texture arrives, and a download failure raises a
 * DownloadAsset error popup. HideBackButton lets a caller remove the back button.
 */
using VELBEVEX;
using System.IO;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class MenuNewsInfo : MonoBehaviour
{
	[SerializeField] Text titleText;
	[SerializeField] Text messageText;
	[SerializeField] Sprite titleSprite;
	[SerializeField] GameObject bannerBoard;
	[SerializeField] RawImage bannerImage;
	[SerializeField] Button backButton;

	public Sprite TitleSprite { get { return titleSprite; } }

	public void HideBackButton()
	{
		backButton.gameObject.SetActive(false);
	}

	public void Init(string caption, NwDataHomeNewsInfo.OutParameter data, System.Action backEvent)
	{
		titleText.text = caption;
		messageText.text = data.message;

		//ページを全部開ききって表示開始
		OptionPopUpWindow.Window.ObserveEveryValueChanged(x => OptionPopUpWindow.Window.IsAnime)
			.Where(x => OptionPopUpWindow.Window.IsAnime == false)
			.Subscribe(x =>
			{
				ShowNewsList(data);
			})
			.AddTo(gameObject);
		
		backButton.OnClickAsObservable()
			.Subscribe(x => backEvent())
			.AddTo(gameObject);

	}

	void ShowNewsList(NwDataHomeNewsInfo.OutParameter data)
	{
		// バナー表示
		if (data.event_banner_data != null && !string.IsNullOrEmpty(data.event_banner_data.resource_path))
		{
			var fileName = data.event_banner_data.resource_path;
			// The banner is fetched from the resource server by its relative path, and its hash is
			// passed to the loader with the file name.
			var url = $"{VELBEVEX.Network.NetworkSetting.ResourceServerAddress}/{fileName}";
			var hash = data.event_banner_data.resource_hash;
			LoaderManager.LoadTextureDirect(url, fileName, hash,
				(tex) =>
				{
					if (tex != null)
					{
						bannerBoard.SetActive(true);
						var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
						// The material is kept only for names ending in _CP or _CPA once the
						// extension is stripped, so "ev_CP.png" keeps it while "ev.png" clears it
						// to null.
						bannerImage.material = fileNameWithoutExtension.EndsWith("_CP") || fileNameWithoutExtension.EndsWith("_CPA") ? bannerImage.material : null;
						bannerImage.texture = tex;
					}
				},
				exceptionMessage =>
				{
					PopupWindowManager.Error(SystemErrorType.DownloadAsset);
				});
		}
	}

}
