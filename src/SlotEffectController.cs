/*
 * Drives a slot-style monitor that shows brand logos. Awake builds a list with the no-brand logo
 * first, followed by each existing brand's monitor logo. OnChangeMonitorSprite, called at each
 * card change, shows the next logo in a cycle, and OnSlotEnd shows the logo of CurrentCard's brand
 * or the no-brand logo.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SlotEffectController : MonoBehaviour
{
	private CardOverAllData currentCard;
	[SerializeField]
	private Image monitorImage;
	[SerializeField]
	private Sprite brandNoneLogo;

	private List<Sprite> existBrandList = new List<Sprite>();
	private int showId;

	/// <summary>
	/// Must be set before OnSlotEnd, which reads its brand value.
	/// </summary>
	public CardOverAllData CurrentCard { get { return currentCard; } set { currentCard = value; } }

	private void Awake()
	{
		// 登場したブランドのリストを作っておく
		existBrandList.Add(brandNoneLogo);
		foreach (var brand in SingletonClass<BrandDataManager>.Instance.ExistBrandList)
		{
			existBrandList.Add(brand.MonitorLogo);
		}
		showId = 0;
	}

	// カードが変わるタイミングで呼びだされる
	public void OnChangeMonitorSprite()
	{
		// Shows the current entry and then advances with wrap-around; with 3 brands the list has 4
		// entries, so showId runs 0 to 3 and then back to 0.
		monitorImage.sprite = existBrandList[showId];
		showId++;
		if (showId >= existBrandList.Count)
		{
			showId = 0;
		}
	}

	// スロット終了時に呼ばれる
	public void OnSlotEnd()
	{
		// 最後にブランドロゴをSETする
		monitorImage.sprite = (CurrentCard.Values.Brand > 0 && SingletonClass<BrandDataManager>.Instance.BrandDataCount > (CurrentCard.Values.Brand - 1)) ? SingletonClass<BrandDataManager>.Instance.GetBrandData(CurrentCard.Values.Brand).MonitorLogo : brandNoneLogo;
		// The brand's logo is used only when Brand is at least 1 and Brand - 1 is below
		// BrandDataCount, for example ids 1 to 5 when there are 5 brands; any other value shows
		// brandNoneLogo. showId is reset so the next spin starts from the no-brand logo.
		showId = 0;
	}
}
