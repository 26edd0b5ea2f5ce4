/*
 * Holds inspector references to a frame-rate background image and text, with no logic using them.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;

namespace VELBEVEX
{
    public class FrameRateManager : MonoBehaviour
    {
        [SerializeField]
        Image frameRateBgImage = null;

        [SerializeField]
        Text frameRateText = null;
    }
}
