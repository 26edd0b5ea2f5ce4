using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Stamina and the menu header: the recovery countdown run by the GameController each frame.</summary>
	public class StaminaJobTests : ScreenFixture
	{
		static UserIdentity User { get { return GameData.Instance.UserData; } }

		static void Home(int stamina, int toFull, int perPoint)
		{
			User.Set(new NwDataHome.OutParameter.UserData { stamina = stamina, stamina_recovery_second = toFull, stamina_recovery_per_second = perPoint });
		}

		[Fact]
		public void TheHeaderCountsDownAndShowsTheRecoveredPointUntilStaminaIsFull()
		{
			GameObject root = new GameObject("Header");
			// The object starts inactive so the header's Awake and OnEnable wait until the
			// placeholders are filled and SetActive(true) is called.
			root.SetActive(false);
			MenuHeader header = root.AddComponent<MenuHeader>();
			Player.Placeholders.Fill(root);
			root.SetActive(true);
			// With 70 s to full at 60 s a point, 70 % 60 = 10 s remain on the current point, which
			// the 9.9–10 check after two frames expects.
			Home(48, 70, 60);
			User.InitStamina();
			EngineLoop.Run(2);
			GameObject timeRoot = (GameObject)Get(header, "timeRoot");
			Assert.True(timeRoot.activeSelf);
			Assert.InRange(User.StaminaLeftTime, 9.9f, 10f);

			// These assertions assume 60 frames a second. 11 s passes the 10 s remainder, so one
			// point is granted and about 59 s remain on the next.
			EngineLoop.Run(11 * 60);
			Assert.Equal(49, User.Stamina);
			Assert.InRange(User.StaminaLeftTime, 58f, 60f);
			// Another minute reaches the maximum. The countdown then stays at 0, the timer row
			// hides and the gauge is full.
			EngineLoop.Run(60 * 60);
			Assert.Equal(50, User.Stamina);
			Assert.Equal(0, User.StaminaLeftTime);
			Assert.False(timeRoot.activeSelf);
			Assert.Equal(1f, ((UnityEngine.UI.Image)Get(header, "actionGauge")).fillAmount);
		}

		[Fact]
		public void InitStaminaTakesTheRemainderOfTheTimeToFullOrAWholeInterval()
		{
			Home(40, 250, 60);
			User.InitStamina();
			// 250 % 60 = 10: the countdown takes the remainder of the time to full.
			Assert.Equal(10, User.StaminaLeftTime);
			Home(40, 240, 60);
			User.InitStamina();
			// 240 % 60 = 0, so the countdown takes a whole 60 s interval instead of 0.
			Assert.Equal(60, User.StaminaLeftTime);
			Home(50, 0, 60);
			User.InitStamina();
			Assert.True(User.IsMaxStamina);
			Assert.Equal(0, User.StaminaLeftTime);
		}

		[Fact]
		public void TimeAwayGrantsWholeIntervalsAndStopsAtTheMaximum()
		{
			Home(40, 250, 60);
			User.InitStamina();
			// Time away shorter than the remaining 10 s only shortens the countdown and grants no
			// point.
			User.AddStaminaLeftTime(5);
			Assert.Equal(40, User.Stamina);
			Assert.Equal(5, User.StaminaLeftTime);
			User.AddStaminaLeftTime(65);
			Assert.Equal(41, User.Stamina);
			Assert.Equal(0, User.StaminaLeftTime);
			// An hour away reaches the maximum, and the countdown stops at 0. The later 600 s then
			// grants nothing.
			User.AddStaminaLeftTime(3600);
			Assert.Equal(50, User.Stamina);
			Assert.Equal(0, User.StaminaLeftTime);
			User.AddStaminaLeftTime(600);
			Assert.Equal(50, User.Stamina);
		}

		[Fact]
		public void TheHeadersItemPurchaseListShowsEachItemAndItsConfirmShowsTheItemsIcon()
		{
			// Two products of the same item, with counts 1 and 10.
			Reply("purchase/item_list", "{\"limit_product_count\": 5, \"item_list\": [{\"item_id\": 1, \"item_count\": 1, \"product_id\": \"item1\"}, {\"item_id\": 1, \"item_count\": 10, \"product_id\": \"item10\"}]}");
			Start<MenuTop>(MenuType.MenuTop);
			Tap("itemPurchaseButton", () => Object.FindObjectOfType<LiveItemPurchase>() != null);
			Tap("buttons1", () => Object.FindObjectOfType<LiveItemPurchaseConfirm>() != null);
			Assert.NotNull(((Transform)Get(Object.FindObjectOfType<LiveItemPurchaseConfirm>(), "iconTarget")).GetComponentInChildren<Icon.IconBoard>());
		}
	}
}
