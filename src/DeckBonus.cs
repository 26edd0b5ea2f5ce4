/// <summary>
/// Deck bonus kinds. The value indexes the bonus images.
/// </summary>
public enum DeckBonus
{
	Series,
	Genre,
	Brand,
	Oshimen,
}
