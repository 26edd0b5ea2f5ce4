/*
 * Builds the campaign clear text from a string holding one bracketed music name. The text before 【
 * stays at 36 points. The name is turned red, the localized campaign message is added after it,
 * and both are set to 26 points.
 */
using VELBEVEX;
using RichTextUtility;
using UnityEngine;
using UnityEngine.UI;

public class ClearCampaignPopup : MonoBehaviour
{
	private const int musicFontSize = 36;
	private const int descriptionFontSize = 26;
	private const string frontParseChar = "【";
	private const string endParseChar = "】";

	[SerializeField] Text description = null;

	public void Init(string openMusicName)
	{
		int frontIdx = openMusicName.IndexOf(frontParseChar);
		int endIdx = openMusicName.IndexOf(endParseChar);
		string frontText = openMusicName.Substring(0, frontIdx);
		// The name keeps both brackets; for "ab【cd】ef", frontIdx is 2 and endIdx is 5, giving
		// "【cd】". Text after 】 is dropped, and 【 must come before 】.
		string musicName = openMusicName.Substring(frontIdx, endIdx - frontIdx + 1);
		description.fontSize=musicFontSize;//楽曲名のサイズに変更
		description.text = frontText+(musicName.ChangeFontColor(Color.red, false)+TextManager.Get(TextType.LiveResult.ClearCampaingn)).ChangeFontSize(descriptionFontSize);
	}
}
