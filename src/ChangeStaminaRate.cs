/*
 * Fills a popup that offers boost multipliers. For each entry in rates it spawns a StaminaRateList
 * row showing the multiplier and its cost, and wires the row's button to pushedEvent. When
 * isStamina is false the cost is paid in live tickets, and rows the player cannot afford are
 * disabled and grayed. The close button closes the PopupWindow passed to SetWindow and then
 * destroys this object, so SetWindow must run before the close button is pressed.
 */
using System;
using VELBEVEX;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ChangeStaminaRate : MonoBehaviour
{
    [SerializeField]
    private Text messageText;

    [SerializeField]
    private Transform listTarget;

    [SerializeField]
    private StaminaRateList listItem;

    [SerializeField]
    private Button closeButton;

    PopupWindow window;

    public void Init(int[] rates, string iconId, int iconType, int stamina, bool isStamina, Action<int, int> pushedEvent)
    {
        var staminaText = string.Format(TextManager.Get(VELBEVEX.TextType.LiveSelect.EventBoostStaminaFormat));
        // One title format takes either the stamina word or the ticket word, chosen by isStamina.
        if (!isStamina)
        {
            staminaText = string.Format(TextManager.Get(VELBEVEX.TextType.LiveSelect.EventBoostTicketFormat));
        }

        messageText.text = string.Format(TextManager.Get(VELBEVEX.TextType.LiveSelect.EventBoostStaminaTitle), staminaText);

        for (int i = 0; i < rates.Length; i++)
        {
            var ptIntRate = rates[i];
            // Rates are whole numbers in hundredths, and the cast truncates the cost: rate 150
            // with stamina 25 gives 1.5 x 25 = 37.5, so 37.
            var rate = ptIntRate / 100f;
            var useStamina = (int)(rate * stamina);

            var item = Instantiate(this.listItem);
            item.transform.SetParent(listTarget);
            item.SetData(rate, useStamina, iconId, iconType, isStamina);
            var itemButton = item.GetComponent<Button>();

            // Only ticket rows are checked against what the player holds; when isStamina is true
            // every row gets a click handler.
            if (!isStamina && SingletonClass<GameData>.Instance.UserData.LiveTicket < useStamina)
            {
                itemButton.interactable = false;
                item.SetGrayout();
            }
            else
            {
                itemButton.OnClickAsObservable()
                    .Subscribe(x =>
                    {
                        // The caller gets the raw integer rate, not the divided multiplier,
                        // together with the truncated cost.
                        pushedEvent.Invoke(ptIntRate, useStamina);
                    }).AddTo(this.gameObject);
            }
        }

        this.closeButton.OnClickAsObservable()
            .Subscribe(x =>
            {
                this.window.Close(() =>
                {
                    Destroy(this.gameObject);
                });
            }).AddTo(this.gameObject);
    }

    public void SetWindow(PopupWindow w)
    {
        this.window = w;
    }
}
