// Stand-in for UnityEngine.Animator: records the played state and advances its normalized time with
// engine time (unscaled in the UnscaledTime update mode; a state lasts its clip's length, or one second
// when no clip says otherwise); raises the state callbacks of the behaviours asked for with GetBehaviour.
// Nothing is animated.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum AnimatorCullingMode
	{
		AlwaysAnimate,
		CullUpdateTransforms,
		CullCompletely
	}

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
		public bool applyRootMotion;
		public AnimatorCullingMode cullingMode;
		public AnimatorUpdateMode updateMode;

		private readonly Dictionary<Type, StateMachineBehaviour> behaviours = new Dictionary<Type, StateMachineBehaviour>();
		private readonly Dictionary<int, float> parameters = new Dictionary<int, float>();
		private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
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

		public int layerCount { get { return 1; } }

		public bool hasBoundPlayables { get { return runtimeAnimatorController != null; } }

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

		public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity)
		{
			Enter(null, stateNameHash, float.IsNegativeInfinity(fixedTime) ? fixedTime : fixedTime / ClipLength(null));
		}

		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(stateName, layer, normalizedTime);
		}

		public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(stateNameHash, layer, normalizedTime);
		}

		public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer = -1, float fixedTime = 0f)
		{
			PlayInFixedTime(stateName, layer, fixedTime);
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

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		public bool HasState(int layerIndex, int stateID)
		{
			return true;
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

		public T[] GetBehaviours<T>() where T : StateMachineBehaviour
		{
			return new T[] { GetBehaviour<T>() };
		}

		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value ? 1f : 0f; }
		public void SetBool(int id, bool value) { parameters[id] = value ? 1f : 0f; }
		public bool GetBool(string name) { return GetParameter(StringToHash(name)) != 0f; }
		public bool GetBool(int id) { return GetParameter(id) != 0f; }
		public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { parameters[id] = value; }
		public int GetInteger(string name) { return (int)GetParameter(StringToHash(name)); }
		public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { parameters[id] = value; }
		public float GetFloat(string name) { return GetParameter(StringToHash(name)); }
		public void SetTrigger(string name) { parameters[StringToHash(name)] = 1f; }
		public void SetTrigger(int id) { parameters[id] = 1f; }
		public void ResetTrigger(string name) { parameters[StringToHash(name)] = 0f; }
		public void ResetTrigger(int id) { parameters[id] = 0f; }

		private float GetParameter(int id)
		{
			float value;
			return parameters.TryGetValue(id, out value) ? value : 0f;
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			layerWeights[layerIndex] = weight;
		}

		public float GetLayerWeight(int layerIndex)
		{
			float weight;
			return layerWeights.TryGetValue(layerIndex, out weight) ? weight : (layerIndex == 0 ? 1f : 0f);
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
