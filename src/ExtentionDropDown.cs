/*
 * A Dropdown that, once its list opens, scrolls the list toward the selected option and tints that
 * option's toggle. CreateDropdownList starts a coroutine that waits frame by frame for the
 * "Dropdown List" child, then computes a normalized scroll position, applies it and colors the
 * matching toggle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// サイズを動的に変化させるDropDown
/// </summary>
public class ExtentionDropDown : Dropdown {

	#region 座標指定

	private bool autoFormatPosition = true;
	public bool AutoFormatPosition{
		get{
			return autoFormatPosition;
		}
		set{
			autoFormatPosition = value;
		}
	}
	public float HorizontalPosition {
		get;
		set;
	}
	public float VerticalPosition {
		get;
		set;
	}

	public Vector2 NormalizedPosition{
		get {
			return new Vector2(HorizontalPosition, VerticalPosition);
		}
		set {
			HorizontalPosition = value.x;
			VerticalPosition = value.y;
		}
	}

	#endregion

	/// <summary>
	/// 選択時の色
	/// </summary>
	private Color selectColor = new Color (200f, 0f, 0f);

	/// <summary>
	/// 実際にトグル登録されるオリジナルを元に、クローンを作る感じに使う。
	/// </summary>
	/// <returns>The dropdown list.</returns>
	/// <param name="template">Template.</param>
	protected override GameObject CreateDropdownList(GameObject template)
	{
		GameObject clone = base.CreateDropdownList (template);

		this.StartCoroutine (this.IterateSet(clone));

		return clone;
	}

	private IEnumerator IterateSet(GameObject clone){

		ScrollRect scrollRect = clone.GetComponent<ScrollRect> ();
		// Without a vertical scrollbar the coroutine ends at once, so the list is neither scrolled
		// nor tinted.
		if (scrollRect == null || scrollRect.verticalScrollbar == null)
			yield break;

		while (true) {
			// Polled once per frame until the list instance exists as a child of this dropdown.
			Transform list = this.gameObject.transform.FindChild ("Dropdown List");
			if (list != null) {
				// When this is off, the NormalizedPosition set from outside is applied unchanged.
				if (AutoFormatPosition) {
					if (scrollRect.horizontalScrollbar != null) {
						HorizontalPosition = (float)this.value / (float)this.options.Count;
					} else {
						HorizontalPosition = 0;
					}

					if (scrollRect.verticalScrollbar != null) {

						//要のサイズを取得
						float height = scrollRect.GetComponent<RectTransform> ().sizeDelta.y;

						//キャンバス全体のサイズを取得
						float contentHeight = scrollRect.content.sizeDelta.y;

						// Example: 10 options, contentHeight 300 and height 100 give deltaY 30.
						// Value 5 leaves 150 > 100, so y = 0.5 and normalizeY = 0.5 / (1 - 1/3) =
						// 0.75. Value 8 leaves 60 < 100, so VerticalPosition becomes 1.
						if (height >= contentHeight) {
							VerticalPosition = 0f;
						} else {
							//要素の数を数える
							int itemNum = this.options.Count;

							//要素一つのサイズを算出
							float deltaY = contentHeight / itemNum;	
							if (height > (itemNum - this.value) * deltaY) {
								VerticalPosition = 1;
							} else {
								//正規化をスキップした位置
								float y = (float)this.value / (float)itemNum;

								//正規化 + コリジョン近似値(暫定）
								float normalizeY = y / (1 - (height / contentHeight));							

								//半端に上を向かないようにする
								VerticalPosition = normalizeY;
							}
						}
					} else {
						VerticalPosition = 0;
					}
				}


				// ScrollRect counts 1 as the top, so subtracting from one turns a top-based offset
				// into its convention. For example, 0.75 becomes 0.25.
				scrollRect.normalizedPosition = Vector2.one - NormalizedPosition;

				var selectOptionItem = this.options [this.value];
				var selectItem = list.GetComponentsInChildren<Toggle>()
					.FirstOrDefault(item => item.name.Contains(selectOptionItem.text));

				if (selectItem != null) {
					var cb = selectItem.colors;
					cb.normalColor = selectColor;
					cb.highlightedColor = selectColor;

					selectItem.colors = cb;
				}

				yield break;
			}
			yield return null;
		}
	}
}
