/// <summary>
/// Touch checkers. The value is the checker id.
/// </summary>
public enum CheckerType
{
	Left,
	Right,
	Same,
}
