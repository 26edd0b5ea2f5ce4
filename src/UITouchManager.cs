using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the screen touches into press, drag and release events, raised once a frame.
/// </summary>
public class UITouchManager : MonoBehaviour
{
	/// <summary>
	/// A touch begins: touch id, screen position.
	/// </summary>
	public static event Action<int, Vector2> pressEvent = (id, pos) => { };
	/// <summary>
	/// A held touch: touch id, screen position, movement since the last frame.
	/// </summary>
	public static event Action<int, Vector2, Vector2> dragEvent = (id, pos, diff) => { };
	/// <summary>
	/// A touch ends: touch id.
	/// </summary>
	public static event Action<int> releaseEvent = (id) => { };

	Dictionary<int, Vector2> lastPositions = new Dictionary<int, Vector2>();

	void Update()
	{
		if (0 < Input.touchCount)
		{
			foreach (Touch touch in Input.touches)
			{
				switch (touch.phase)
				{
				case TouchPhase.Began:
					pressEvent(touch.fingerId, touch.position);
					break;
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					dragEvent(touch.fingerId, touch.position, touch.position - LastPosition(touch.fingerId, touch.position));
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					releaseEvent(touch.fingerId);
					break;
				}
				lastPositions[touch.fingerId] = touch.position;
			}
			return;
		}
		// Without touches the mouse is touch 0.
		Vector2 mousePosition = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			pressEvent(0, mousePosition);
		}
		else if (Input.GetMouseButton(0))
		{
			dragEvent(0, mousePosition, mousePosition - LastPosition(0, mousePosition));
		}
		if (Input.GetMouseButtonUp(0))
		{
			releaseEvent(0);
		}
		lastPositions[0] = mousePosition;
	}

	Vector2 LastPosition(int touchId, Vector2 position)
	{
		Vector2 last;
		return lastPositions.TryGetValue(touchId, out last) ? last : position;
	}
}
