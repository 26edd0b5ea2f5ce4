/*
 * Shows the fan-service label: a title image or a text line, plus a number of stars. Each star
 * appears after its own delay, and the label hides itself once its animation finishes. OnDisable
 * resets the image, text and stars, so each Play starts from a clean state.
 */
using AnimatorExtension;
using MonoBehaviourExtension;
using UnityEngine;
using UnityEngine.UI;

public class LiveFanserLabel : MonoBehaviour
{
	[SerializeField] Animator fanserAnime;
	[SerializeField] Text fanserText;
	[SerializeField] private RawImage titleImage;
	[SerializeField] private float[] startTimes;
	[SerializeField] private GameObject[] stars;

	public void Play(Texture tex, LiveFanser.Rarity rarity, string mainText)
	{
		fanserAnime.gameObject.SetActive(true);
		if (tex != null)
		{
			titleImage.gameObject.SetActive(true);
			titleImage.texture = tex;
			titleImage.SetNativeSize();
			var rect = titleImage.GetComponent<RectTransform>();
			var size = rect.sizeDelta;
			// Keeps the native height but halves the width. For example, 400×100 becomes 200×100.
			size.x = size.x * 0.5f;
			rect.sizeDelta = size;
		}
		else
		{
			fanserText.gameObject.SetActive(true);
			fanserText.text = mainText;
		}

		StartCoroutine(fanserAnime.PendingEvent(() => { fanserAnime.gameObject.SetActive(false); }));
		// The rarity's numeric value is the star count, so startTimes and stars must hold at least
		// that many entries.
		for (var i = 0; i < (int) rarity; i++)
		{
			ActiveStar(i);
		}
	}

	private void ActiveStar(int idx)
	{
		// DelayTime from MonoBehaviourExtension shows star idx after startTimes[idx].
		this.DelayTime(startTimes[idx], () => { stars[idx].SetActive(true); });
	}

	/// <summary>
	/// Runs when PendingEvent's callback hides this object, clearing everything for the next Play.
	/// </summary>
	private void OnDisable()
	{
		foreach (var star in stars)
		{
			star.SetActive(false);
		}
		titleImage.gameObject.SetActive(false);
		fanserText.gameObject.SetActive(false);
	}
}
