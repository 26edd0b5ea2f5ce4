using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Bundle assets through LoaderManager: art that does not ship is blank, data that does not ship fails.</summary>
	public class AssetLoadTests : ScreenFixture
	{
		static T Load<T>(string path, string name) where T : Object
		{
			T result = null;
			bool done = false;
			LoaderManager.LoadData<T>(path, name, (n, asset) => { result = asset; done = true; });
			Assert.True(EngineLoop.RunUntil(() => done, 300));
			return result;
		}

		[Fact]
		public void MissingArtIsABlankOfTheAskedTypeAndMissingDataStaysMissing()
		{
			Assert.NotNull(Load<Texture2D>("jacket/jacket_099", "jacket_099"));
			Assert.NotNull(Load<Card.CardData>("card/a/25", "25").BackTex);
			Assert.NotNull(Load<CharaMeshData>("costume/c_099/Body", "Body").mesh);
			Assert.NotNull(Load<Scenario.ScenarioCharaData>("scenario/chara_x", "chara_x"));

			Assert.Null(Load<RuleData>("menurule/NoSuchRule", "NoSuchRule"));
			Assert.Null(Load<LiveStageData>("stage/stage_099", "LiveStageData_099"));
			Assert.Null(Load<SeriesCompleteData>("seriescomp/seriescomp_099", "SeriesCompleteData_099"));
			Assert.Null(Load<TextAsset>("scenario/script_x", "script_x"));
			Assert.NotNull(Load<RuleData>("menurule/homeillust", "HomeIllust"));
		}

		[Fact]
		public void ADrawnCardWithVoiceWhoseIdShipsNoArtLoadsItsArtAndVoice()
		{
			var drawn = new GetCardData(0, new CardOverAllData(), true);
			drawn.CardData.SetValueData(new NwDataGachaPlay.OutParameter.GetCard { card_id = "25", has_voice = true, skill_data = new NwDataGachaPlay.OutParameter.GetCard.SkillData() });
			GetCardData[] loaded = null;
			SingletonClass<CardDataManager>.Instance.LoadCardResources(new System.Collections.Generic.List<GetCardData> { drawn }, cards => loaded = cards);
			Assert.True(EngineLoop.RunUntil(() => loaded != null, 600));
			Assert.False(SingletonClass<CardDataManager>.Instance.CheckEmptyResources(loaded[0].CardData, isAlsoSound: true));
		}
	}
}
