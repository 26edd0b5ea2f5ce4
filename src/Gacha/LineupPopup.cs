/*
 * Shows a gacha's drop-rate lineup in two tabs, normal and super rare, each filled from its own
 * list in the gacha info response; the tab buttons bring the clicked panel to the front.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

namespace Gacha
{
	public class LineupPopup : MonoBehaviour
	{
		[SerializeField] private ProvisionTabController[] provisionTabControllers;
		[SerializeField] private Button[] tabButtons;

		/// <summary>
		/// These values double as indices into both serialized arrays: Normal is 0 and Super is 1.
		/// </summary>
		public enum Provision
		{
			Normal,
			Super
		}

		public void Init(int type, NwDataGachaInfo.OutParameter infoData)
		{
			provisionTabControllers[Provision.Normal.GetHashCode()].SetDatas(infoData.rare_rate_list);
			provisionTabControllers[Provision.Super.GetHashCode()].SetButton(true);
			provisionTabControllers[Provision.Super.GetHashCode()].SetDatas(infoData.super_rare_rate_list);

			// Clicking a tab hides that tab's background, shows the other tab's background, and
			// moves the clicked panel to last sibling so it draws on top; AddTo ends the
			// subscription when this GameObject is destroyed.
			tabButtons[Provision.Normal.GetHashCode()].OnClickAsObservable().Subscribe(_ =>
			{
				provisionTabControllers[Provision.Normal.GetHashCode()].SetButton(false);
				provisionTabControllers[Provision.Super.GetHashCode()].SetButton(true);
				provisionTabControllers[Provision.Normal.GetHashCode()].gameObject.transform.SetAsLastSibling();
			}).AddTo(gameObject);

			tabButtons[Provision.Super.GetHashCode()].OnClickAsObservable().Subscribe(_ =>
			{
				provisionTabControllers[Provision.Normal.GetHashCode()].SetButton(true);
				provisionTabControllers[Provision.Super.GetHashCode()].SetButton(false);
				provisionTabControllers[Provision.Super.GetHashCode()].gameObject.transform.SetAsLastSibling();
			}).AddTo(gameObject);
		}
	}
}
