/*
 * Controls paging for a list. The prev and next buttons move a zero-based page index, number
 * sprites show the one-based current and total pages, and the callback given to Init receives each
 * new index. Init must run before any click, and InitPage sets the bounds and the arrow state.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;


public class ListBoardPageController : MonoBehaviour
{
	#region SerializeFields
	[SerializeField]
	private Button prevButton;
	[SerializeField]
	private Button nextButton;
	[SerializeField]
	private NumberSpriteController currentPageNoCtrl;
	[SerializeField]
	private NumberSpriteController MaxPageNoCtrl;
	#endregion

	#region	Fields
	private int currentPageIndex;
	private int maxPageIndex;

	private System.Action<int> changeEvent;
	#endregion

	#region PublicMethods
	public void Init(System.Action<int> changeEvent)
	{
		this.changeEvent = changeEvent;
		prevButton.OnClickAsObservable().Subscribe(x => {
			ChangePage(-1);
		}).AddTo(gameObject);

		nextButton.OnClickAsObservable().Subscribe(x => {
			ChangePage(1);
		}).AddTo(gameObject);
	}


	public void InitPage(int pageIdx, int itemCount, int showCount)
	{
		InitMaxPageNum(itemCount, showCount);
		InitCurrentPage(pageIdx);

		UpdateArrowInteractable();
	}
	public void ChangePage(int sendPage)
	{
		var isChange = false;

		var tempPageIndex = currentPageIndex + sendPage;
		// Moves outside 0..maxPageIndex are ignored, and the callback is not called.
		if (tempPageIndex >= 0 && tempPageIndex <= maxPageIndex)
		{
			InitCurrentPage(tempPageIndex);
			isChange = true;
		}

		if (isChange)
		{
			changeEvent(currentPageIndex);
		}
	}
	public void InitMaxPageNum(int itemCount, int showCount)
	{
		// This is ceiling division: 25 items at 10 per page gives 2 with remainder 5, so 3 pages
		// and maxPageIndex 2. A showCount of zero throws.
		var count = (itemCount) / showCount;
		var mod = (itemCount) % showCount;
		if (mod != 0) count++;

		maxPageIndex = count - 1;

		MaxPageNoCtrl.SetSprite(count, false, false);
		// A single page hides both arrows. Zero items gives a count of 0 and a maxPageIndex of -1,
		// which keeps them shown.
		var isShow = maxPageIndex != 0;
		prevButton.gameObject.SetActive(isShow);
		nextButton.gameObject.SetActive(isShow);
	}

	private void UpdateArrowInteractable()
	{	//trueがフォーカスついてる(矢印が白)
		// The arrows are disabled on the first and last page respectively.
		prevButton.interactable = currentPageIndex != 0;
		nextButton.interactable = currentPageIndex != maxPageIndex;
	}
	private void InitCurrentPage(int index)
	{
		currentPageIndex = index;
		currentPageNoCtrl.SetSprite(index + 1, false, false);
	}

	#endregion
}
