namespace Scenario
{
	/// <summary>
	/// Story status sent by the server; the same values as ReadType.
	/// </summary>
	public enum StoryStatusCode
	{
		AlreadyRead = 0,
		NoRead = 1
	}
}
