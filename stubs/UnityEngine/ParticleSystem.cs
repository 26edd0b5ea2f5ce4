// Stand-in for UnityEngine.ParticleSystem: holds its settings and play state; emits and draws nothing.
namespace UnityEngine
{
	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear,
		StopEmitting
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public Color startColor = Color.white;
		public float gravityModifier;
		public bool loop = true;
		public bool playOnAwake = true;
		public float duration = 5f;
		public float playbackSpeed = 1f;
		public int maxParticles = 1000;

		private readonly EmissionModule emissionModule = new EmissionModule();
		private readonly MainModule mainModule;
		private bool playing;
		private bool paused;
		private int particles;

		public ParticleSystem()
		{
			mainModule = new MainModule(this);
		}

		public bool isPlaying { get { return playing && !paused; } }

		public bool isPaused { get { return paused; } }

		public bool isStopped { get { return !playing; } }

		public bool isEmitting { get { return playing && !paused; } }

		public float time { get; set; }

		public int particleCount { get { return particles; } }

		public EmissionModule emission { get { return emissionModule; } }

		public MainModule main { get { return mainModule; } }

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

		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
		{
			playing = false;
			paused = false;
			if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
			{
				particles = 0;
			}
		}

		public void Pause(bool withChildren = true)
		{
			paused = playing;
		}

		public void Clear(bool withChildren = true)
		{
			particles = 0;
		}

		public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
		{
			time = restart ? t : time + t;
			paused = true;
			playing = true;
		}

		public void Emit(int count)
		{
			particles += count;
		}

		public void Emit(EmitParams emitParams, int count)
		{
			particles += count;
		}

		public bool IsAlive(bool withChildren = true)
		{
			return playing || particles > 0;
		}

		public struct EmitParams
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float startSize { get; set; }
			public Vector3 startSize3D { get; set; }
			public float startLifetime { get; set; }
			public Color32 startColor { get; set; }
			public float rotation { get; set; }
			public Vector3 rotation3D { get; set; }
		}

		public struct MinMaxCurve
		{
			public float constant { get; set; }
			public float constantMin { get; set; }
			public float constantMax { get; set; }

			public MinMaxCurve(float constant)
			{
				this.constant = constant;
				constantMin = constant;
				constantMax = constant;
			}

			public MinMaxCurve(float min, float max)
			{
				constant = max;
				constantMin = min;
				constantMax = max;
			}

			public static implicit operator MinMaxCurve(float constant)
			{
				return new MinMaxCurve(constant);
			}
		}

		/// <summary>Emission settings; a class here so the module's setters reach the system, as in Unity.</summary>
		public class EmissionModule
		{
			public bool enabled { get; set; } = true;
			public MinMaxCurve rate { get; set; }
			public MinMaxCurve rateOverTime { get { return rate; } set { rate = value; } }
		}

		public class MainModule
		{
			private readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool loop { get { return system.loop; } set { system.loop = value; } }
			public bool playOnAwake { get { return system.playOnAwake; } set { system.playOnAwake = value; } }
			public float duration { get { return system.duration; } set { system.duration = value; } }
			public MinMaxCurve startSize { get { return system.startSize; } set { system.startSize = value.constant; } }
			public MinMaxCurve startLifetime { get { return system.startLifetime; } set { system.startLifetime = value.constant; } }
			public MinMaxCurve startSpeed { get { return system.startSpeed; } set { system.startSpeed = value.constant; } }
			public MinMaxCurve gravityModifier { get { return system.gravityModifier; } set { system.gravityModifier = value.constant; } }
			public int maxParticles { get { return system.maxParticles; } set { system.maxParticles = value; } }
		}
	}
}
