/*
 * An empty component: Awake and Start contain no code.
 */
using UnityEngine;

public class ParticleTest : MonoBehaviour
{
	void Awake()
	{
		
	}

	void Start()
	{
		
	}
}
