/*
 * Records one inline message command: the row, the character index on that row, an end index that
 * stays -1 until set, and the action to run.
 */
namespace Scenario
{
	public class MessageActionData
	{
		public int LineCount { get; private set; }
		public int Index { get; private set; }
		public int EndIndex { get; set; }
		public ActionData ActionData { get; private set; }

		public MessageActionData(int lineCount, int index, ActionData actionData)
		{
			LineCount = lineCount;
			Index = index;
			EndIndex = -1;
			ActionData = actionData;
		}
	}
}
