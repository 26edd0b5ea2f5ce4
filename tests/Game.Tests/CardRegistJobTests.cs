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
			RegistController regist = Scene<RegistController>(MenuType.CardRegist);
			RegistByUserInput input = regist.GetComponentInChildren<RegistByUserInput>();
			var field = (InputField)Get(input, "inputField");
			var registButton = (Button)Get(input, "registButton");
			System.Action<string> type = code => { field.text = code; EngineLoop.Run(2); Click(registButton); };

			type("abcdefghijklmnop");
			Assert.Equal("", field.text);
			// A repeated code is refused and stays for editing.
			type("abcdefghijklmnop");
			Assert.Equal("ABCDEFGHIJKLMNOP", field.text);
			Assert.False(regist.SetSerialCode("ABCD-EFGH-IJKL-M"));
			Assert.True(regist.SetSerialCode("xxQRSTUVWXYZ012345"));
			EngineLoop.Run(2);
			var bars = Object.FindObjectsOfType<InputSerialController>();
			Assert.Equal(new[] { "ABCD  EFGH  IJKL  MNOP" }, bars.Select(b => b.InputSerial).Where(s => s.StartsWith("ABCD")));
			Click((Button)Get(bars.First(b => b.InputSerial.StartsWith("ABCD")), "deleteButton"));
			Assert.True(regist.SetSerialCode("ABCDEFGHIJKLMNOP"));
			for (int i = 0; i < 3; i++)
			{
				Assert.True(regist.SetSerialCode("CODE" + i + "00000000000"));
			}
			Assert.True(regist.IsMaxInput);
			Assert.False(regist.SetSerialCode("CODE900000000000"));
			EngineLoop.Run(2);
			Assert.False(field.interactable);
		}
	}
}
