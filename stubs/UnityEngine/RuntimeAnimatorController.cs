// Stand-in for UnityEngine.RuntimeAnimatorController: a controller asset holding its clips.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}
}
