/*
 * Shows one corner's downloaded logo and its new marker, and opens that corner's scenario list
 * when clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Scenario
{
	public class ScenarioCornerListItem : MonoBehaviour
	{
		[SerializeField] Image newImage;
		[SerializeField] Button readButton;
		[SerializeField] Material unlockedMaterial;
		[SerializeField] Material lockedMaterial;

		int cornerId;

		public void SetData(int cornerId, bool isNew)
		{
			this.cornerId = cornerId;

			var cornerData = ScenarioAssetLoader.MainCornerDatas[this.cornerId];
			readButton.GetComponent<Image>().sprite = cornerData.Logo;
			newImage.enabled = isNew;

			// Stores the corner id statically and caches this list's page so that returning
			// restores it, while the main list's scroll is reset.
			readButton.OnClickAsObservable()
				.Subscribe(x =>
					{
						ScenarioMainList.CornerId = this.cornerId;
						ScenarioMainList.ResetScroll();
						ScenarioCornerList.CacheScroll();
						Menu.Instance.ChangeMenu(MenuType.ScenarioMainList);
					}).AddTo(gameObject);
		}
	}
}
