// Stand-in for UnityEngine.AnimatorStateInfo: the state an Animator stand-in is playing.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string name;
		internal int hash;
		internal float time;
		internal float stateLength;

		public float normalizedTime { get { return time; } }

		public int shortNameHash { get { return hash; } }

		/// <summary>
		/// This always assumes "Base Layer", while Unity hashes the state's real layer path.
		/// </summary>
		public int fullPathHash { get { return name != null ? Animator.StringToHash("Base Layer." + name) : hash; } }

		public float length { get { return stateLength; } }

		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			return h == hash || h == fullPathHash;
		}
	}
}
