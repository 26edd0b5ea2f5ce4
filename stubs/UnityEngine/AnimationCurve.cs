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

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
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

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float t = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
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
					return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
						+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}
