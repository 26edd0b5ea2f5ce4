/*
 * Asset holding an event's rule text and two textures, created from the ScriptableObject/EventRule
 * menu. SetParam replaces the rule only when one is given; Release releases the rule and drops the
 * texture references.
 */
using UnityEngine;

/// <summary>
/// イベントのルールに関するデータ
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/EventRule", fileName = "EventRuleData", order = 211)]
public class EventRuleData : ScriptableObject
{
    [SerializeField]
    private RuleData eventRule; //ルール文言
    [SerializeField]
    private Texture2D dedicateCardsTexture;
    [SerializeField]
    private Texture2D specialAwardsTexture;

    public RuleData EventRule { get { return eventRule; } }
    public Texture2D DedicateCardsTexture { get { return dedicateCardsTexture; } }
    public Texture2D SpecialAwardsTexture { get { return specialAwardsTexture; } }


    public void SetParam(RuleData eventRule = null)
    {
        if (eventRule != null)
        {
            this.eventRule = eventRule;
        }
    }

    public void Release()
    {
        if (eventRule != null)
        {
            // The rule's own Release runs before the reference is dropped.
            eventRule.Release();
            eventRule = null;
        }
        dedicateCardsTexture = null;
        specialAwardsTexture = null;
    }
}
