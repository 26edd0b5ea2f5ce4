/// <summary>
/// Flick directions of a note or touch.
/// </summary>
public enum FlickType
{
	None,
	Left,
	Right,
	Down,
	Bottom,
	Flick_Up,
}
