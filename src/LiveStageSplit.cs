/*
 * A component whose empty Awake adds no behavior of its own.
 */
using UnityEngine;

public class LiveStageSplit : MonoBehaviour
{
	void Awake()
	{
	}
}
