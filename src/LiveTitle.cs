/*
 * Shows the stage name on the live title and hides the title once its animation has played
 * through.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveTitle : MonoBehaviour
{
	public Animator titleAnime;
	public Text titleName;
	public Text titleNameSub;

	void OnEnable()
	{
		titleName.text = titleNameSub.text = LiveData.LiveStageName;
	}

	// Update is called once per frame
	void Update()
	{
		// normalizedTime passes 1 after the first full pass of the current state on layer 0.
		if (titleAnime.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
		{
			gameObject.SetActive(false);
		}
	}
}
