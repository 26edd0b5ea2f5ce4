/*
 * Asset-menu-creatable ScriptableObject exposing two serialized sprite arrays of style labels and
 * secret labels, read-only.
 */
using UnityEngine;

namespace Dress
{
    [CreateAssetMenu(menuName = "ScriptableObject/DressLabels", fileName = "DressBattleLabel", order = 401)]
    public class DressLabels : ScriptableObject
    {
        [SerializeField] Sprite[] styleLabels;
        [SerializeField] Sprite[] secretLabels;

        public Sprite[] StyleLabels { get { return this.styleLabels; } }
        public Sprite[] SecretLabels { get { return this.secretLabels; } }
    }
}
