/*
 * Builds deck card views from an array of card data, placing each card under the parent transform
 * with the same index, and reports ready only when every created card is ready.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dress
{
    public class UnitDeckController : MonoBehaviour
    {
        [SerializeField]
        private DeckCardController baseDeckCard;
        [SerializeField]
        private Transform[] parentObjs;

        private List<DeckCardController> deckCardList = new List<DeckCardController>();

        public bool IsReady
        {
            get
            {
                // True when no card is still loading, so it is also true when no cards were
                // created.
                return 0 == this.deckCardList.Count(card => !card.IsReady);
            }
        }

        public void Init(DressDeckCard[] deckCards)
        {
            // Index i picks both the data entry and its parent slot, so parentObjs needs at least
            // as many entries as deckCards; a null entry leaves its slot empty.
            for (int i = 0; i < deckCards.Length; i++)
            {
                if (deckCards[i] == null)
                {
                    continue;
                }

                var deckCard = Instantiate(this.baseDeckCard);
                deckCard.transform.SetParent(this.parentObjs[i], false);

                deckCard.Set(deckCards[i].CardId, deckCards[i].BrandId, deckCards[i].EvolutionType, deckCards[i].Compatibility);
                this.deckCardList.Add(deckCard);
            }
        }
    }
}
