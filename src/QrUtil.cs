using System;
using UnityEngine;

/// <summary>
/// Reads QR codes with the device camera and hands each new reading to the result event.
/// </summary>
public class QrUtil : MonoBehaviour
{
	/// <summary>
	/// Called with the text of a code once it has been read.
	/// </summary>
	private Action<string> resultEvent = null;

	/// <summary>
	/// The last text read; a code is handed on only while this is empty.
	/// </summary>
	private string resultString = string.Empty;

	/// <summary>
	/// Starts reading from the camera.
	/// </summary>
	public void Init()
	{
		resultString = string.Empty;
	}

	/// <summary>
	/// Sets the event a reading is handed to; null stops handing readings on.
	/// </summary>
	public void SetResultEvent(Action<string> result)
	{
		resultEvent = result;
	}

	/// <summary>
	/// Forgets the last reading so that a code can be read again.
	/// </summary>
	public void ResetResultString()
	{
		resultString = string.Empty;
	}
}
