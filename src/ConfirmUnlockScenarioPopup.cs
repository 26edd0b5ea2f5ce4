/*
 * Fills an unlock confirmation popup from a needed count, a held count and whether unlocking is
 * possible, and shows the icon of item 12 with its count hidden. The close and shop buttons are
 * shown and wired only when unlocking is not possible. CloseEvent must be set before either of
 * those buttons is pressed.
 */
using Icon;
using VELBEVEX;
using System;
using UniLinq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmUnlockScenarioPopup : MonoBehaviour
{
	/// <summary>
	/// Id of the item whose icon is placed on the popup.
	/// </summary>
	const int itemId = 12;
	[SerializeField] Text descriptionText;
	[SerializeField] Text haveText;
	[SerializeField] Text attentionText;
	[SerializeField] Transform iconRoot;
	[SerializeField] IconBoard iconBoard;

	[SerializeField] Button close;
	[SerializeField] Button transit;

	public Action CloseEvent { private get; set; }
	public Action TransitEvent { private get; set; }

	public void Init(int needCount, int possessionCount, bool isCanUnlock)
	{
		haveText.text = string.Format(TextManager.Get(TextType.ScenarioUnlock.HaveNum), possessionCount);
		descriptionText.text = string.Format(TextManager.Get(TextType.ScenarioUnlock.NeedNumMessage), needCount);
		// The message is chosen by isCanUnlock, but both variants are formatted with needCount.
		var type = isCanUnlock ? TextType.ScenarioUnlock.UseMessage : TextType.ScenarioUnlock.NumShortageMessage ;
		attentionText.text = string.Format(TextManager.Get(type), needCount);
		var board = Instantiate(iconBoard);
		board.transform.SetParent(iconRoot);
		board.transform.localScale = Vector3.one;
		board.transform.localPosition = Vector3.zero;
		board.SetDataType(IconType.Item, itemId, 1);
		board.HideCount();

		if (!isCanUnlock)
		{
			close.gameObject.SetActive(true);
			transit.gameObject.SetActive(true);
			// Both subscriptions share this flag, so after the first click on either button their
			// Where filters drop every later click, and CloseEvent runs at most once.
			var isClose = false;
			close.OnClickAsObservable()
			.Where(_=> !isClose)
			.Subscribe(_ =>
			{
				isClose = true;
				CloseEvent();
			}).AddTo(gameObject);
	
			transit.OnClickAsObservable()
			.Where(_ => !isClose)
			.Subscribe(_ =>
			{
				isClose = true;
				CloseEvent();
				// CloseEvent runs before the menu switches to the shop.
				SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.Shop);
			}).AddTo(gameObject);
		}
	}
}
