/// <summary>
/// Card categories. The value is the card's category number from the server; 0 means no narrowing.
/// </summary>
public enum CategoryType
{
	Accessory = 1,
	Tops = 2,
	TopsBottoms = 3,
	Bottoms = 4,
	Shoes = 5,
}
