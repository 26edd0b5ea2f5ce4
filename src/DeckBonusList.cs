/*
 * ScriptableObject asset holding the deck card bonus definitions behind a getter.
 */
using UnityEngine;

public class DeckBonusList : ScriptableObject
{
    [SerializeField]
    private DeckCardBonus[] deckCardBonusList;

    public DeckCardBonus[] DeckCardBonusList
    {
        get { return deckCardBonusList; }
    }
}
