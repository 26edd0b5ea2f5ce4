/// <summary>
/// Alignment of a sprite number.
/// </summary>
public enum LocateType
{
	Center,
	Left,
	Right,
}
