/*
 * Renders one gacha history entry: the card name, the pull time, how the pull was paid for, and a
 * card icon that is created only after the card's base data loads successfully.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Card;
using VELBEVEX;
using Icon;

public class GachaHistoryItem : MonoBehaviour
{
	[SerializeField] private Text titleText;
	[SerializeField] private Text detailText;
	[SerializeField] private Text timeStampText;
	[SerializeField] private IconBoard iconBase;
	[SerializeField] private Transform iconTarget;
	public void SetData(NwDataGachaHistory.OutParameter.GachaHistory data)
	{
		titleText.text = data.card_name;

		// DateTime.Parse throws FormatException if gacha_at is not a parseable date.
		var nwTime = DateTime.Parse(data.gacha_at);
		timeStampText.text = string.Format(TextManager.Get(TextType.DricaShop.HistoryDateFormat), nwTime.ToString("yyyy/MM/dd HH:mm"));

		// A premium ticket takes precedence, so a ticket-paid pack 3 still reads as a ticket pull,
		// not a ten-pack.
		if (data.is_premium_ticket)
		{
			detailText.text = TextManager.Get(TextType.DricaShop.HistoryTicket);
		}
		else if (data.pack_id == 3)
		{
			detailText.text = TextManager.Get(TextType.DricaShop.HistoryPack10);
		}
		else
		{
			detailText.text = TextManager.Get(TextType.DricaShop.HistoryPack1);
		}

		var cardData = new CardOverAllData();
		// Without option JSON, the card is built with zero rare, brand and evolution values and no
		// compatibility.
		if (string.IsNullOrEmpty(data.option_json))
		{
			cardData.SetValueData(data.card_id, 0, 0, 0, null);
		}
		else
		{
			var options = JsonUtility.FromJson<CardOption>(data.option_json);
			cardData.SetValueData(data.card_id, options.rare, options.brand, options.evolution_type, options.compatibility);
		}

		SingletonClass<CardDataManager>.Instance.LoadBaseData(cardData,isSucceeded =>
		{
			if (isSucceeded)
			{
				var icon = Instantiate(iconBase);
				icon.SetCardData(cardData);
				// This SetParent call keeps world position, so scale and position are reset
				// afterwards to place the icon at the target's origin.
				icon.transform.SetParent(iconTarget.transform);
				icon.transform.localScale = Vector3.one;
				icon.transform.localPosition = Vector3.zero;
			}
		});
	}
}
