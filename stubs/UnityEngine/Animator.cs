// Stand-in for UnityEngine.Animator: records the played state and advances its normalized time with
// engine time (unscaled in the UnscaledTime update mode; a state lasts its clip's length, or one second
// when no clip says otherwise); raises the state callbacks of the behaviours asked for with GetBehaviour.
// Nothing is animated.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum AnimatorUpdateMode
	{
		Normal,
		AnimatePhysics,
		UnscaledTime
	}

	public class Animator : Behaviour
	{
		private static readonly List<Animator> animators = new List<Animator>();
		private static bool hooked;

		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;
		public AnimatorUpdateMode updateMode;

		private readonly Dictionary<Type, StateMachineBehaviour> behaviours = new Dictionary<Type, StateMachineBehaviour>();
		private AnimatorStateInfo state = NewState(string.Empty, 0, 0f);
		private AnimatorStateInfo exited;
		private bool hasExited;
		private bool entered;
		private bool stopped;
		private bool wasActive;
		private bool played;

		public Animator()
		{
			if (!hooked)
			{
				hooked = true;
				EngineLoop.OnUpdate += StepAll;
				EngineLoop.OnReset += () => animators.Clear();
			}
			animators.Add(this);
		}

		public bool isInitialized { get { return true; } }

		/// <summary>Unity's hash of a state or parameter name (CRC-32 of its UTF-8 bytes).</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
			{
				crc ^= b;
				for (int i = 0; i < 8; i++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			return (int)~crc;
		}

		private static AnimatorStateInfo NewState(string name, int hash, float length)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.name = name;
			info.hash = hash;
			info.stateLength = length;
			return info;
		}

		private float ClipLength(string name)
		{
			if (name != null && runtimeAnimatorController != null && runtimeAnimatorController.animationClips != null)
			{
				foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
				{
					if (clip != null && clip.name == name && clip.length > 0f)
					{
						return clip.length;
					}
				}
			}
			return 1f;
		}

		private void Enter(string name, int hash, float normalizedTime)
		{
			bool same = hash == state.hash;
			if (same && float.IsNegativeInfinity(normalizedTime) && !stopped)
			{
				return;
			}
			if (entered && !hasExited)
			{
				exited = state;
				hasExited = true;
			}
			state = NewState(name ?? (same ? state.name : null), hash, ClipLength(name));
			state.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			entered = false;
			stopped = false;
			played = true;
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Enter(stateName, StringToHash(stateName), normalizedTime);
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Enter(null, stateNameHash, normalizedTime);
		}

		public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
		{
			Enter(stateName, StringToHash(stateName), float.IsNegativeInfinity(fixedTime) ? fixedTime : fixedTime / ClipLength(stateName));
		}

		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(stateName, layer, normalizedTime);
		}

		/// <summary>Returns to the default state from its start.</summary>
		public void Rebind()
		{
			Enter(string.Empty, 0, 0f);
		}

		/// <summary>Holds the current state still until the next Play.</summary>
		public void Stop()
		{
			stopped = true;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return state;
		}

		/// <summary>One instance per behaviour type, raised as this animator plays.</summary>
		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			StateMachineBehaviour behaviour;
			if (!behaviours.TryGetValue(typeof(T), out behaviour))
			{
				behaviour = (T)ScriptableObject.CreateInstance(typeof(T));
				behaviours[typeof(T)] = behaviour;
			}
			return (T)behaviour;
		}

		// Parameters and layer weights drive no transitions here, so they are not kept.
		public void SetBool(string name, bool value) { }
		public void SetInteger(string name, int value) { }
		public void SetTrigger(string name) { }

		public void SetLayerWeight(int layerIndex, float weight)
		{
		}

		private bool IsActive()
		{
			return this != null && enabled && gameObject != null && gameObject.activeInHierarchy;
		}

		/// <summary>Advances the animator by the given seconds, as the engine does every frame.</summary>
		public void Update(float deltaTime)
		{
			if (!IsActive())
			{
				wasActive = false;
				return;
			}
			if (!wasActive)
			{
				wasActive = true;
				// Activation restarts the default state unless a state was played meanwhile.
				if (!played)
				{
					Enter(string.Empty, 0, 0f);
				}
			}
			played = false;
			List<StateMachineBehaviour> list = new List<StateMachineBehaviour>(behaviours.Values);
			if (hasExited)
			{
				hasExited = false;
				foreach (StateMachineBehaviour b in list)
				{
					b.OnStateExit(this, exited, 0);
				}
			}
			if (!entered)
			{
				entered = true;
				foreach (StateMachineBehaviour b in list)
				{
					b.OnStateEnter(this, state, 0);
				}
				return;
			}
			if (stopped)
			{
				return;
			}
			state.time += deltaTime * speed / (state.stateLength > 0f ? state.stateLength : 1f);
			foreach (StateMachineBehaviour b in list)
			{
				if (this == null)
				{
					return;
				}
				b.OnStateUpdate(this, state, 0);
			}
		}

		private static void StepAll()
		{
			animators.RemoveAll(a => a == null);
			foreach (Animator a in animators.ToArray())
			{
				if (a != null)
				{
					a.Update(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
				}
			}
		}
	}
}
