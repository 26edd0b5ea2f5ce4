/// <summary>
/// Screens left to by name; the name is the scene to load.
/// </summary>
public enum WindowType
{
	Top,
}
