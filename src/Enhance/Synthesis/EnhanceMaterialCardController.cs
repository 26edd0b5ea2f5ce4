namespace Enhance.Synthesis
{
	using UnityEngine;
	using UniRx;
	using UnityEngine.UI;

	/// <summary>
	/// One selectable slot for a single unit of a material item; tapping it asks the owner's
	/// PushEvent whether the selection toggles and mirrors the answer.
	/// </summary>
	public class EnhanceMaterialCardController : MonoBehaviour
	{
		/// <summary>
		/// カード決定SE
		/// </summary>
		private const string decisionSe = "se_decision_01";

		/// <summary>
		/// カードキャンセルSE
		/// </summary>
		private const string backSe = "se_back_01";

		/// <summary>
		/// 素材画像
		/// </summary>
		[SerializeField]
		private Image materialImage;

		/// <summary>
		/// 素材のボタン
		/// </summary>
		[SerializeField]
		private Button materialButton;

		/// <summary>
		/// 選択中のオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject selectObj;

		/// <summary>
		/// 素材のカードの枠
		/// </summary>
		[SerializeField]
		private GameObject frameImage;

		/// <summary>
		/// 選択中か
		/// </summary>
		public bool IsSelect { get; private set; }

		/// <summary>
		/// 表示している素材のアイテムID
		/// </summary>
		public int ItemId { get; set; }

		/// <summary>
		/// 素材をタップしたときのイベント
		/// </summary>
		private PushEvent pushEvent;

		private void Start()
		{
			var seName = string.Empty;
			materialButton.OnClickAsObservable().Subscribe(_ =>
			{
				// タップしたときの処理をやる
				if (pushEvent != null)
				{
					// The delegate gets the current state and returns the new one, so the owner
					// can refuse a toggle (for example at the selection limit) by returning the
					// old value.
					IsSelect = pushEvent(ItemId, IsSelect);
					if (IsSelect)
					{
						seName = decisionSe;
						selectObj.SetActive(true);
					}
					else
					{
						seName = backSe;
						selectObj.SetActive(false);
					}
					// The sound follows the resulting state, so a refused select still plays the
					// back sound when the slot stays unselected.
					SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(seName, false);
				}
			}).AddTo(gameObject);


		}

		/// <summary>
		/// 素材の情報を入れていく
		/// </summary>
		/// <param name="itemId">アイテムID</param>
		/// <param name="materialSprite">素材画像</param>
		/// <param name="pushEvent">素材をタップしたときの処理</param>
		public void SetMaterialInfo(int itemId, Sprite materialSprite, PushEvent pushEvent)
		{
			// A null sprite marks a slot beyond the usable count: it is hidden and made
			// non-interactable, and ItemId and the event are left as they were.
			if (materialSprite == null)
			{
				frameImage.SetActive(false);
				materialImage.gameObject.SetActive(false);
				materialButton.interactable = false;
				return;
			}

			ItemId = itemId;
			materialImage.sprite = materialSprite;
			this.pushEvent = pushEvent;
		}

		/// <summary>
		/// 素材の画像を白く表示
		/// </summary>
		public void ShowWhite()
		{
			materialImage.color = Color.white;
		}

		/// <summary>
		/// 素材の画像をグレーで表示
		/// </summary>
		public void ShowGray()
		{
			materialImage.color = Color.gray;
		}

		/// <summary>
		/// リセット
		/// </summary>
		public void Reset()
		{
			// 選択中オブジェクトを非アクティブ化する
			if (selectObj != null)
			{
				selectObj.SetActive(false);
			}

			IsSelect = false;
		}
	}
}
