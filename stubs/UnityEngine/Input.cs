// Stand-in for UnityEngine.Input: mouse and touch state, fed by the player; there is no keyboard, so no
// key is held. Mouse button 0 is also touch 0, as a finger on the device is both.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Press/Release calls between frames take effect in the next frame: GetMouseButtonDown/Up
	/// are true during that one frame, GetMouseButton while held.
	/// </summary>
	public static class Input
	{
		private static readonly Dictionary<int, int> downFrame = new Dictionary<int, int>();
		private static readonly Dictionary<int, int> upFrame = new Dictionary<int, int>();
		private static readonly HashSet<int> held = new HashSet<int>();
		private static int movedFrame = -1;

		public static Vector3 mousePosition { get; set; }

		public static bool multiTouchEnabled { get; set; } = true;

		/// <summary>Touch 0 while button 0 is held and in the frame it is released.</summary>
		public static Touch[] touches
		{
			get
			{
				if (!held.Contains(0) && !GetMouseButtonUp(0) || GetMouseButton(0) && Time.frameCount < downFrame[0])
				{
					return new Touch[0];
				}
				TouchPhase phase = GetMouseButtonDown(0) ? TouchPhase.Began : GetMouseButtonUp(0) ? TouchPhase.Ended
					: movedFrame == Time.frameCount ? TouchPhase.Moved : TouchPhase.Stationary;
				return new[] { new Touch { fingerId = 0, position = mousePosition, phase = phase } };
			}
		}

		public static int touchCount
		{
			get { return touches.Length; }
		}

		/// <summary>Presses a mouse button at a screen position.</summary>
		public static void PressMouseButton(int button, Vector3 position)
		{
			mousePosition = position;
			held.Add(button);
			downFrame[button] = Time.frameCount + 1;
		}

		/// <summary>Moves the mouse (and a held touch) to a screen position.</summary>
		public static void MoveMouse(Vector3 position)
		{
			mousePosition = position;
			movedFrame = Time.frameCount + 1;
		}

		public static void ReleaseMouseButton(int button)
		{
			held.Remove(button);
			upFrame[button] = Time.frameCount + 1;
		}

		public static bool GetMouseButton(int button)
		{
			return held.Contains(button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			int f;
			return downFrame.TryGetValue(button, out f) && f == Time.frameCount;
		}

		public static bool GetMouseButtonUp(int button)
		{
			int f;
			return upFrame.TryGetValue(button, out f) && f == Time.frameCount;
		}

		public static bool GetKey(KeyCode key)
		{
			return false;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}

		internal static void Reset()
		{
			downFrame.Clear();
			upFrame.Clear();
			held.Clear();
			mousePosition = Vector3.zero;
			multiTouchEnabled = true;
			movedFrame = -1;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }

		public Vector2 position { get; set; }

		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		Escape = 27
	}
}
