/*
 * Swaps sprites on a serialized Image, and can show a character check image in place of the plain
 * check image.
 */
using VELBEVEX;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SetSpriteController : MonoBehaviour
{
    [SerializeField] Image setImage;
    [SerializeField] Image checkImage;
    [SerializeField] Image checkCharacterImage;
    [SerializeField] Sprite defaultSprite;

    void Awake()
    {
        // The default is used only when no sprite is assigned at Awake, so a sprite set in the
        // inspector is kept.
        if (setImage.sprite == null)
        {
            setImage.sprite = defaultSprite;
        }
    }

    public void SetSprite(Sprite changeSprite)
    {
        setImage.sprite = changeSprite;
    }

    public void SetCheckCharacterSprite(Sprite sprite)
    {
        checkImage.gameObject.SetActive(false);
        checkCharacterImage.gameObject.SetActive(true);
        checkCharacterImage.sprite = sprite;
    }
}
