/// <summary>
/// Called when a tween has ended.
/// </summary>
public delegate void TweenEndCallback(TweenData tween);
