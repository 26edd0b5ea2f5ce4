/*
 * Shows one material in the enhance confirmation window; SetSprite puts the given sprite into its
 * Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Enhance.Synthesis
{
    public class EnhanceConfirmMaterialItem : MonoBehaviour
    {
        [SerializeField]
        private Image materialImage;

        public void SetSprite(Sprite sprite)
        {
            this.materialImage.sprite = sprite;
        }
    }
}
