/*
 * Shows one enhancement material as a selectable icon. Set fills in the owned and needed counts
 * with digit sprites, picking one of two sprite sets by whether the owned count reaches the needed
 * count. SetDetailIcon hides those counts and shows only a "×n" caption below the icon. Both
 * methods deactivate the object and turn it back on in the IconBoard.LoadImage callback once the
 * texture is assigned. Selection events from the UI event system drive a name label through its
 * animator: select plays the in state, and deselect plays the out state and then hides the label.
 */
namespace Enhance
{
	using UnityEngine;
	using System.Collections.Generic;
	using UnityEngine.UI;
	using UniRx;
	using UniRx.Triggers;
	using UnityEngine.EventSystems;
	using Icon;
	using AnimatorExtension;

	/// <summary>
	/// Derives from Selectable so the event system delivers OnSelect and OnDeselect to it.
	/// </summary>
	public class EnhanceMaterialController : Selectable
	{
		/// <summary>
		/// 必要数のテキストフォーマット
		/// </summary>
		private const string needNumTextFormat = "×{0}";

		/// <summary>
		/// カードのアイコン
		/// </summary>
		[SerializeField]
		private RawImage material;

		/// <summary>
		/// 現在の所持数と必要数の区切り「／」?の画像
		/// </summary>
		[SerializeField]
		private Image slash;

		/// <summary>
		/// 十分に所持している場合の「／」?
		/// </summary>
		[SerializeField]
		private Sprite enoughSlash;

		/// <summary>
		/// 足りていない場合の「／」?
		/// </summary>
		[SerializeField]
		private Sprite notEnoughSlash;

		/// <summary>
		/// 所持数
		/// </summary>
		[SerializeField]
		private NumberSpriteController haveMaterial;

		/// <summary>
		/// 必要数
		/// </summary>
		[SerializeField]
		private NumberSpriteController needMaterial;

		/// <summary>
		/// 必要数のテキスト
		/// </summary>
		[SerializeField]
		private Text needNumText;

		/// <summary>
		/// カード名の表示を制御しているアニメーションコンポーネント
		/// </summary>
		[SerializeField]
		private Animator iconNameAnimator;

		/// <summary>
		/// 表示しているカード名のテキスト
		/// </summary>
		[SerializeField]
		private Text iconName;

		/// <summary>
		/// レイアウト要素
		/// </summary>
		[SerializeField]
		private LayoutElement layoutElement;

		/// <summary>
		/// 十分に所持している場合に「×」と数字に使う画像のリスト
		/// </summary>
		[SerializeField]
		private List<Sprite> enoughSpriteList = new List<Sprite>();

		/// <summary>
		/// 所持数が足りていない場合に「×」と数字に使う画像のリスト
		/// </summary>
		[SerializeField]
		private List<Sprite> notEnoughSpriteList = new List<Sprite>();

		/// <summary>
		/// 素材のID
		/// </summary>
		public int MaterialId { get; set; }

		/// <summary>
		/// 素材の情報を設定
		/// </summary>
		/// <param name="iconType">アイコンタイプ</param>
		/// <param name="materialId">素材のID</param>
		/// <param name="iconName">アイコン名</param>
		/// <param name="haveNum">所持数</param>
		/// <param name="needNum">必要数</param>
		/// <param name="size">素材のサイズ</param>
		public void Set(IconType iconType, int materialId, string iconName, int haveNum, int needNum, Vector2 size)
		{
			MaterialId = materialId;

			// Kept inactive until the loader's callback below assigns the texture and reactivates
			// it, so the icon is not shown blank while loading.
			gameObject.SetActive(false);
			IconBoard.LoadImage(iconType, materialId, (img) =>
			{
				material.texture = img.Texture;
			    gameObject.SetActive(true);
			}, null);
            // Equal counts count as enough. With haveNum 3 and needNum 3, both numbers and the
            // slash use the enough sprites; with 2 and 3 they use the not-enough ones.
            if (haveNum >= needNum)
            {
                haveMaterial.SetChangeSprite(enoughSpriteList);
                needMaterial.SetChangeSprite(enoughSpriteList);
                slash.sprite = enoughSlash;
            }
            else
            {
                haveMaterial.SetChangeSprite(notEnoughSpriteList);
                needMaterial.SetChangeSprite(notEnoughSpriteList);
                slash.sprite = notEnoughSlash;
            }
			haveMaterial.SetSprite(haveNum);
		    needMaterial.SetSprite(needNum);
			this.iconName.text = iconName;
			// The serialized reference is replaced by the LayoutElement on this same object. When
			// there is none, the preferred size is left unchanged.
			layoutElement = GetComponent<LayoutElement>();
			if (layoutElement != null)
			{
				layoutElement.preferredWidth = size.x;
				layoutElement.preferredHeight = size.y;
			}
		}

