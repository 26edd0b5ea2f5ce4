/*
 * Fills one row of a stamina rate list with the rate truncated to an integer, a stamina or ticket
 * label, the computed cost and a reward icon; SetGrayout dims the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaminaRateList : MonoBehaviour
{
    [SerializeField]
    Transform iconTarget;
    [SerializeField]
    Icon.IconBoard iconBoard;
    [SerializeField]
    NumberSprites rateNum;
    [SerializeField]
    Text consumptionText;
    [SerializeField]
    NumberSprites staminaNum;
    [SerializeField]
    Image grayoutImage;

    public void SetData(float rate, int calcedStamina, string iconId, int iconType, bool isUseStamina)
    {
        rateNum.SetScore((int)rate);

        if (isUseStamina) consumptionText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.LiveSelect.EventBoostStaminaFormat));
        else consumptionText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.LiveSelect.EventBoostTicketFormat));
        staminaNum.SetScore(calcedStamina);

        // Each call adds another icon board under iconTarget with a fixed count of 1 and its count
        // label hidden.
        var iconBoard = Instantiate(this.iconBoard);
        iconBoard.transform.SetParent(iconTarget);
        iconBoard.transform.localPosition = Vector2.zero;
        iconBoard.transform.localScale = Vector3.one;
        iconBoard.SetData(iconType, iconId, 1);
        iconBoard.HideCount();
    }

    public void SetGrayout()
    {
        grayoutImage.gameObject.SetActive(true);
    }
}
