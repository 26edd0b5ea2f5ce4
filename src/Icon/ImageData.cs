/*
 * Wraps a loaded image as either a Sprite or a Texture2D. The constructor used decides which
 * property is set; the other stays null.
 */
using System;
using UnityEngine;

namespace Icon
{
	/// <summary>
	/// 画像の種類①
	/// </summary>
    [System.Serializable]
	public class ImageData
	{
		public Sprite Sprite { get; private set; }
		public Texture2D Texture { get; private set; }

		public ImageData(Sprite sprite)
		{
			Sprite = sprite;
		}

		public ImageData(Texture2D texture)
		{
			Texture = texture;
		}
	}
}
