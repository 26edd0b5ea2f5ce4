/// <summary>
/// Touch effects. The value indexes the effect prefabs; Max is their count.
/// </summary>
public enum TouchEffectType
{
	None,
	Max,
}
