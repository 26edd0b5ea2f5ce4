// Stand-in for UnityEngine.Animation (legacy): a looping one counts as playing while it is enabled and
// active; nothing is sampled.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public bool isPlaying
		{
			get { return enabled && gameObject.activeInHierarchy && wrapMode == WrapMode.Loop; }
		}
	}
}
