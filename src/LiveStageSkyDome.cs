/*
 * A component whose empty Awake adds no behavior of its own.
 */
using UnityEngine;

public class LiveStageSkyDome : MonoBehaviour
{
	void Awake()
	{
	}
}
