namespace CRI.Adx2
{
	/// <summary>
	/// Background music cue list for local playback. The names are the cue names in the sound data.
	/// </summary>
	public enum SoundBgm
	{
	}
}
