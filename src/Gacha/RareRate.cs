/*
 * Holds one rarity tier's draw rate and its per-card breakdown, copied out of a gacha info network
 * response. Each SetRateData overload copies rare and rate, then rebuilds CardList as a new array
 * holding one Card per entry of the response's card_list. The two overloads run the same steps and
 * differ only in the type they read from.
 */
using UnityEngine;
using MsgPack;
using System;

namespace Gacha
{
	[Serializable]
	public class RareRate
	{
		[Serializable]
		public class Card
		{
			/// <summary>
			/// Values are set only here; the private setters keep a Card read-only after
			/// construction, and Rate stays a string exactly as received.
			/// </summary>
			public Card(string cardId, string cardName, int category, int genre, bool isPickUp, string rate)
			{
				this.CardId = cardId;
				this.CardName = cardName;
				this.Category = category;
				this.Genre = genre;
				this.IsPickup = isPickUp;
				this.Rate = rate;
			}

			public string CardId { get; private set; }
			public string CardName { get; private set; }
			public int Category { get; private set; }
			public int Genre { get; private set; }
			public bool IsPickup { get; private set; }
			public string Rate { get; private set; }
		}

		public int Rare { get; private set; }
		public string Rate { get; private set; }
		/// <summary>
		/// Starts as an empty array rather than null, so callers can loop over CardList before any
		/// data is set.
		/// </summary>
		public Card[] CardList { get; private set; } = new Card[0];

		public void SetRateData(NwDataGachaInfo.OutParameter.RareRate rareRate)
		{
			this.Rare = rareRate.rare;
			this.Rate = rareRate.rate;
			// When card_list is null or empty, CardList is left as it was, so cards from an
			// earlier call on this instance remain.
			if (rareRate.card_list != null && rareRate.card_list.Length > 0)
			{
				var max = rareRate.card_list.Length;
				this.CardList = new Card[max];
				for (int i = 0; i < max; ++i)
				{
					var at = new Card(rareRate.card_list[i].card_id, rareRate.card_list[i].card_name, rareRate.card_list[i].category, rareRate.card_list[i].genre, rareRate.card_list[i].is_pickup, rareRate.card_list[i].rate);
					this.CardList[i] = at;
				}
			}
		}

		public void SetRateData(NwDataGachaInfo.OutParameter.SuperRareRate superRate)
		{
			this.Rare = superRate.rare;
			this.Rate = superRate.rate;
			if (superRate.card_list != null && superRate.card_list.Length > 0)
			{
				var max = superRate.card_list.Length;
				this.CardList = new Card[max];
				for (int i = 0; i < max; ++i)
				{
					var at = new Card(superRate.card_list[i].card_id, superRate.card_list[i].card_name, superRate.card_list[i].category, superRate.card_list[i].genre, superRate.card_list[i].is_pickup, superRate.card_list[i].rate);
					this.CardList[i] = at;
				}
			}
		}
	}
}
