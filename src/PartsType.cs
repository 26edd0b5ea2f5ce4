/// <summary>
/// Deck slots. The value indexes the deck's card list, in this order.
/// </summary>
public enum PartsType
{
	Tops,
	Bottoms,
	Shoes,
	Accessory,
}
