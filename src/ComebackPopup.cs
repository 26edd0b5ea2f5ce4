/*
 * Sets the popup's description text, then passes the title texture and block image on to the
 * inherited Create overload.
 */
using UnityEngine;
using UnityEngine.UI;


//-----------------------------------------------
//! 復帰ポップアップ
//-----------------------------------------------
public class ComebackPopup : BaseRichTitlePopup
{
	[SerializeField]
	private Text presentDescText;

	public void Create(string desc, Texture2D titleTex, Image blockImage)
	{
		presentDescText.text = desc;

		Create(titleTex, blockImage);
	}
}
