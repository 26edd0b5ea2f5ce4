/// <summary>
/// Deck slots. The value indexes the deck's card list, in this order.
/// </summary>
public enum PartsType
{
	Accessory,
	Tops,
	Bottoms,
	Shoes,
}
