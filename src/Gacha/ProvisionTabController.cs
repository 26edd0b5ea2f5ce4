/*
 * Populates one lineup tab from either the normal or the super-rare rate list. Both overloads
 * convert each server entry into a RareRate and pass it to SetData, which lights up that rarity's
 * summary row and appends a ProvisionRateByRare section. A null list hides the whole tab.
 */
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;

namespace Gacha
{
	public class ProvisionTabController : MonoBehaviour
	{
		[SerializeField] private LineupPopup.Provision provisionType;
		[SerializeField] private GameObject[] rareRateObjList;
		[SerializeField] private Text[] rareTextList;
		[SerializeField] private Transform provisionRateItemTarget;
		[SerializeField] private ProvisionRateByRare provisionRatePrefab;
		[SerializeField] private Image backGround;
		[SerializeField] private Text rateText;

		/// <summary>
		/// Only toggles the background image; LineupPopup shows it on whichever tab is not
		/// selected.
		/// </summary>
		public void SetButton(bool isActive)
		{
			backGround.gameObject.SetActive(isActive);
		}

		public void SetDatas(NwDataGachaInfo.OutParameter.RareRate[] rareRates)
		{
			if (rareRates == null)
			{
				gameObject.SetActive(false);
				return;
			}

			if (rateText != null && rateText.gameObject != null)
			{
				rateText.text = TextManager.Get(TextType.DricaShop.ProvisionRateInfo);
			}

			foreach (var item in rareRates)
			{ 
				var rateData = new RareRate();
				rateData.SetRateData(item);
				SetData(rateData);
			}
		}

		public void SetDatas(NwDataGachaInfo.OutParameter.SuperRareRate[] superRareRates)
		{
			if (superRareRates == null)
			{
				gameObject.SetActive(false);
				return;
			}

			if (rateText != null && rateText.gameObject != null)
			{
				rateText.text = TextManager.Get(TextType.DricaShop.ProvisionRateInfo);
			}

			foreach (var item in superRareRates)
			{
				var rateData = new RareRate();
				rateData.SetRateData(item);
				SetData(rateData);
			}
		}

		/// <summary>
		/// The summary row and its text are indexed by rarityId - 1. Two entries with the same
		/// rarity overwrite the row text but still add two sections.
		/// </summary>
		private void SetData(RareRate rateData)
		{
			var rarityId = SingletonClass<CardDataManager>.Instance.GetRarityId((Card.Rarity)rateData.Rare);
			rareRateObjList[rarityId - 1].gameObject.SetActive(true);
			rareTextList[rarityId - 1].text = string.Format(TextManager.Get(TextType.DricaShop.ProvisionRateSufix), rateData.Rate);

			var provisionListControl = Instantiate(provisionRatePrefab);
			provisionListControl.transform.SetParent(provisionRateItemTarget, false);
			provisionListControl.Init(rateData);
		}
	}
}
