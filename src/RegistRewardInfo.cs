/*
 * Lays out a reward message panel. SetInfo writes the title and body texts, then a per-pattern
 * method sets font sizes, local positions and whether the title is visible. NoReward hides the
 * title and leaves its size and position as they were, while the other two patterns show it again,
 * so one panel can switch between patterns.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegistRewardInfo : MonoBehaviour
{
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text bodyText;
	/// <summary>
	/// RegistController picks the value from how many codes were initial entries.
	/// </summary>
	public enum Pattern
	{
		AllReward,
		Reward,
		NoReward,
	}
	public void SetInfo(string title, string body, Pattern pattern)
	{
		this.titleText.text = title;
		this.bodyText.text = body;
		switch (pattern)
		{
			case Pattern.AllReward:
				SetAllRewardPattern();
				break;
			case Pattern.Reward:
				SetRewardPattern();
				break;
			case Pattern.NoReward:
				SetNoRewardPattern();
				break;
			default:
				break;
		}
	}

	private void SetAllRewardPattern()
	{
		this.titleText.gameObject.SetActive(true);
		this.titleText.fontSize = 50;
		this.bodyText.fontSize = 40;
		this.titleText.gameObject.transform.localPosition = new Vector3(0, -135, 0);
		this.bodyText.gameObject.transform.localPosition = new Vector3(0, 0, 0);
	}

	private void SetRewardPattern()
	{
		this.titleText.gameObject.SetActive(true);
		this.titleText.fontSize = 50;
		this.bodyText.fontSize = 30;
		this.titleText.gameObject.transform.localPosition = new Vector3(0, -50, 0);
		this.bodyText.gameObject.transform.localPosition = new Vector3(0, 25, 0);
	}

	private void SetNoRewardPattern()
	{
		this.titleText.gameObject.SetActive(false);
		this.bodyText.fontSize = 34;
		this.bodyText.gameObject.transform.localPosition = new Vector3(0, 50, 0);

	}
}
