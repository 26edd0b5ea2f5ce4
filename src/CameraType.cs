/// <summary>
/// Which camera a canvas or object is set to.
/// </summary>
public enum CameraType
{
	None,
	Origin,
	BgCamera,
	UICamera,
	Camera3D,
}
