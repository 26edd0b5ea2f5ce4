/*
 * Holds the cards to consume as serializable id and count pairs, with one method that merges
 * repeated selections into a single entry per card and another that drops the array.
 */
using VELBEVEX.Network;
using System.Collections.Generic;
using UniLinq;


namespace Enhance.Synthesis
{
    /// <summary>
    /// カードリスト
    /// </summary>
    public class CardList
    {
        /// <summary>
        /// カード
        /// </summary>
        [System.Serializable]
        public class Card
        {
            /// <summary>
            /// カードID
            /// </summary>
            public string id;
            /// <summary>
            /// 消費カード数
            /// </summary>
            public int count;

            /// <summary>
            /// カードリストの作成
            /// </summary>
            public void Set(string cardId, int count)
            {
                id = cardId;
                this.count = count;
            }

           
        }

        /// <summary>
        /// カードたち
        /// </summary>
        public Card[] cards;


        /// <summary>
        /// カードリストの中身を重複なしで作成
        /// </summary>
        public void Set(List<KeyValuePair<string, int>> selectCardList)
        {

            // Counts how many times each key appears; the int values in the pairs are never read.
            // For example, keys A, B, A give cards {A, 2} and {B, 1}.
            Dictionary<string, int> cardDictionary = new Dictionary<string, int>();
            for (int i = 0; i < selectCardList.Count; i++)
            {
                if (!cardDictionary.ContainsKey(selectCardList[i].Key))
                {
                    cardDictionary.Add(selectCardList[i].Key, 1);

                }
                else
                {
                    cardDictionary[selectCardList[i].Key]++;
                }
            }

            cards = new Card[cardDictionary.Count];
            // A Dictionary enumerates Keys and Values in matching order, so ids[i] pairs with
            // counts[i].
            var ids = cardDictionary.Keys.ToArray();
            var counts = cardDictionary.Values.ToArray();
            for (int i = 0; i < cardDictionary.Count; i++)
            {
                cards[i] = new Card();
                cards[i].Set(ids[i], counts[i]);

            }
        }

        /// <summary>
        /// リソース開放
        /// </summary>
        public void Release()
        {
            // Nulls each entry and then the array. Set can fill it again afterwards.
            if(cards != null )
            {
                for( int i = 0 ; i < cards.Length ; i++ )
                {
                    cards[ i ] = null;
                }
                cards = null;
            }
        }
    }
}
