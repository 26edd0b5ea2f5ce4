using UnityEngine;

/// <summary>
/// One card of a deck shown on the dress battle stage.
/// </summary>
public class DeckCardController : MonoBehaviour
{
	string cardId;
	int brandId;
	int evolutionType;
	string compatibility;

	/// <summary>
	/// Whether the card has been set and can be shown.
	/// </summary>
	public bool IsReady { get; private set; }

	/// <summary>
	/// Sets the card to show.
	/// </summary>
	public void Set(string cardId, int brandId, int evolutionType, string compatibility)
	{
		this.cardId = cardId;
		this.brandId = brandId;
		this.evolutionType = evolutionType;
		this.compatibility = compatibility;
		IsReady = true;
	}
}
