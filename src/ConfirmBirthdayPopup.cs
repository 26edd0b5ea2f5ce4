/*
 * Prepares a birthday confirmation popup by setting its title sprite and its confirmation text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;

public class ConfirmBirthdayPopup : MonoBehaviour
{
    [SerializeField]
    private Text confirmText;

    [SerializeField]
    private Sprite titleSpr;

    public void Init(PopupWindow popup, DateTime birthdate)
    {
        popup.SetTitleSprite(titleSpr);

        // The localized format string receives year, month and day as arguments 0, 1 and 2.
        confirmText.text = string.Format(
            TextManager.Get(VELBEVEX.TextType.Purchase.ConfirmBirthday),
            birthdate.Year, birthdate.Month, birthdate.Day);
    }
}
