/*
 * Spins target in steps while enabled: OnEnable starts a timer that rotates it by angle degrees
 * around Z every rotateTime seconds, and OnDisable disposes the timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

public class IndicatorAnime : MonoBehaviour
{

	[SerializeField]
	private Transform target = default;
	[SerializeField]
	private float rotateTime = 0.05f;
	[SerializeField]
	private float angle = -30;

	IDisposable disposable;

	void OnEnable()
	{
		// A zero first delay makes the first step happen at once; the defaults give -30 degrees
		// every 0.05 seconds, which is -600 degrees per second.
		disposable = Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(rotateTime))
			.Subscribe(_ => 
			{
				target.Rotate(new Vector3(0f, 0f, angle));
			});

	}

	void OnDisable()
	{
		if (disposable != null)
		{
			disposable.Dispose();
			disposable = null;
		}
	}

}
