namespace CRI.Adx2
{
	/// <summary>
	/// Volume categories. The names are the category names in the sound data.
	/// </summary>
	public enum SoundCategory
	{
		BGM,
		MUSIC,
		SE,
		VOICE,
	}
}
