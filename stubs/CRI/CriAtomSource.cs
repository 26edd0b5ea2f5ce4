// Stand-in for CRI ADX2's CriAtomSource component: holds the cue settings and a play state. Play puts it
// in Playing until stopped (no cue data, so no end is known); the playback time runs with engine time
// while not paused. Nothing is heard.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public enum Status
	{
		Stop,
		Prep,
		Playing,
		PlayEnd,
		Error
	}

	private Status state = Status.Stop;
	private bool paused;
	private float startedAt;
	private float pausedAt;
	private int playbackId;

	public string cueSheet = string.Empty;
	public string cueName = string.Empty;
	public bool loop;
	public float volume = 1f;
	public float pitch;
	public bool androidUseLowLatencyVoicePool;
	public long startTime;

	public CriAtomSource()
	{
		player = new CriAtomExPlayer(this);
	}

	public CriAtomExPlayer player { get; private set; }

	public Status status { get { return state; } }

	/// <summary>Playback time in milliseconds.</summary>
	public long time
	{
		get
		{
			if (state != Status.Playing)
			{
				return 0;
			}
			float now = paused ? pausedAt : Time.time;
			return startTime + (long)((now - startedAt) * 1000f);
		}
	}

	internal long PlaybackTime(int id)
	{
		return id == playbackId && state == Status.Playing ? time : -1;
	}

	public CriAtomExPlayback Play()
	{
		return Play(cueName);
	}

	public CriAtomExPlayback Play(string cueName)
	{
		this.cueName = cueName;
		state = string.IsNullOrEmpty(cueName) ? Status.Error : Status.Playing;
		startedAt = Time.time;
		pausedAt = startedAt;
		playbackId++;
		return new CriAtomExPlayback(this, playbackId);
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
			pausedAt = Time.time;
		}
		else if (!sw && paused)
		{
			startedAt += Time.time - pausedAt;
		}
		paused = sw;
	}

	public bool IsPaused()
	{
		return paused;
	}
}

/// <summary>A handle on one Play of a source.</summary>
public struct CriAtomExPlayback
{
	private readonly CriAtomSource source;
	private readonly int id;

	internal CriAtomExPlayback(CriAtomSource source, int id)
	{
		this.source = source;
		this.id = id;
	}

	/// <summary>Milliseconds played, or -1 when this playback is no longer playing.</summary>
	public long GetTimeSyncedWithAudio()
	{
		return source != null ? source.PlaybackTime(id) : -1;
	}
}

/// <summary>The player behind a source: its settings change nothing, as nothing is heard; Stop stops the source.</summary>
public class CriAtomExPlayer : System.IDisposable
{
	private readonly CriAtomSource source;

	internal CriAtomExPlayer(CriAtomSource source)
	{
		this.source = source;
	}

	public void Loop(bool sw) { }
	public void SetFadeInTime(int ms) { }
	public void SetFadeOutTime(int ms) { }
	public void SetEnvelopeAttackTime(float time) { }
	public void SetEnvelopeReleaseTime(float time) { }
	public void AttachFader() { }

	public void Stop(bool ignoresReleaseTime = false)
	{
		if (source != null)
		{
			source.Stop();
		}
	}

	public void Dispose()
	{
	}
}
