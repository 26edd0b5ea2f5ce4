/*
 * Fills the enhancement result confirmation panel with a title and before and after texts for
 * level and AP. Each text is formatted from a localized pattern that TextManager looks up by text
 * type.
 */
namespace Enhance
{
	using UnityEngine;
    using UnityEngine.UI;
    using VELBEVEX;

    public class EnhanceResultConfirmController : MonoBehaviour
    {
	  /// <summary>
		/// タイトルテキスト
		/// </summary>
		[SerializeField]
        private Text titleText;

		/// <summary>
		/// 強化前のレベルテキスト
		/// </summary>
		[SerializeField]
		private Text beforeLevel;

		/// <summary>
		/// 強化後のレベルテキスト
		/// </summary>
		[SerializeField]
		private Text afterLevel;

		/// <summary>
		/// 強化前のAPテキスト
		/// </summary>
		[SerializeField]
		private Text beforeAp;

		/// <summary>
		/// 強化後のAPテキスト
		/// </summary>
		[SerializeField]
		private Text afterAp;

		public void Set(string resultTitle, int beforeLevel, int afterlevel, int maxLevel, int beforeAp, int afterAp)
		{
			this.titleText.text = resultTitle;
			this.beforeLevel.text = string.Format(TextManager.Get(TextType.Card.LevelFormat), beforeLevel);
			// This is the only one of the four formats given two arguments: the new level and
			// maxLevel.
			this.afterLevel.text = string.Format(TextManager.Get(TextType.CardEnhance.AfterLevelAndMax), afterlevel, maxLevel);
			this.beforeAp.text = string.Format(TextManager.Get(TextType.Card.ApFormat), beforeAp);
			this.afterAp.text = string.Format(TextManager.Get(TextType.CardEnhance.AfterAp), afterAp);
		}
	}
}
