/// <summary>
/// Rarity of a home illustration.
/// </summary>
public enum RarityType
{
	/// <summary>The top base rarity (ultra rare) and above.</summary>
	Ex = 15,
}
