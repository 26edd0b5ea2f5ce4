/*
 * Serializable settings for placing card images, each pairing an image type with a position given
 * as fractions of the image size and turning that position into coordinates centred on the image.
 * CardPlace carries a Sprite and CardDetailPlace a Texture, and both compute positions the same
 * way.
 */
using System;
using UnityEngine;

[Serializable]
public class CardPlaceSetting
{
	/// <summary>スプライトの位置.</summary>
	[Serializable]
	public class CardPlace
	{
		/// <summary>画像のタイプ.</summary>
		[SerializeField]
		private CardSpriteType spriteType;
		/// <summary>位置.</summary>
		[SerializeField]
		private Vector2 place;
		/// <summary>スプライト.</summary>
		[SerializeField]
		private Sprite sprite;

		/// <summary>画像のタイプ.</summary>
		public CardSpriteType SpriteType{ get { return this.spriteType; } set{ this.spriteType = value;} }
		/// <summary>位置.</summary>
		public Vector2 Place{ get { return this.place; } set { this.place = value; } }
		/// <summary>スプライト.</summary>
		public Sprite Sprite{ get { return this.sprite; } set { this.sprite = value; } }

		/// <summary>画像サイズから位置を割り出す.</summary>
		/// <param name="imageSize">画像のサイズ.</param>
		/// <returns>ローカル座標.</returns>
		public Vector2 GetLocalPos(Vector2 imageSize)
		{
			// Maps a fraction of the size to an offset from the centre: size (200, 100) with place
			// (0.25, 1) gives (50 - 100, 100 - 50) = (-50, 50), and place (0.5, 0.5) gives the
			// centre, (0, 0).
			return new Vector2(imageSize.x * this.place.x - imageSize.x * 0.5f
							   , imageSize.y * this.place.y - imageSize.y * 0.5f);
		}
	}

	/// <summary>テクスチャの位置.</summary>
	[Serializable]
	public class CardDetailPlace
	{
		/// <summary>画像のタイプ.</summary>
		[SerializeField]
		private CardSpriteType spriteType;
		/// <summary>位置.</summary>
		[SerializeField]
		private Vector2 place;
		/// <summary>テクスチャ.</summary>
		[SerializeField]
		private Texture texture;

		/// <summary>画像のタイプ.</summary>
		public CardSpriteType SpriteType{ get { return this.spriteType; } set{ this.spriteType = value;} }
		/// <summary>位置.</summary>
		public Vector2 Place{ get { return this.place; } set { this.place = value; } }
		/// <summary>テクスチャ.</summary>
		public Texture Texture{ get { return this.texture; } set { this.texture = value; } }

		/// <summary>画像サイズから位置を割り出す.</summary>
		/// <param name="imageSize">画像のサイズ.</param>
		/// <returns>ローカル座標.</returns>
		public Vector2 GetLocalPos(Vector2 imageSize)
		{
			// Same centring formula as CardPlace.GetLocalPos, so a place of (0, 0) lands at minus
			// half the image size.
			return new Vector2(imageSize.x * this.place.x - imageSize.x * 0.5f, imageSize.y * this.place.y - imageSize.y * 0.5f);
		}
	}

	/// <summary>カード画像のタイプ.</summary>
	public enum CardSpriteType
	{
		/// <summary>背景A.</summary>
		BackTexA,
		/// <summary>サムネイル.</summary>
		ThumnailA,
		/// <summary>進化B.</summary>
		EvolutionB,
		/// <summary>パーソナルB.</summary>
		PersonalB,
		/// <summary>進化C.</summary>
		EvoulutionC,
		/// <summary>パーソナルC.</summary>
		PersonalC,
		/// <summary>詳細.</summary>
		Detail,
	}
}
