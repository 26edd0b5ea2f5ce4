/// <summary>
/// Kinds of live script events.
/// </summary>
public enum LiveEventType
{
	CameraWork,
	Chara,
	Effect2D,
	Effect3D,
	Lighting,
	Sound,
	Stage,
}
