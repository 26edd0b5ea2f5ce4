/// <summary>
/// Rows of a deck's appeal point breakdown.
/// </summary>
public enum DeckAPType
{
	Total,
	TotalBonus,
	Deck,
	Series,
	Brand,
	Genre,
	Event,
	Oshimen,
	MyRoom,
	BirthDay,
	Discordance,
}
