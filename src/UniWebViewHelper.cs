public class UniWebViewHelper
{
    public static int screenHeight
    {
        get
        {
            return UnityEngine.Screen.height;
        }
    }

    public static int screenWidth
    {
        get
        {
            return UnityEngine.Screen.width;
        }
    }

    public static int screenScale
    {
        get
        {
            // Always returns 1, so callers get a scale of 1 on every screen.
            return 1;
        }
    }

    public static string streamingAssetURLForPath(string path)
    {
        return "file:///android_asset/" + path;
    }
}
