/*
 * Shows the player's fan club points, premium gacha tickets and carddass tickets. It watches each
 * value on user data and redraws the number sprites and comma images whenever the value changes.
 */
using VELBEVEX;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class ShopHeader : MonoBehaviour
{
    [SerializeField]
    private NumberSprites fpCount;

    [SerializeField]
    private NumberSprites ticketCount;

    [SerializeField]
    private NumberSprites carddassCount;

    [SerializeField]
    private Image[] fpCountComma;

    [SerializeField]
    private Image[] ticketCountComma;

    [SerializeField]
    private Image[] carddassCountComma;

    public void Init()
    {
        // ObserveEveryValueChanged checks the value each frame and emits the first value and each
        // change. Every Init call adds three more observers, all bound to this object's lifetime.
        this.ObserveEveryValueChanged(_ => GameData.Instance.UserData.FanClubPoint).Subscribe(v =>
        {
            this.fpCount.SetScore(v);
            // The new number appears at once instead of counting up.
            this.fpCount.SkipCountAnimation();
            SetComma(fpCount.Digit, fpCountComma);
        }).AddTo(gameObject);

        this.ObserveEveryValueChanged(_ => GameData.Instance.UserData.PremiumGachaTicket).Subscribe(v =>
        {
            this.ticketCount.SetScore(v);
            this.ticketCount.SkipCountAnimation();
            SetComma(ticketCount.Digit, ticketCountComma);
        }).AddTo(gameObject);

        this.ObserveEveryValueChanged(_ => GameData.Instance.UserData.CarddassTicket).Subscribe(v =>
        {
            this.carddassCount.SetScore(v);
            this.carddassCount.SkipCountAnimation();
            SetComma(carddassCount.Digit, carddassCountComma);
        }).AddTo(gameObject);
    }

    private void SetComma(int digit, Image[] comma)
    {
        for (int i = 0; i < comma.Length; i++)
        {
            // Shows comma i only while i is less than (digits - 1) / 3. Seven digits give 2
            // commas, and three digits give none.
            comma[i].gameObject.SetActive(i < (digit - 1) / 3);
        }
    }
}
