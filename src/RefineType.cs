/// <summary>
/// Card sort keys. The value indexes the sort setting's flags.
/// </summary>
public enum RefineType
{
	GetData,
	Rare,
	Level,
	AP,
	BP,
}
