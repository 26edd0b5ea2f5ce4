/*
 * Fills one bonus row with a goods name and then, depending on isOshimen, either shows the given
 * character sprite and match mark, or hides both and shows a hyphen.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusInfo : MonoBehaviour
{
    [SerializeField]
    Text nameText;

    [SerializeField]
    Image charaNameImg;

    [SerializeField]
    GameObject hyphenImg;

    [SerializeField]
    Image matchImage;


    public void Init(string name, Sprite charaSp, bool isOshimen)
    {
        nameText.text = name;

        if(isOshimen)
        {
            charaNameImg.sprite = charaSp;
            matchImage.enabled = true;
        }
        else
        {
            hyphenImg.SetActive(true);
            charaNameImg.enabled = false;
            matchImage.enabled = false;
        }
    }
}
