/// <summary>
/// Note kinds of the rhythm game.
/// </summary>
public enum RhythmType
{
	None,
	Tap,
	LongTap,
	Flick,
}
