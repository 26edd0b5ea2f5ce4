// Stand-in for CRI Mana's CriManaMovieControllerForUI component: owns a movie player from Awake on.
using UnityEngine;

public class CriManaMovieControllerForUI : MonoBehaviour
{
	public bool playOnStart;

	public CriMana.Player player { get; private set; }

	protected virtual void Awake()
	{
		player = new CriMana.Player();
	}

	protected virtual void Start()
	{
		if (playOnStart)
		{
			Play();
		}
	}

	/// <summary>Disposes the player; it stays, stopped, for calls that still reach it.</summary>
	protected virtual void OnDestroy()
	{
		if (player != null)
		{
			player.Dispose();
		}
	}

	public void Play()
	{
		player.Start();
	}

	public void Pause(bool sw)
	{
		player.Pause(sw);
	}
}
