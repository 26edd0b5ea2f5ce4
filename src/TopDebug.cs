using UnityEngine;

/// <summary>
/// Debug panel of the title screen. Top only holds a reference to it.
/// </summary>
public class TopDebug : MonoBehaviour
{
}
