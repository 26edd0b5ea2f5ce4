using UnityEngine.UI;
using MyRoom;
using Xunit;

namespace Game.Tests
{
	/// <summary>My room: the room and the status screen from their commands.</summary>
	public class MyRoomJobTests : ScreenFixture
	{
		[Fact]
		public void TheRoomLoadsItsRoomDataAndBackgroundAndShowsTheTotalAp()
		{
			Reply("myroom", "{\"room_info\": [{\"room_id\": 1, \"total_ap\": 120, \"goods_list\": []}]}");
			SingletonClass<MyroomDataManager>.Instance.IsExecMyroom = true;
			NewMyRoom room = Open<NewMyRoom>(MenuType.NewMyRoom);
			Assert.NotNull(((RawImage)Get(room, "bgImage")).texture);
			Assert.Equal(120, SingletonClass<MyroomDataManager>.Instance.GetCurrentRoomData().total_ap);
			Assert.False(SingletonClass<MyroomDataManager>.Instance.IsExecMyroom);
		}

		[Fact]
		public void TheStatusScreenShowsTheNextLevelAndTheProfilesCounts()
		{
			Reply("myroom/profile", "{\"s_rank_clear_data\": {\"easy_count\": 1, \"normal_count\": 2, \"hard_count\": 3}, \"full_combo_data\": {\"easy_count\": 4, \"hard_count\": 5}}");
			MyRoomStatus status = Open<MyRoomStatus>(MenuType.MyRoomStatus);
			Assert.Equal("Hanako", ((Text)Get(status, "nickName")).text);
			Assert.Equal("180", ((Text)Get(status, "nextLevel")).text);
			Assert.Equal("6", ((Text)Get(status, "clearSongNum")).text);
			Assert.Equal("9", ((Text)Get(status, "fullComboSongNum")).text);
		}
	}
}
