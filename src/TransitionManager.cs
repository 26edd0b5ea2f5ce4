using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the whole screen to and from a colour between scenes and pages.
/// </summary>
public class TransitionManager : SingletonMonoBehaviour<TransitionManager>
{
	/// <summary>
	/// The full-screen image that carries the fade colour.
	/// </summary>
	[SerializeField] private Image fadeImage;

	/// <summary>
	/// Fades from the colour to a clear screen.
	/// </summary>
	public void FadeIn(float time, Color color, Action endEvent = null)
	{
		Fade(TweenType.LinearIn, time, color, new Color(color.r, color.g, color.b, 0f), endEvent);
	}

	/// <summary>
	/// Fades in from black, the menus' usual fade.
	/// </summary>
	public void FadeIn()
	{
		FadeIn(0.2f, Color.black);
	}

	/// <summary>
	/// Fades from a clear screen to the colour.
	/// </summary>
	public void FadeOut(float time, Color color, Action endEvent)
	{
		Fade(TweenType.LinearIn, time, new Color(color.r, color.g, color.b, 0f), color, endEvent);
	}

	/// <summary>
	/// Fades out to black.
	/// </summary>
	public void FadeOut(float time, Action endEvent)
	{
		FadeOut(time, Color.black, endEvent);
	}

	/// <summary>
	/// Moves the screen colour from one colour to another along the curve, then calls endEvent.
	/// </summary>
	public void Fade(TweenType type, float time, Color from, Color to, Action endEvent)
	{
		SetColor(from);
		new TweenData(gameObject, type, time, value => SetColor(Color.Lerp(from, to, value))).Play(tween =>
		{
			if (endEvent != null)
			{
				endEvent();
			}
		});
	}

	void SetColor(Color color)
	{
		if (fadeImage != null)
		{
			fadeImage.color = color;
		}
	}
}
