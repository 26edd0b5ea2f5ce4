using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Shop and exchange list paging (ListBoardPageController, as Shop and ItemExchangeShop use it).</summary>
	public class CardsShopPagingTests
	{
		private readonly ListBoardPageController pager;
		private readonly Button prev;
		private readonly Button next;
		private readonly List<int> pages = new List<int>();

		public CardsShopPagingTests()
		{
			EngineLoop.Reset();
			pager = new GameObject("Pager").AddComponent<ListBoardPageController>();
			prev = new GameObject("Prev").AddComponent<Button>();
			next = new GameObject("Next").AddComponent<Button>();
			Set(pager, "prevButton", prev);
			Set(pager, "nextButton", next);
			Set(pager, "currentPageNoCtrl", Numbers("Current"));
			Set(pager, "MaxPageNoCtrl", Numbers("Max"));
			// The callback records every page the pager asks for, in order.
			pager.Init(pages.Add);
		}

		private static NumberSpriteController Numbers(string name)
		{
			NumberSpriteController numbers = new GameObject(name).AddComponent<NumberSpriteController>();
			Set(numbers, "numberImages", new Image[0]);
			return numbers;
		}

		private static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		[Fact]
		public void PagesRoundUpAndStepsStayInRange()
		{
			// 25 items at 10 per page round up to 3 pages, numbered 0 to 2.
			pager.InitPage(0, 25, 10);
			Assert.True(next.gameObject.activeSelf);
			Assert.False(prev.interactable);
			Assert.True(next.interactable);

			next.onClick.Invoke();
			next.onClick.Invoke();
			next.onClick.Invoke();
			prev.onClick.Invoke();
			// The third next is ignored at the last page (2), so it adds nothing; prev then asks
			// for 1.
			Assert.Equal(new[] { 1, 2, 1 }, pages);
		}

		[Fact]
		public void OnePageHidesBothArrows()
		{
			// Exactly 10 items at 10 per page is one page.
			pager.InitPage(0, 10, 10);
			Assert.False(prev.gameObject.activeSelf);
			Assert.False(next.gameObject.activeSelf);
		}
	}
}
