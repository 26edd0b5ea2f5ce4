using System;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;

/// <summary>
/// Terms-of-use dialog on the title screen. Open shows it; the accept button hides it and goes on
/// with the accepted callback.
/// </summary>
public class TopUsePolicyWindow : MonoBehaviour
{
	[SerializeField]
	private Text messageText;

	[SerializeField]
	private Button acceptButton;

	private Action acceptedEvent;

	void Awake()
	{
		acceptButton.onClick.AddListener(OnAccept);
	}

	/// <summary>
	/// Shows the terms. onAccepted runs once, after the player accepts them.
	/// </summary>
	public void Open(Action onAccepted)
	{
		acceptedEvent = onAccepted;
		messageText.text = TextManager.Get(TextType.Top.UsePolicyToggle);
		gameObject.SetActive(true);
	}

	void OnAccept()
	{
		gameObject.SetActive(false);
		var accepted = acceptedEvent;
		acceptedEvent = null;
		if (accepted != null) {
			accepted();
		}
	}
}
