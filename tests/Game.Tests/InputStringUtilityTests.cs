/*
 * Pins the nickname checks: CheckPattern answers true for kana and for bracketed text but false
 * for plain letters with a digit, CheckSurrogate true for an emoji outside the basic plane, and
 * EncodeString's output for a fixed word.
 */
using Xunit;

namespace Game.Tests
{
	public class InputStringUtilityTests
	{
		[Fact]
		public void NicknameChecksRejectKanaSymbolsAndSurrogates()
		{
			Assert.True(InputStringUtility.CheckPattern("あいどる"));
			Assert.True(InputStringUtility.CheckPattern("[name]"));
			Assert.False(InputStringUtility.CheckPattern("Hanako7"));
			Assert.False(InputStringUtility.CheckSurrogate("Idol"));
			Assert.True(InputStringUtility.CheckSurrogate("\U0001F600"));
			Assert.Equal("SWRvbA==", InputStringUtility.EncodeString("Idol"));
		}
	}
}
