/*
 * Each asset configures one deck bonus rule. GetValue computes that rule's AP for a given deck and
 * caches the result in ComputedValue.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// データリストをシンプルに扱いたいが為に createAssetMenu を使っているV クラス
/// </summary>
[CreateAssetMenu(menuName="ScriptableObject/DeckCardBonus", fileName="Bounus", order=210)]
public class DeckCardBonus : ScriptableObject
{
    [SerializeField]
    private DeckBonus bonusType;

    [SerializeField]
    private int value;

    [SerializeField]
    private int compValue;

    [SerializeField]
    private int personalBonusValue;

    public DeckBonus BonusType
    {
        get
        {
            return bonusType;
        }
    }

    public int ComputedValue
    {
        get;
        private set;
    }

    /// <summary>
    /// Cases are tried in order. For example, with value 100, a single count of 3 gives 300, a
    /// count of 1 gives 0, and two keys with counts 2 and 2 give 400.
    /// </summary>
    public int GetValue(DeckOverAllData deck)
    {
        ComputedValue = 0;
        var comboPair = deck.GetComboValue(this.bonusType);

        // Series completion adds compValue on top, with no minimum count.
        if ((bonusType == DeckBonus.Series) && deck.IsSeriesComp)
        {
            var val = comboPair[0] * this.value + compValue;
            ComputedValue = val;
            return val;
        }
        else if (bonusType == DeckBonus.Oshimen)
        {
            // Oshimen has no minimum count and adds personalBonusValue for each personal match.
            var val = comboPair[0] * this.value + deck.PersonalMatchCount() * this.personalBonusValue;
            ComputedValue = val;
            return val;
        }
        else if (2 == comboPair.Keys.Count)
        {
            var val = 0;

            foreach (var count in comboPair.Values)
            {
                val += count * value;
            }

            ComputedValue = val;
            return val;
        }
        else if (2 > comboPair[0])
        {
            // Fewer than two matches earns nothing; ComputedValue is still the 0 set at the start.
            return ComputedValue;
        }

        return ComputedValue = comboPair[0] * value;
    }
}
