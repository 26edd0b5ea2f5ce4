/// <summary>
/// Receives a tween's value each frame.
/// </summary>
public delegate void TweenValueDelegate(float value);
