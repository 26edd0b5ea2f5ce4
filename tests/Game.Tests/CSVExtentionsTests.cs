using Xunit;

namespace Game.Tests
{
	public class CSVExtentionsTests
	{
		public CSVExtentionsTests()
		{
			UnityEngine.EngineLoop.Reset();
		}

		[Fact]
		public void SplitsAndParsesFieldsWithDefaults()
		{
			Assert.Equal(new[] { "1", "", "3" }, "1,,3".CSVSplit());
			// A null string gives one empty field, and empty or unparsable numbers take the
			// default given.
			Assert.Equal(new[] { "" }, ((string)null).CSVSplit());
			Assert.Equal(new[] { 5, -1, -1 }, "5,,x".ToIntArray(-1));
			Assert.Equal(new[] { 7 }, "".ToIntArray(7));
			Assert.Equal(new[] { 1.5f, 0f }, "1.5,".ToFloatArray());
			Assert.Equal("a,b", CSVExtentions.StringsToCSV("a", "b"));
			Assert.Equal("a;b", "a,b".ReplaceSeparateChar(';'));
		}
	}
}
