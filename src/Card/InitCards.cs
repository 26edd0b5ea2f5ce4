/*
 * Holds one fixed placeholder card ID per part and answers whether a given ID is one of them. The
 * list is built lazily and rebuilt whenever its size differs from the number of PartsType values.
 */
using System;
using System.Collections.Generic;

namespace Card
{
    /// <summary>
    /// 所持カード数が選択UIで使用する数に満たない時にセットするカード
    /// </summary>
    public class InitCards
    {
        /// <summary>上用初期カード</summary>
        private const string initTopsCard = "DFF01-001";

        /// <summary>下用初期カード</summary>
        private const string initBottomsCard = "DFF01-002";

        /// <summary>靴用初期カード</summary>
        private const string initShoesCard = "DFF01-003";

        /// <summary>アクセサリ用初期カード</summary>
        private const string initAccessoryCard = "DFF01-004";

        /// <summary>Barcodeをセットするリスト</summary>
        private static List<string> initCardList;

        private static List<string> InitCardList
        {
            get
            {
                //部位の数とリストに追加する数が合わない時に再作成する
                if (initCardList == null || (initCardList.Count != Enum.GetValues(typeof(PartsType)).Length))
                {
                    if (initCardList != null)
                    {
                        initCardList.Clear();
                    }

                    //初期化カードをリストに登録する（部位はPartsTypeのenumの記載順）
                    initCardList = new List<string>();
                    initCardList.Add(initTopsCard);
                    initCardList.Add(initBottomsCard);
                    initCardList.Add(initShoesCard);
                    initCardList.Add(initAccessoryCard);
                }
                return initCardList;
            }
        }

        /// <summary>
        /// (arg)Idがリストに登録されている初期カードのIdかチェックする
        /// </summary>
        public static bool IsInitCardCheck(string cardId)
        {
            // Exact, case-sensitive match; a null or unlisted ID returns false.
            return InitCardList.Contains(cardId);
        }
    }
}
