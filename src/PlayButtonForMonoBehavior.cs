using UnityEngine;

/// <summary>
/// Fixes the generic play button to MonoBehaviour so Unity can attach it as a component.
/// </summary>
public class PlayButtonForMonoBehavior : BasePlayButtonController<MonoBehaviour> {

}
