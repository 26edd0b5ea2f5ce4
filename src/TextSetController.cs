/*
 * Forwards text, alignment, line spacing and font size to one UI Text, which must be assigned in
 * the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextSetController : MonoBehaviour {

	#region field

	[SerializeField]
	private Text mainText;

	#endregion

	#region method
		
	public void Set(string text){
		mainText.text = text;
	}

	public void Set(string text, TextAnchor anchor){
		mainText.text = text;
		mainText.alignment = anchor;
	}

	public void SetLineSpaceing(float lineSpace){
		mainText.lineSpacing = lineSpace;
	}

	public void SetFontSize(int fontSize){
		mainText.fontSize = fontSize;
	}

	#endregion

}
