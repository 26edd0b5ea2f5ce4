// Stand-in for UnityEngine.AnimationClip: a clip asset with its length; nothing is sampled.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length = 1f;
		public float frameRate = 60f;
		public WrapMode wrapMode;
		public bool legacy;

		public bool isLooping { get { return wrapMode == WrapMode.Loop; } }
	}

	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1
	}
}
