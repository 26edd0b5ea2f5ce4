/*
 * Plays gacha voice clips for the card in CurrentCard, building each cue name from a brand, genre
 * or rarity value formatted as three digits. CurrentCard must be set before any Play method runs.
 * Each method treats a volume of 0 as full volume 1.
 */
using System;
using UnityEngine;
using System.Linq;
using Card;

public class GachaSoundHelper : AnimationSoundHelper
{
	private const string gachaVoiceFormat = "vo_runway_{0:D3}_b";
	private const string gachaBrandVoiceFormat = "vo_runway_{0:D3}";
	private const string gachaVoiceExpenciveFormat = "vo_home_{0:D3}";
	private const int greatVoiceId = 5;
	private const int fantasticVoiceId = 7;
	/// <summary>
	/// Enum.GetValues sorts by value, so index 0 of brands is None and index 1 is PeaceParade (4).
	/// </summary>
	private Brand[] brands;
	private Genre[] genres;
	private Rarity[] rarities;

	public CardOverAllData CurrentCard { get; set; }

	private void Awake()
	{
		brands = Enum.GetValues(typeof(Brand)).Cast<Brand>().ToArray();
		genres = Enum.GetValues(typeof(Genre)).Cast<Genre>().ToArray();
		rarities = Enum.GetValues(typeof(Rarity)).Cast<Rarity>().ToArray();
	}

	enum Brand
	{
		None,
		PeaceParade = 4,
		GrandeDiamante = 5,
		AlexandraZ = 6,
		BoomBoomBomb = 7,
		AimGoat = 8,
		Leminuit = 9,
		FlowTerrace = 10,
		LaRondine = 11,
		Special = 12
	}

	enum Genre
	{
		Pops = 18,
		Dance = 19,
		Rock = 20,
		Melody = 21,
		SpecialTime = 22
	}

	enum Rarity
	{
		Normal = 13,
		Rare = 14,
		HighRare = 15,
		SuperRare = 16,
		UltraRare = 17
	}

	public void PlaySeByBrand(float volume)
	{
		var brand = brands[Brand.None.GetHashCode()];

		if (CurrentCard.Values.Brand == 0)
		{
			return;
		}

		// The card's brand number indexes the cached array by position, not by value: brand 1
		// gives PeaceParade and the cue "vo_runway_004".
		brand = brands[CurrentCard.Values.Brand];

		if (volume == 0f)
		{
			volume = 1f;
		}

		SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(string.Format(gachaBrandVoiceFormat, brand.GetHashCode()), false, volume);
	}

	public void PlaySeByGenre(float volume)
	{
		if (CurrentCard.Values.Genre == 0)
		{
			return;
		}

		if (volume == 0f)
		{
			volume = 1f;
		}

		// Genre is matched by member name against Card.Genre, so only names shared by both enums
		// find a value. An unmatched name yields default(Genre), which is 0 and gives
		// "vo_runway_000_b".
		var genre = genres.FirstOrDefault(g => g.ToString().Equals(((Card.Genre)CurrentCard.Values.Genre).ToString()));
		SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(string.Format(gachaVoiceFormat, genre.GetHashCode()), false, volume);
	}

	public void PlaySeByRarity(float volume)
	{
		if (volume == 0f)
		{
			volume = 1f;
		}

		// RarityId 1 selects Normal (13), which produces "vo_runway_013_b".
		var rarity = rarities[CurrentCard.RarityId - 1];

		SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(string.Format(gachaVoiceFormat, rarity.GetHashCode()), false, volume);
	}

	public void PlayExpenciveSeByRarity(float volume)
	{
		if (CurrentCard.Values.Rare >= 11)
		{
			if (volume == 0f)
			{
				volume = 1f;
			}
			// A Rare of exactly 11 plays voice 5 and any higher value plays voice 7; values below
			// 11 play nothing.
			var voiceId = CurrentCard.Values.Rare == 11 ? greatVoiceId : fantasticVoiceId;

			SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(string.Format(gachaVoiceExpenciveFormat, voiceId), false, volume);
		}
	}
}
