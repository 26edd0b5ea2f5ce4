using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Card registration by serial: typed codes gathered under the screen's rules and shown as bars.</summary>
	public class CardRegistJobTests : ScreenFixture
	{
		[Fact]
		public void TypedSerialsAreCheckedListedAsBarsDeletedByTheirBarAndCappedAtFive()
		{
			RegistController regist = Start<RegistController>(MenuType.CardRegist);
			RegistByUserInput input = regist.GetComponentInChildren<RegistByUserInput>();
			var field = (InputField)Get(input, "inputField");
			var registButton = (Button)Get(input, "registButton");
			// Two frames let the field take the text before the register button is clicked.
			System.Action<string> type = code => { field.text = code; EngineLoop.Run(2); Click(registButton); };

			type("abcdefghijklmnop");
			// An accepted code clears the field.
			Assert.Equal("", field.text);
			// A repeated code is refused and stays for editing.
			type("abcdefghijklmnop");
			// A refused code is kept upper-cased.
			Assert.Equal("ABCDEFGHIJKLMNOP", field.text);
			Assert.False(regist.SetSerialCode("ABCD-EFGH-IJKL-M"));
			// An 18-character code with a two-letter prefix is accepted as well.
			Assert.True(regist.SetSerialCode("xxQRSTUVWXYZ012345"));
			EngineLoop.Run(2);
			var bars = Object.FindObjectsOfType<InputSerialController>();
			// A bar shows the code in four groups of four, with two spaces between groups.
			Assert.Equal(new[] { "ABCD  EFGH  IJKL  MNOP" }, bars.Select(b => b.InputSerial).Where(s => s.StartsWith("ABCD")));
			// Deleting the bar frees the code, so the same code can be set again.
			Click((Button)Get(bars.First(b => b.InputSerial.StartsWith("ABCD")), "deleteButton"));
			Assert.True(regist.SetSerialCode("ABCDEFGHIJKLMNOP"));
			// These three make five codes with ABCD and the xx code; five is the maximum, and a
			// sixth is refused.
			for (int i = 0; i < 3; i++)
			{
				Assert.True(regist.SetSerialCode("CODE" + i + "00000000000"));
			}
			Assert.True(regist.IsMaxInput);
			Assert.False(regist.SetSerialCode("CODE900000000000"));
			EngineLoop.Run(2);
			// Once the list is full, the input field stops taking input after two frames.
			Assert.False(field.interactable);
		}

		[Fact]
		public void ASerialTypedWithSeparatingSpacesIsListed()
		{
			Start<RegistController>(MenuType.CardRegist);
			Do("input serialInputField abcd efgh ijkl mnop");
			Do("click registButton");
			Assert.Contains("ABCD  EFGH  IJKL  MNOP", Object.FindObjectsOfType<InputSerialController>().Select(b => b.InputSerial));
		}

		[Fact]
		public void TwoSentSerialsShowTheNewCardThenTheResultOfEach()
		{
			Reply("card/entry", "{\"user_data\": {\"total_card_count\": 1}, \"regist_list\": [{\"code\": \"ABCDEFGH12345678\", \"card_id\": \"c1\", \"status_code\": 1, \"is_initial_entry\": true}, {\"code\": \"QRSTUVWX87654321\", \"status_code\": 2}],"
				+ " \"get_card_list\": [{\"card_id\": \"c1\", \"rare\": 1, \"category\": 2, \"genre\": 2, \"pile_count\": 1}]}");
			Start<RegistController>(MenuType.CardRegist);
			// Two codes sent; a tap starts the new card's animation, a second ends it.
			foreach (string command in new[] { "input serialInputField abcdefgh12345678", "click registButton", "input serialInputField qrstuvwx87654321", "click registButton", "click sendButton", "click popupOk", "tap", "tap" })
			{
				Do(command);
			}
			// The accepted code shows its card id and result, and the refused code shows only the
			// code.
			Assert.Equal(new[] { "1", "1", "ABCDEFGH12345678 c1 RegistResult.New", "QRSTUVWX87654321" },
				Object.FindObjectOfType<RegistPopUpController>().GetComponentsInChildren<Text>().Where(t => t.name.StartsWith("textObject")).Select(t => t.text));
		}
	}
}
