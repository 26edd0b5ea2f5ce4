/// <summary>
/// Easing curves of a TweenData.
/// </summary>
public enum TweenType
{
	LinearIn,
	EaseInQuad,
	EaseOutQuad,
}
