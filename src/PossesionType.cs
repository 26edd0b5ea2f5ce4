/// <summary>
/// Narrowing of the collection list by possession.
/// </summary>
public enum PossesionType
{
	Possesion,
}
