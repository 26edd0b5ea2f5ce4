/// <summary>
/// Note lanes.
/// </summary>
public enum LaneType
{
	Top,
	Middle,
	Bottom,
}
