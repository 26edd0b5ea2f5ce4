// Stand-in for UnityEngine.Animation (legacy): records the played clip; a clip counts as playing for
// its length (one second when unknown) of engine time.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public bool playAutomatically = true;
		public AnimationClip clip;
		public WrapMode wrapMode;

		private float endTime = float.NegativeInfinity;

		public bool isPlaying
		{
			get { return enabled && gameObject.activeInHierarchy && (wrapMode == WrapMode.Loop || Time.time < endTime); }
		}

		public bool Play()
		{
			return Play(clip != null ? clip.name : string.Empty);
		}

		public bool Play(string animation)
		{
			endTime = Time.time + (clip != null && clip.length > 0f ? clip.length : 1f);
			return true;
		}

		public void Stop()
		{
			endTime = float.NegativeInfinity;
		}

		public void Stop(string name)
		{
			Stop();
		}
	}
}
