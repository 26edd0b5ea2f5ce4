/*
 * Shows a deck's combo bonus as one of four displays: a hyphen for no combo, one count image, two
 * stacked count images, or a max image. Both Set overloads branch on the combo count and the bonus
 * type and toggle the same serialized objects. Each ends by resizing both count images to their
 * sprites. The first overload reads counts from deck data and also handles several combo entries
 * at once. The second takes a single count and never changes the count images' active state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboImageController : MonoBehaviour
{
    [SerializeField]
    private Image maxComboImage;

    [SerializeField]
    private GameObject[] comboObjs;

    [SerializeField]
    private Image[] comboCountImages;

    [SerializeField]
    private Image hyphenImage;

    [SerializeField]
    private Sprite[] comboCountSprites;

    /// <summary>
    /// Base local position for the combo objects; Main and Sub are placed relative to it.
    /// </summary>
    private Vector3 defaultPosition = Vector3.zero;

    /// <summary>
    /// With two combos shown, Main sits 15 units above the base and Sub 15 units below it, so the
    /// two stack vertically.
    /// </summary>
    private Vector3 offSetPosition = new Vector3(0,15,0);

    public void Set(DeckOverAllData deckData, DeckBonus bonusType)
    {
        // More than one key means several combos are present; otherwise the entry at key 0 holds
        // the single combo count.
        var comboValues = deckData.GetComboValue(bonusType);

        //複数型をパットしている場合
        if(comboValues.Keys.Count > 1)
        {
            // Roll values index the arrays through the enum's int value: Main is 0 and Sub is 1.
            comboCountImages[Roll.Main.GetHashCode()].gameObject.SetActive(true);
            comboCountImages[Roll.Sub.GetHashCode()].gameObject.SetActive(true);
            comboObjs[Roll.Main.GetHashCode()].gameObject.SetActive(true);
            comboObjs[Roll.Sub.GetHashCode()].gameObject.SetActive(true);
            comboObjs[Roll.Main.GetHashCode()].transform.localPosition = defaultPosition + offSetPosition; 
            comboObjs[Roll.Sub.GetHashCode()].transform.localPosition = defaultPosition - offSetPosition;
            maxComboImage.gameObject.SetActive(false);
            hyphenImage.gameObject.SetActive(false);
        }
        //型が無い場合
        else if (2 > comboValues[0])
        {
            hyphenImage.gameObject.SetActive(true);
            comboCountImages[Roll.Main.GetHashCode()].gameObject.SetActive(false);
            comboCountImages[Roll.Sub.GetHashCode()].gameObject.SetActive(false);
            comboObjs[Roll.Main.GetHashCode()].gameObject.SetActive(false);
            comboObjs[Roll.Sub.GetHashCode()].gameObject.SetActive(false);
            maxComboImage.gameObject.SetActive(false);

        }
        //2型の場合
        else if (comboValues[0] == 2)
        {
            comboObjs[Roll.Main.GetHashCode()].transform.localPosition = defaultPosition;
            comboCountImages[Roll.Main.GetHashCode()].gameObject.SetActive(true);
            comboCountImages[Roll.Sub.GetHashCode()].gameObject.SetActive(false);
            comboObjs[Roll.Main.GetHashCode()].gameObject.SetActive(true);
            comboObjs[Roll.Sub.GetHashCode()].gameObject.SetActive(false);
            maxComboImage.gameObject.SetActive(false);
            hyphenImage.gameObject.SetActive(false);
        }
        //3、マックスの場合
        else if (comboValues[0] > 2)
        {
            //シリーズのみの場合
            if (bonusType == DeckBonus.Series)
            {
                comboCountImages[Roll.Main.GetHashCode()].gameObject.SetActive(false);
                comboObjs[Roll.Main.GetHashCode()].gameObject.SetActive(false);
                comboObjs[Roll.Sub.GetHashCode()].gameObject.SetActive(false);
                maxComboImage.gameObject.SetActive(true);
            }
            //　シリーズ以外で3型だった場合
            else if (comboValues[0] == 3)
            {
                comboObjs[Roll.Main.GetHashCode()].transform.localPosition = defaultPosition;
                // This is the only branch in this overload that assigns a count sprite;
                // Combo.Three has int value 1, so the second entry of comboCountSprites is used.
                comboCountImages[Roll.Main.GetHashCode()].sprite = comboCountSprites[Combo.Three.GetHashCode()];
                maxComboImage.gameObject.SetActive(false);
                comboObjs[Roll.Main.GetHashCode()].gameObject.SetActive(true);
                comboObjs[Roll.Sub.GetHashCode()].gameObject.SetActive(false);
            }
            //シリーズ以外の
            else
            {
                comboCountImages[Roll.Main.GetHashCode()].gameObject.SetActive(false);
                maxComboImage.gameObject.SetActive(true);
                comboObjs[Roll.Main.GetHashCode()].gameObject.SetActive(false);
                comboObjs[Roll.Sub.GetHashCode()].gameObject.SetActive(false);
            }
            hyphenImage.gameObject.SetActive(false);
        }

        // SetNativeSize resizes each image to its current sprite's pixel size; it runs on both
        // images even when they are hidden.
        comboCountImages[Roll.Main.GetHashCode()].SetNativeSize();
        comboCountImages[Roll.Sub.GetHashCode()].SetNativeSize();
    }

    //拡張用
    public void Set(int comboCount, DeckBonus bonusType)
    {
        //型が無い場合
        if (2 > comboCount)
        {
            hyphenImage.gameObject.SetActive(true);
            comboObjs[Roll.Main.GetHashCode()].gameObject.SetActive(false);
            comboObjs[Roll.Sub.GetHashCode()].gameObject.SetActive(false);
            maxComboImage.gameObject.SetActive(false);
        }
        //２型の場合
        else if (comboCount == 2)
        {
            comboObjs[Roll.Main.GetHashCode()].transform.localPosition = defaultPosition;
            comboObjs[Roll.Main.GetHashCode()].gameObject.SetActive(true);
            comboObjs[Roll.Sub.GetHashCode()].gameObject.SetActive(false);
            hyphenImage.gameObject.SetActive(false);
            maxComboImage.gameObject.SetActive(false);
        }
        else if (comboCount > 2)
        {
            //シリーズのみのマックス型の場合
            if (bonusType == DeckBonus.Series)
            {
                comboObjs[Roll.Main.GetHashCode()].gameObject.SetActive(false);
                maxComboImage.gameObject.SetActive(true);
            }
            //　シリーズ以外のMAX値が３型だった場合
            else if (comboCount == 3)
            {
                comboCountImages[Roll.Main.GetHashCode()].sprite = comboCountSprites[Combo.Three.GetHashCode()];
                comboObjs[Roll.Main.GetHashCode()].gameObject.SetActive(true);
                maxComboImage.gameObject.SetActive(false);
            }
            //　シリーズ以外のMAX値更新
            else
            {
                comboObjs[Roll.Main.GetHashCode()].gameObject.SetActive(false);
                maxComboImage.gameObject.SetActive(true);
            }
            // Main is reset to the base position in every count-above-2 case, because the
            // multi-combo display in the other overload moves it up by the offset.
            comboObjs[Roll.Main.GetHashCode()].transform.localPosition = defaultPosition;
            comboObjs[Roll.Sub.GetHashCode()].gameObject.SetActive(false);
            hyphenImage.gameObject.SetActive(false);
        }
        comboCountImages[Roll.Main.GetHashCode()].SetNativeSize();
        comboCountImages[Roll.Sub.GetHashCode()].SetNativeSize();
    }

    /// <summary>
    /// Slot index into comboObjs and comboCountImages.
    /// </summary>
    private enum Roll
    {
        Main,
        Sub,
    }

    /// <summary>
    /// Index into comboCountSprites: Two is 0, Three is 1, Max is 2.
    /// </summary>
    private enum Combo
    {
        Two,
        Three,
        Max
    }

}
