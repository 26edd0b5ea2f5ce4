/*
 * Fills a skill name and description from a deck card, writing "-" to whichever text fields exist
 * when either field is unassigned or the description is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusSkillController : MonoBehaviour
{
    [SerializeField]
    Text skillName;
    [SerializeField]
    Text skillDescription;

    public void Set(CardOverAllData cardData, NwDataCardDeckDetail.OutParameter.DeckCard deckCardInfo)
    {
        if ((skillName != null) && (skillDescription != null) && (!string.IsNullOrEmpty(deckCardInfo.skill_description)))
        {
            skillName.text = deckCardInfo.skill_name;
            // Only half-width spaces are removed; full-width spaces and line breaks stay.
            var skillDescriptionText = deckCardInfo.skill_description.Replace(" ", string.Empty);
            skillDescription.text = skillDescriptionText;
        }
        else
        {
            if (skillName != null)
            {
                skillName.text = "-";
            }
            if (skillDescription != null)
            {
                skillDescription.text = "-";
            }
        }
    }
}