		/// <summary>
		/// 詳細表示の場合の情報を設定
		/// </summary>
		/// <param name="iconType">アイコンタイプ</param>
		/// <param name="materialId">素材のID</param>
		/// <param name="iconName">アイコン名</param>
		/// <param name="needNum">必要数</param>
		/// <param name="size">素材のサイズ</param>
		public void SetDetailIcon(IconType iconType, int materialId, string iconName, int needNum, Vector2 size)
		{
			gameObject.SetActive(false);
			IconBoard.LoadImage(iconType, materialId, (img) =>
			{
				material.texture = img.Texture;
				gameObject.SetActive(true);
			}, null);

			// Set does not turn these back on, so after this call the count display stays hidden
			// on this instance.
			haveMaterial.gameObject.SetActive(false);
			needMaterial.gameObject.SetActive(false);
			slash.gameObject.SetActive(false);
			this.iconName.text = iconName;
			layoutElement = GetComponent<LayoutElement>();

			if (layoutElement != null)
			{
				// Min and preferred sizes both equal size, and the icon's RectTransform gets the
				// same size, so the layout cannot shrink the icon below it.
				layoutElement.minWidth = size.x;
				layoutElement.minHeight = size.y;
				layoutElement.preferredWidth = size.x;
				layoutElement.preferredHeight = size.y;
				var materialRect = material.GetComponent<RectTransform>();
				materialRect.sizeDelta = size;
			}

			// Places the caption half the height plus 20 below the parent's origin. For size.y
			// 100, y = -(50 + 20) = -70.
			needNumText.transform.localPosition = new Vector3(0, -(size.y*0.5f+20), 0);
			// With needNum 4 the caption reads "×4".
			needNumText.text = string.Format(needNumTextFormat, needNum);
			needNumText.gameObject.SetActive(true);
		}

		/// <summary>
		/// アイコン画像を取得
		/// </summary>
		/// <returns>アイコン画像</returns>
		public Texture GetIconTexture()
		{
			return material.texture;
		}

		/// <summary>
		/// カードを選択中
		/// </summary>
		/// <param name="eventData"></param>
		public override void OnSelect(BaseEventData eventData)
		{
			ShowMaterialName();
		}

		/// <summary>
		/// カードを選択から外れた
		/// </summary>
		/// <param name="eventData"></param>
		public override void OnDeselect(BaseEventData eventData)
		{
			HideMaterialName();
		}

		/// <summary>
		/// 選択カードの名前を表示
		/// </summary>
		private void ShowMaterialName()
		{
			iconNameAnimator.gameObject.SetActive(true);
			// Layer 0 from normalized time 0, so selecting again restarts the in animation from
			// its beginning.
			iconNameAnimator.Play("InAnim",0,0.0f);
		}

		/// <summary>
		/// 選択カードの名前を非表示
		/// </summary>
		private void HideMaterialName()
		{
			// Deactivation is left to the callback passed to the AnimatorExtension Play coroutine,
			// instead of being done at once as ShowMaterialName activates it.
			StartCoroutine(iconNameAnimator.Play("OutAnim", () =>
			{
				iconNameAnimator.gameObject.SetActive(false);
			}, 0, 0.0f, 1.0f));
		}
	}
}
