/// <summary>
/// The camera of the background canvases.
/// </summary>
public class BgCamera : SingletonMonoBehaviour<BgCamera>
{
}
