// Stand-in for UnityEngine.AnimationClip: a clip asset with its length; nothing is sampled.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public enum WrapMode
	{
		Loop = 2
	}
}
