/*
 * Singleton marker for the rhythm camera; NotePath aligns notes to its rotation.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class RhythmCamera : SingletonMonoBehaviour<RhythmCamera>
{
}
