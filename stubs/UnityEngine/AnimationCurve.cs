// Stand-in for UnityEngine.AnimationCurve and UnityEngine.Keyframe: curves evaluated by Hermite interpolation.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys ?? new Keyframe[0];
		}

		public AnimationCurve() : this(new Keyframe[0])
		{
		}

		/// <summary>The value at the time; clamped to the first and last keys.</summary>
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0)
			{
				return 0f;
			}
			if (time <= keys[0].time)
			{
				return keys[0].value;
			}
			for (int i = 0; i < keys.Length - 1; i++)
			{
				Keyframe a = keys[i];
				Keyframe b = keys[i + 1];
				if (time <= b.time)
				{
					float dt = b.time - a.time;
					if (dt <= 0f)
					{
						return b.value;
					}
					float t = (time - a.time) / dt;
					float t2 = t * t;
					float t3 = t2 * t;
					// Infinite tangents give Infinity or NaN here, where Unity holds a stepped
					// value. Key weights are not modelled.
					return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
						+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}
