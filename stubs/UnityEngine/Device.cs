// Stand-in for UnityEngine.Screen, UnityEngine.SystemInfo, UnityEngine.Handheld, UnityEngine.Caching and
// UnityEngine.AndroidJavaClass: device facts with plain values; nothing is shown or played.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 640;

		public static int height { get; set; } = 1136;
	}

	public static class SystemInfo
	{
		public static string graphicsDeviceName { get; set; } = "Stand-in Graphics";
	}

	public enum FullScreenMovieControlMode
	{
		Minimal = 1
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFit = 1
	}

	public static class Handheld
	{
		/// <summary>Logs the movie and returns at once, as if it was watched to the end.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("PlayFullScreenMovie: " + path);
			return true;
		}
	}

	public static class Caching
	{
		public static bool ready
		{
			get { return true; }
		}

		public static bool CleanCache()
		{
			return true;
		}
	}

	/// <summary>No Java runtime here: static fields read as their default values.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public T GetStatic<T>(string fieldName)
		{
			return default(T);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}

	public enum PrimitiveType
	{
		Cube = 3
	}
}
