/*
 * Keeps an object half a unit behind a target transform and facing the same way. By default the
 * target is the first live unit's effect target, picked up on enable.
 */
using System.Linq;
using UnityEngine;

public class MirrorShine : MonoBehaviour
{
	public Animator animator;
	public Transform target;
	private void OnEnable()
	{
		if (SingletonMonoBehaviour<LiveUnit>.Instance == null || SingletonMonoBehaviour<LiveUnit>.Instance.GetUnits.Count <= 0)
		{
			return;
		}
		
		target = SingletonMonoBehaviour<LiveUnit>.Instance.GetUnits[0].EffectTarget;
	}

	private void OnDisable()
	{
		target = null;
	}

	private void LateUpdate()
	{
		if (target != null)
		{
			// LateUpdate runs after animation has moved the target. Moving -0.5 along
			// target.forward places this object behind the target.
			transform.position = target.position + target.forward * -0.5f;
			transform.rotation = target.rotation;
		}
	}

	public void SetTarget(Transform target)
	{
		this.target = target;
	}
}
