using System;
using UnityEngine;
using UniRx;

/// <summary>
/// Moves a value from 0 to 1 over a time along an easing curve, once a frame. Tied to a
/// GameObject, it stops when that object is destroyed.
/// </summary>
public class TweenData
{
	GameObject target;
	TweenType type;
	float time;
	TweenValueDelegate valueEvent;

	public TweenData(GameObject target, TweenType type, float time, TweenValueDelegate valueEvent)
	{
		this.target = target;
		this.type = type;
		this.time = time;
		this.valueEvent = valueEvent;
	}

	public TweenData(TweenType type, float time, TweenValueDelegate valueEvent) : this(null, type, time, valueEvent)
	{
	}

	/// <summary>
	/// Starts the tween; endEvent is called after the value has reached 1.
	/// </summary>
	public void Play(TweenEndCallback endEvent = null)
	{
		float elapsed = 0f;
		var stream = Observable.EveryUpdate();
		if (target != null)
		{
			stream = stream.TakeUntilDestroy(target);
		}
		IDisposable subscription = null;
		subscription = stream.Subscribe(_ =>
		{
			elapsed += Time.deltaTime;
			float rate = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
			valueEvent(Ease(rate));
			if (1f <= rate)
			{
				subscription.Dispose();
				if (endEvent != null)
				{
					endEvent(this);
				}
			}
		});
	}

	/// <summary>
	/// The eased value of a rate from 0 to 1.
	/// </summary>
	public float Ease(float rate)
	{
		switch (type)
		{
			case TweenType.EaseInQuad:
				return rate * rate;
			case TweenType.EaseOutQuad:
				return rate * (2f - rate);
			default:
				return rate;
		}
	}
}
