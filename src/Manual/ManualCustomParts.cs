/*
 * Fills a manual page part by setting the entry's description text and showing the given texture
 * in the raw image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manual
{
    public class ManualCustomParts : MonoBehaviour
    {
        [SerializeField]
        private RawImage descriptionImage = null;
        [SerializeField]
        private Text descriptionText = null;

        public void SetData(ManualList.Param manual, Texture2D image)
        {
            descriptionText.text = manual.Description;
            descriptionImage.enabled = true;
            descriptionImage.texture = image;
        }
    }
}
