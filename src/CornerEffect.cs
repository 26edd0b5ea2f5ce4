/*
 * Handles a corner animation's sound effects. OnPlaySe builds an SE name from the
 * CornerSoundNameFormat and an entry of seIds, plays it and keeps the returned source. Stop halts
 * those sources, force-unbinds the scenario CPK for every configured SE id and deactivates the
 * object. SetData moves a title text under textTarget when one is assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;

public class CornerEffect : MonoBehaviour
{
	[SerializeField] Animator animator;
	[SerializeField] int[] seIds;
	[SerializeField] Transform textTarget;
	[SerializeField] int fontSize = 32;

	/// <summary>
	/// Grows by one with each OnPlaySe call, so Stop can halt every source started so far.
	/// </summary>
	List<CriAtomSource> playSeList = new List<CriAtomSource>();

	public int[] SeIds { get { return seIds; } }

	public UniRx.Triggers.ObservableStateMachineTrigger GetTrigger()
	{
		return animator.GetBehaviour<UniRx.Triggers.ObservableStateMachineTrigger>();
	}

	public void SetData(Text titleText)
	{
		// Without a textTarget, the title text is left untouched, including its active state.
		if(textTarget != null)
		{
			titleText.gameObject.SetActive(true);
			titleText.fontSize = fontSize;
			titleText.transform.SetParent(textTarget);
			titleText.transform.localPosition = Vector3.zero;
			titleText.transform.localScale = Vector3.one;
		}	
	}

	/// <summary>
	/// seIndex is a position in seIds, not an SE id: with seIds {5, 9}, index 1 builds the name
	/// from 9.
	/// </summary>
	void OnPlaySe(int seIndex)
	{
		var seName = string.Format(GameMaster.GetData<AssetName>().CornerSoundNameFormat, seIds[seIndex]);
		var src = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(CRI.Adx2.SoundCategory.SE, seName, false, 1f, 1f, 0f, 0f, false);
		playSeList.Add(src);
	}

	public void Stop()
	{
		foreach(var src in playSeList)
		{
			src.Stop();
		}

		foreach (var seId in seIds)
		{
			var seName = string.Format(GameMaster.GetData<AssetName>().CornerSoundNameFormat, seId);
			//再生するSEのCpkアンバインド
			LoaderManager.UnbindCpkForce(CRI.Adx2.BinderType.Scenario, seName);
		}

		gameObject.SetActive(false);
	}
}
