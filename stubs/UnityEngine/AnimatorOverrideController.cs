// Stand-in for UnityEngine.AnimatorOverrideController: a controller with clips replaced by name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		private readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public AnimationClip this[string name]
		{
			get
			{
				AnimationClip clip;
				return overrides.TryGetValue(name, out clip) ? clip : null;
			}
			set
			{
				overrides[name] = value;
			}
		}
	}
}
