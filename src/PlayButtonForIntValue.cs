/*
 * Fixes the generic play button to int so Unity can attach it as a component.
 */
using UnityEngine;
using UniRx;

public class PlayButtonForIntValue : BasePlayButtonController<int> {


}
