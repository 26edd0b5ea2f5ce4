using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class FcShopItemTests
	{
		private readonly FcShopItem item;
		private readonly Button icon;
		private readonly Button buy;

		public FcShopItemTests()
		{
			EngineLoop.Reset();
			item = new GameObject("FcShopItem").AddComponent<FcShopItem>();
			icon = new GameObject("Icon").AddComponent<Button>();
			buy = new GameObject("Buy").AddComponent<Button>();
			// These fields are non-public, so they are wired by reflection.
			Set(item, "iconImageButton", icon);
			Set(item, "buyButton", buy);
		}

		private static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		private static void Click(Button button)
		{
			button.OnPointerClick(new PointerEventData(EventSystem.current));
		}

		[Fact]
		public void ClicksOnTheWiredButtonsRaiseTheItemEventsOnceEvenAfterASecondInit()
		{
			int clicked = 0;
			int bought = 0;
			item.OnItemClickedEvent += i => clicked++;
			item.OnBuyClickedEvent += i => { Assert.Same(item, i); bought++; };
			// This listener is added before InitData. An expected count of 1 (not 101) means
			// InitData drops it and leaves exactly one buy handler.
			buy.onClick.AddListener(() => bought += 100);

			item.InitData();
			// A second InitData must not add a second handler.
			item.InitData();
			Click(buy);
			Assert.Equal(1, bought);
			Assert.Equal(0, clicked);
			Click(icon);
			Assert.Equal(1, clicked);
		}

		[Fact]
		public void ABuyButtonThatIsNotInteractableOrHiddenRaisesNothing()
		{
			int bought = 0;
			item.OnBuyClickedEvent += i => bought++;
			item.InitData();

			// A Button ignores clicks while it is not interactable, while a parent CanvasGroup
			// blocks interaction, or while its object is inactive. Each case below must raise
			// nothing.
			buy.interactable = false;
			Click(buy);
			buy.interactable = true;
			CanvasGroup group = new GameObject("Group").AddComponent<CanvasGroup>();
			buy.transform.SetParent(group.transform);
			group.interactable = false;
			Click(buy);
			group.interactable = true;
			group.gameObject.SetActive(false);
			Click(buy);
			Assert.Equal(0, bought);

			group.gameObject.SetActive(true);
			Click(buy);
			Assert.Equal(1, bought);
		}
	}
}
