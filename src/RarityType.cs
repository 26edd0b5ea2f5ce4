/// <summary>
/// Rarity of a home illustration.
/// </summary>
public enum RarityType
{
	Ex,
}
