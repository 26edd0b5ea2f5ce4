// Stand-in for UnityEngine.ParticleSystem: holds its settings and play state; emits and draws nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public Color startColor = Color.white;
		public float gravityModifier;
		public bool loop = true;
		public bool playOnAwake = true;

		private readonly EmissionModule emissionModule = new EmissionModule();
		private bool playing;
		private bool paused;

		public bool isPlaying { get { return playing && !paused; } }

		public float time { get; set; }

		public EmissionModule emission { get { return emissionModule; } }

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			playing = true;
			paused = false;
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			playing = false;
			paused = false;
		}

		public void Clear(bool withChildren = true)
		{
		}

		public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
		{
			time = restart ? t : time + t;
			paused = true;
			playing = true;
		}

		public void Emit(EmitParams emitParams, int count)
		{
		}

		public struct EmitParams
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float startSize { get; set; }
			public float startLifetime { get; set; }
			public Color32 startColor { get; set; }
		}

		public struct MinMaxCurve
		{
			/// <summary>
			/// The constant is dropped here, unlike Unity, which keeps it as the curve's value.
			/// </summary>
			public MinMaxCurve(float constant)
			{
			}
		}

		/// <summary>Emission settings; a class here so the module's setters reach the system, as in Unity.</summary>
		public class EmissionModule
		{
			public MinMaxCurve rate { get; set; }
		}
	}
}
