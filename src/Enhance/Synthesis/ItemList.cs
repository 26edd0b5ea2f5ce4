/*
 * Holds the materials to consume as serializable id and count pairs, copied from the SelectList of
 * an EnhanceMaterialSelectController, with a method to drop them.
 */
using UnityEngine;
using MsgPack;
using VELBEVEX;
using VELBEVEX.Network;
using System;

namespace Enhance.Synthesis
{
    /// <summary>
    /// 素材リスト
    /// </summary>
    public class ItemList
    {
        /// <summary>
        /// 素材
        /// </summary>
        [Serializable]
        public class Item
        {
            /// <summary>
            /// 素材ID
            /// </summary>
            public int id;
            /// <summary>
            /// 消費素材数
            /// </summary>
            public int count;
        }

        /// <summary>
        /// 素材たち
        /// </summary>
        public Item[] items;

        /// <summary>
        /// リソース開放
        /// </summary>
        public void Release()
        {
            // After Release, items stays null until Set runs again.
            if( items != null )
            {
                for( int i = 0 ; i < items.Length ; i++ )
                {
                    items[ i ] = null;
                }
                items = null;
            }
        }
        
        /// <summary>
        /// 素材リストの作成
        /// </summary>
        public void Set( EnhanceMaterialSelectController materialSelector )
        {
            // 素材数
            int count = materialSelector.SelectList.Count;
            
            // 初期化
            items = new Item[ count ];
            
            // コピー
            int pos = 0;
            // Copies each entry's Key as id and its Value as count, in SelectList's enumeration
            // order. An empty selection gives an empty array, not null.
            foreach ( var item in materialSelector.SelectList )
            {
                items [ pos ] = new Item();

                items [ pos ].id = item.Key;
                items [ pos ].count = item.Value;

                pos++;
            }
        }
    }
}
