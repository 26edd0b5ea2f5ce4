/// <summary>
/// Narrowing of the collection list by possession.
/// </summary>
public enum PossesionType
{
	/// <summary>
	/// Owned in full (0 is unowned and 1 shown grey, see CardIconController.SetCollectionCard).
	/// </summary>
	Possesion = 2,
}
