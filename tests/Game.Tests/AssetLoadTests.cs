using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Bundle assets through LoaderManager: a drawn card's art and voice.</summary>
	public class AssetLoadTests : ScreenFixture
	{
		[Fact]
		public void ADrawnCardWithVoiceWhoseIdShipsNoArtLoadsItsArtAndVoice()
		{
			// Card id 25 has voice, so art and voice both have to come from the bundle.
			var drawn = new GetCardData(0, new CardOverAllData(), true);
			drawn.CardData.SetValueData(new NwDataGachaPlay.OutParameter.GetCard { card_id = "25", has_voice = true, skill_data = new NwDataGachaPlay.OutParameter.GetCard.SkillData() });
			GetCardData[] loaded = null;
			SingletonClass<CardDataManager>.Instance.LoadCardResources(new System.Collections.Generic.List<GetCardData> { drawn }, cards => loaded = cards);
			// Loading takes frames; RunUntil gives false if the callback has not come within 600
			// frames.
			Assert.True(EngineLoop.RunUntil(() => loaded != null, 600));
			// With isAlsoSound the check covers the voice too, so false means both art and voice
			// were found.
			Assert.False(SingletonClass<CardDataManager>.Instance.CheckEmptyResources(loaded[0].CardData, isAlsoSound: true));
		}
	}
}
