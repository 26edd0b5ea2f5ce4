/// <summary>
/// Ways a character model is shown.
/// </summary>
public enum CharacterType
{
	Profile,
}
