/*
 * Creates an icon detail board under a target transform and runs an optional callback once loading
 * is finished. Init stores the callback and CreateIcon instantiates and initializes the board.
 * LoadWait then polls the loader each frame until it reports idle before invoking the callback.
 */
using UnityEngine;
using System.Collections;
using Icon;
using UnityEngine.UI;

public class IconDetailPopup : MonoBehaviour
{
	// 詳細プレハブ
	[SerializeField]
	private IconDetailBoard detailIcon = null;

	// アイコンターゲット
	[SerializeField]
	private Transform iconTarget;

	// 詳細タイトル
	[SerializeField]
	private Text infoText;

	// ロード最後に用意したいイベント
	private System.Action action;

	/// <summary>
	/// The integer id becomes its decimal string, so both overloads feed the same board path.
	/// </summary>
	public void Init(int iconId, int id, System.Action loadedEvent = null, CardOverAllData cardData = null)
	{
		action = loadedEvent;
		CreateIcon(iconId, id.ToString(), cardData);
	}

	public void Init(int iconId, string id, System.Action loadedEvent = null, CardOverAllData cardData = null)
	{
		action = loadedEvent;
		CreateIcon(iconId, id, cardData);
	}

	/// <summary>
	/// アイコンを作成します
	/// </summary>
	/// <param name="iconId"></param>
	/// <param name="id"></param>
	/// <param name="cardData"></param>
	private void CreateIcon(int iconId, string id, CardOverAllData cardData)
	{
		var obj = Instantiate(detailIcon);
		obj.transform.SetParent(iconTarget);
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;

		obj.InitDetailData(iconId, id, cardData);

		StartCoroutine(LoadWait());
	}

	/// <summary>
	/// ロード完了を待ってイベントを実行します
	/// </summary>
	private IEnumerator LoadWait()
	{
		// IsLoading is a static property with no tie to this board, so the callback runs on the
		// first frame it reads false.
		while (LoaderManager.IsLoading)
		{
			yield return null;
		}

		if (action != null)
			action.Invoke();
	}
}
