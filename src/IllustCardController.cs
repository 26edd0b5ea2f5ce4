/*
 * One illustration tile on the home illustration screen. Init stores the id and thumbnail and
 * subscribes the click handler. A click loads a larger image: the oshimen's medium default image
 * when the id is empty, or the card's front texture otherwise. It then opens a confirmation popup,
 * and confirming sends the change command, stores the result in user data and returns to the top
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
using VELBEVEX.Network;
using UniRx;
using Card;

public class IllustCardController : MonoBehaviour
{
	[SerializeField]
	private Button illustButton = default;
	[SerializeField]
	private RawImage illustImage = default;
	[SerializeField]
	private IllustCardConfirm confirmPopup = default;
	[SerializeField]
	private Sprite changeSprite = default;

	private string illustId = string.Empty;

	public string IllustId
	{
		get
		{
			return illustId;
		}
	}

	/// <summary>
	/// Subscribes the click handler each time it runs; HomeIllustChangeController calls it once per
	/// newly created tile.
	/// </summary>
	public void Init(string illustId, Texture2D tex)
	{
		this.illustId = illustId;
		illustImage.texture = tex;
		OnClickEvent();
	}

	// タッチしたら確認ウインドウ起こす
	private void OnClickEvent()
	{
		illustButton.OnClickAsObservable()
			.Where(_ =>
			{
				// Clicks are ignored while the menu is busy and on the tile that is already the
				// home illustration.
				return !Menu.IsBusy && SingletonClass<GameData>.Instance.UserData.ShowHomeCardId != illustId;
			})
			.Subscribe(_ =>
			{
				// An empty id marks the default character entry, which has no card, so the medium
				// default image is loaded instead.
				if (string.IsNullOrEmpty(illustId))
				{
					var oshimenId = (int)SingletonClass<GameData>.Instance.UserData.OshimenType;
					var fileName = string.Format(GameMaster.GetData<AssetName>().HomeDefaultMediumCharaFileFormat, oshimenId);
					LoaderManager.LoadData<Texture2D>(fileName, (assetName, asset) =>
					{
						if (asset != null)
						{
							ClickEvent(asset);
						}
						else
						{
							// If the image fails to load, an error is shown, and closing it closes
							// every popup.
							PopupWindowManager.Error(SystemErrorType.DownloadAsset, () =>
							{
							   PopupWindowManager.CloseAll();
							});
						}
					});
				}
				else
				{
					SingletonClass<CardDataManager>.Instance.GetNormalSprites(this.illustId, (string assetName, CardNormalTexturesData data) =>
					{
						if (data != null)
						{
							ClickEvent(data.FrontTex);
						}
						else
						{
							PopupWindowManager.Error(SystemErrorType.DownloadAsset, () =>
							{
								PopupWindowManager.CloseAll();
							});
						}
					});
				}
			})
			.AddTo(this.gameObject);
	}

	private void ClickEvent(Texture2D frontTex)
	{
		var popup = Instantiate(confirmPopup);
		popup.Init(frontTex);
		var open = PopupWindowManager.OpenCustom(popup.gameObject,
			okEvent: () =>
			{
				// The confirmation popup object is destroyed before the command is sent; the
				// cancel path below destroys it as well.
				Destroy(popup.gameObject);
				var cmd = new NwCmdHomeChangeIllust(illustId);
				cmd.SucceededEvent = (data) =>
				{
					// Stores the command's response in the shared user data before the success
					// popup appears.
					SingletonClass<GameData>.Instance.UserData.Set(data);
				};
				NetworkManager.ExecCmd<NwCmdHomeChangeIllust>(cmd, (err) =>
				{
					if (err == null)
					{
						PopupWindowManager.Open(TextManager.Get(TextType.TopIllustChange.Changed),
							okEvent: () =>
							{
								// ホーム画面に戻る
								SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.MenuTop);
							},
							noEvent: null, buttonSpriteType: PopupWindow.ButtonSpriteType.Close, sizeType: PopupWindow.SizeType.Small);
					}
					else
					{
						// Any command error is handed to NwErrorProcess.Analyze, and the menu
						// stays where it is.
						NwErrorProcess.Analyze(err);
					}
				});
			},
			noEvent: () =>
			{
				Destroy(popup.gameObject);
			}, buttonSpriteType: PopupWindow.ButtonSpriteType.Close);
		// Button 0 shows changeSprite as the decision button, and button 1 is a plain close
		// button.
		open.SetButtonSprite(0, PopupWindow.ButtonSingleSpriteType.Decision, changeSprite);
		open.SetButtonSprite(1, PopupWindow.ButtonSingleSpriteType.Close, null);
	}
}
