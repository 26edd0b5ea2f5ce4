/// <summary>
/// Menu background music. The lower-cased name gives the music's cpk file; None plays nothing.
/// </summary>
public enum BgmType
{
	None,
	Home,
	BGM_002,
	BGM_Coordinate_Battle,
	BGM_Gacha_Animation,
}
