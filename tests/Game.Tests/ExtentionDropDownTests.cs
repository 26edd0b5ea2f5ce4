using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class ExtentionDropDownTests
	{
		private readonly ExtentionDropDown dropdown;

		public ExtentionDropDownTests()
		{
			// Every test starts from a reset engine loop, so objects left by an earlier test do
			// not leak into this one.
			EngineLoop.Reset();
			dropdown = new GameObject("Dropdown", typeof(RectTransform)).AddComponent<ExtentionDropDown>();
			GameObject template = new GameObject("Template", typeof(RectTransform));
			template.transform.SetParent(dropdown.transform);
			// The opened list is built from this template, so the template itself stays hidden.
			template.SetActive(false);
			((RectTransform)template.transform).sizeDelta = new Vector2(200f, 100f);
			ScrollRect scroll = template.AddComponent<ScrollRect>();
			scroll.verticalScrollbar = new GameObject("Scrollbar").AddComponent<Scrollbar>();
			scroll.verticalScrollbar.transform.SetParent(template.transform);
			scroll.content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
			scroll.content.SetParent(template.transform);
			scroll.content.sizeDelta = new Vector2(200f, 400f);
			Toggle item = new GameObject("Item", typeof(RectTransform)).AddComponent<Toggle>();
			item.transform.SetParent(scroll.content);
			new GameObject("Label").AddComponent<Text>().transform.SetParent(item.transform);
			dropdown.template = (RectTransform)template.transform;
			// Ten options, SongA to SongJ. Value 6 selects SongG, the seventh.
			dropdown.AddOptions(Enumerable.Range(0, 10).Select(i => new Dropdown.OptionData("Song" + (char)('A' + i))).ToList());
			dropdown.value = 6;
		}

		[Fact]
		public void TheOpenedListScrollsToTheChosenOptionAndTintsItsToggle()
		{
			dropdown.OnPointerClick(new PointerEventData(EventSystem.current));
			EngineLoop.Step();

			Transform list = dropdown.transform.Find("Dropdown List");
			ScrollRect scroll = list.GetComponent<ScrollRect>();
			// Viewport 100 of 400 high, 10 items: option 6 is at 0.6, stretched by 1 / (1 - 0.25).
			Assert.Equal(1f, scroll.normalizedPosition.x, 4);
			// 0.6 / 0.75 = 0.8 of the way down. Normalized y counts from the bottom, so the
			// expected value is 1 - 0.8 = 0.2.
			Assert.Equal(0.2f, scroll.normalizedPosition.y, 4);
			// The chosen row is the only toggle whose normal colour differs from the default
			// colour block.
			Toggle chosen = list.GetComponentsInChildren<Toggle>().Single(t => t.colors.normalColor != ColorBlock.defaultColorBlock.normalColor);
			Assert.Equal("SongG", chosen.GetComponentInChildren<Text>().text);
		}

		[Fact]
		public void NearTheEndOfTheListThePositionIsPinnedToTheBottom()
		{
			// 0.8 / 0.75 is past the end of the range, so the position is clamped to the bottom
			// (0).
			dropdown.value = 8;
			dropdown.OnPointerClick(new PointerEventData(EventSystem.current));
			EngineLoop.Step();

			ScrollRect scroll = dropdown.transform.Find("Dropdown List").GetComponent<ScrollRect>();
			Assert.Equal(0f, scroll.normalizedPosition.y, 4);
		}
	}
}
