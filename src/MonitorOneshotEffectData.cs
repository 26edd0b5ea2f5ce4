/*
 * A serializable class with no fields or members.
 */
using UnityEngine;
using System;

[Serializable]
public class MonitorOneshotEffectData
{
}
