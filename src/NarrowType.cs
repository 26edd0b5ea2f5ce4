/// <summary>
/// Card narrowing keys. The value indexes the sort setting's selected ids.
/// </summary>
public enum NarrowType
{
	Brand,
	Category,
	Idol,
	Genre,
	Style,
}
