/*
 * Empty MonoBehaviour in the VELBEVEX namespace, with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VELBEVEX
{
    public class DebugView : MonoBehaviour
    {

    }
}
