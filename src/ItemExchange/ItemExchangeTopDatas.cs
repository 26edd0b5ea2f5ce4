/*
 * Holds one exchange event's rule data, help list, two title textures and an optional gacha sprite
 * as an editor-created asset, exposed through read-only properties. ItemExchangeTop loads it by
 * asset id and uses the first title while open, the second during exchange-only and closed states.
 */
using UnityEngine;

namespace ItemExchange
{
    /// <summary>
    /// アイテム交換所のルールと画像を保存
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/ItemExchangeTopDatas", fileName = "ItemExchangeTopDatas", order = 301)]
    public class ItemExchangeTopDatas : ScriptableObject {

        [SerializeField] private RuleData ruleData;
        [SerializeField] private ItemExchangeHelpList helpList;
        [SerializeField] private Texture2D titleTexture1;
        [SerializeField] private Texture2D titleTexture2;
        [SerializeField] private Sprite gachaSprite;

        public RuleData RuleData { get { return ruleData; } }
        public ItemExchangeHelpList ItemExchangeHelpList { get { return helpList; } }
        public Texture2D TitleTexture1 { get { return titleTexture1; } }
        public Texture2D TitleTexture2 { get { return titleTexture2; } }
        public Sprite GachaSprite { get { return gachaSprite; } }
    }
}
