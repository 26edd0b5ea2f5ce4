/*
 * Checks that card art and voice packs load through LoaderManager and CardDataManager, including
 * repeated requests and two requests made in the same frame. Each test starts a load or download,
 * then runs EngineLoop.RunUntil until its callback result or the loader's state is set, and
 * asserts on that. Two tests read CriCpkLoader.BindList, a map from a bound name to a uint value,
 * to see which name a voice was bound under and whether it was bound a second time.
 */
using CRI.Adx2;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Bundle assets and sound packs through LoaderManager: a drawn card's art and voice.</summary>
	public class AssetLoadTests : ScreenFixture
	{
		[Fact]
		public void ADrawnCardWithVoiceWhoseIdShipsNoArtLoadsItsArtAndVoice()
		{
			var drawn = new GetCardData(0, new CardOverAllData(), true);
			drawn.CardData.SetValueData(new NwDataGachaPlay.OutParameter.GetCard { card_id = "25", has_voice = true, skill_data = new NwDataGachaPlay.OutParameter.GetCard.SkillData() });
			GetCardData[] loaded = null;
			// The callback hands back the loaded cards; CheckEmptyResources then returning false
			// with isAlsoSound means both the art and the voice are in place.
			SingletonClass<CardDataManager>.Instance.LoadCardResources(new System.Collections.Generic.List<GetCardData> { drawn }, cards => loaded = cards);
			Assert.True(EngineLoop.RunUntil(() => loaded != null, 600));
			Assert.False(SingletonClass<CardDataManager>.Instance.CheckEmptyResources(loaded[0].CardData, isAlsoSound: true));
		}

		[Fact]
		public void TwoLoadsOfADownloadedVoiceInOneFrameAreBothAnswered()
		{
			bool downloaded = false;
			// The pack is downloaded once first; the two loads below are then issued before any
			// frame runs, and both callbacks must report true.
			LoaderManager.DownloadCpkData("voice/card_25", () => downloaded = true);
			Assert.True(EngineLoop.RunUntil(() => downloaded, 600));
			bool? first = null, second = null;
			LoaderManager.LoadCpkData(BinderType.Menu, "voice/card_25", "25", ok => first = ok);
			LoaderManager.LoadCpkData(BinderType.Menu, "voice/card_25", "25", ok => second = ok);
			Assert.True(EngineLoop.RunUntil(() => first != null && second != null, 600));
			Assert.True(first.Value && second.Value);
		}

		[Fact]
		public void AVoiceDownloadedAgainAfterTheCacheIsClearedIsAnswered()
		{
			int downloads = 0;
			LoaderManager.DownloadCpkData("voice/card_25", () => downloads++);
			Assert.True(EngineLoop.RunUntil(() => downloads == 1, 600));
			// Clearing the downloaded files means the second download of the same pack has to run
			// again and call back, taking downloads from 1 to 2.
			CriCpkLoader.DeleteAllDownloadfiles();
			LoaderManager.DownloadCpkData("voice/card_25", () => downloads++);
			Assert.True(EngineLoop.RunUntil(() => downloads == 2, 600));
		}

		[Fact]
		public void TwoDownloadsOfOneVoiceInOneFrameFetchAndBindItOnce()
		{
			CriCpkLoader loader = SingletonMonoBehaviour<LoaderManager>.Instance.CpkLoaderList[(int)BinderType.Menu];
			uint firstBind = 0;
			int downloads = 0;
			// The first callback records the bind value for "card_25"; ten more frames after both
			// callbacks show it unchanged, so the second request did not bind the pack again.
			LoaderManager.DownloadCpkData("voice/card_25", () => { firstBind = loader.BindList["card_25"]; downloads++; });
			LoaderManager.DownloadCpkData("voice/card_25", () => downloads++);
			Assert.True(EngineLoop.RunUntil(() => downloads == 2, 600));
			EngineLoop.Run(10);
			Assert.Equal(firstBind, loader.BindList["card_25"]);
		}

		[Fact]
		public void ACardVoicePlayedBeforeItIsDownloadedIsBoundUnderItsSheetName()
		{
			CriCpkLoader loader = SingletonMonoBehaviour<LoaderManager>.Instance.CpkLoaderList[(int)BinderType.Menu];
			SingletonClass<CardDataManager>.Instance.PlayCardVoice("25");
			Assert.True(EngineLoop.RunUntil(() => !LoaderManager.IsLoading, 600));
			// Played before any download, the voice ends up bound under "25", not under the
			// "card_25" key the download tests use.
			Assert.True(loader.BindList.ContainsKey("25"));
		}
	}
}
