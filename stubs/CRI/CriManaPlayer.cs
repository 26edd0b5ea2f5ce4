// Stand-in for CRI Mana's movie player: SetFile, Prepare and Start step through the states; a prepared
// movie buffers (Prep) for one second of engine time before it is Ready; a started movie ends (PlayEnd)
// after one second of unpaused engine time, as its length is unknown. Nothing is shown.
using UnityEngine;

namespace CriMana
{
	public class Player : System.IDisposable
	{
		public enum Status
		{
			Stop,
			Prep,
			Ready,
			Playing,
			PlayEnd,
			Error
		}

		private const float Length = 1f;
		private Status state = Status.Stop;
		private bool paused;
		private float played;
		private float resumedAt;
		private float preparedAt;

		public string file { get; private set; }

		public Status status
		{
			get
			{
				if (state == Status.Playing && Elapsed() >= Length)
				{
					state = Status.PlayEnd;
				}
				if (state == Status.Prep && Time.time - preparedAt >= Length)
				{
					state = Status.Ready;
				}
				return state;
			}
		}

		private float Elapsed()
		{
			return paused ? played : played + Time.time - resumedAt;
		}

		public bool SetFile(CriFsBinder binder, string moviePath)
		{
			file = moviePath;
			return true;
		}

		public void Prepare()
		{
			if (state == Status.Stop || state == Status.PlayEnd)
			{
				state = file == null ? Status.Error : Status.Prep;
				preparedAt = Time.time;
			}
		}

		public void Start()
		{
			Prepare();
			if (state == Status.Prep || state == Status.Ready)
			{
				state = Status.Playing;
				played = 0f;
				resumedAt = Time.time;
			}
		}

		public void Stop()
		{
			state = Status.Stop;
			paused = false;
		}

		public void Pause(bool sw)
		{
			if (sw && !paused)
			{
				played = Elapsed();
			}
			else if (!sw && paused)
			{
				resumedAt = Time.time;
			}
			paused = sw;
		}

		public bool IsPaused()
		{
			return paused;
		}

		public void SetVolume(float volume)
		{
		}

		public void Dispose()
		{
			Stop();
		}
	}
}
