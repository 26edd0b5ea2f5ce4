using VELBEVEX.Network;
using UnityEngine;

namespace Card
{
	/// <summary>
	/// Game-screen card images; isResourceEmpty is not serialized, so every loaded instance starts
	/// as empty until Set runs.
	/// </summary>
	[CreateAssetMenu(menuName = "ScriptableObject/CardA", fileName = "DF01_000", order = 220)]
	/// <summary> カード表示に必要なデータを管理するクラス </summary>
	public class CardData : ScriptableObject
	{
		//Game内で表示使用 - カード細分類[ノーマルorスペシャルorイベント]
		/// <summary> カードサムネイル表面 </summary>
		[SerializeField]
		private Texture2D thumbnailFront;
		/// <summary> カードカテゴリー用サムネイル画像 </summary>
		[SerializeField]
		private Texture2D thumbnail;
		/// <summary> カード裏テクスチャ </summary>
		[SerializeField]
		private Texture2D backTex;
		/// <summary> 取得まで未ロード情報 </summary>
		private bool isResourceEmpty = true;

		/// <summary> カードサムネイル表面 </summary>
		public Texture2D ThumbnailFront
		{
			get { return thumbnailFront; }
			private set { thumbnailFront = value; }
		}
		/// <summary> カードカテゴリー用サムネイル画像 </summary>
		public Texture2D Thumbnail
		{
			get { return thumbnail; }
			private set { thumbnail = value; }
		}
		/// <summary> カードサムネイル裏 </summary>
		public Texture2D BackTex
		{
			get { return backTex; }
			private set { backTex = value; }
		}

		/// <summary> データセット </summary>
		public void Set(CardData data)
		{
			Set(data.ThumbnailFront, data.Thumbnail, data.BackTex);
		}
		/// <summary> データセット </summary>
		public void Set(Texture2D thumbnailFront, Texture2D thumbnail, Texture2D backTex)
		{
			this.thumbnailFront = thumbnailFront;
			this.thumbnail = thumbnail;
			this.backTex = backTex;
			// Marked loaded even if the passed textures are null, so IsEmpty only reflects whether
			// Set or Release ran last.
			isResourceEmpty = false;
		}

		/// <summary> ロードされているデータを開放 </summary>
		public void Release()
		{
			// Dropping references lets the textures be unloaded but does not destroy them.
			thumbnailFront = null;
			thumbnail = null;
			backTex = null;
			isResourceEmpty = true;
		}

		/// <summary> 開放確認用 </summary>
		public bool IsEmpty()
		{
			return isResourceEmpty;
		}
	}

	/// <summary>
	/// Home-screen images; unlike the other card assets, there is no empty flag to check.
	/// </summary>
	[CreateAssetMenu(menuName = "ScriptableObject/CardHome", fileName = "DF01_000", order = 223)]
	/// <summary> カード表示に必要なデータを管理するクラス </summary>
	public class CardDataHome : ScriptableObject
	{
		//Home内で表示使用 - カード細分類[ノーマルorスペシャルorイベント]
		/// <summary> カードホーム表面 </summary>
		[SerializeField]
		private Texture2D homeTexture;
		/// <summary> カードアイコンホーム表面 </summary>
		[SerializeField]
		private Texture2D homeIconTexture;

		/// <summary> カードホーム表面 </summary>
		public Texture2D HomeTexture { get { return homeTexture; } private set { homeTexture = value; } }
		/// <summary> カードアイコンホーム表面 </summary>
		public Texture2D HomeIconTexture { get { return homeIconTexture; } private set { homeIconTexture = value; } }

		/// <summary> 画像設定 </summary>
		public void Set(CardDataHome data)
		{
			Set(data.HomeTexture, data.HomeIconTexture);
		}
		/// <summary> 画像設定 </summary>
		public void Set(Texture2D frontTexture, Texture2D iconTexture)
		{
			homeTexture = frontTexture;
			homeIconTexture = iconTexture;
		}

		/// <summary> ロードされているデータを開放 </summary>
		public void Release()
		{
			homeTexture = null;
			homeIconTexture = null;
		}
	}

	/// <summary>
	/// Inherits all fields; this overload only accepts the same subtype and copies the same three
	/// values.
	/// </summary>
	[CreateAssetMenu(menuName = "ScriptableObject/CardC", fileName = "DF01_000", order = 222)]
	/// <summary> カード表示に必要なデータを管理するクラス </summary>
	public class CardExpandTexturesData : CardNormalTexturesData
	{
		/// <summary> データセット </summary>
		public void Set(CardExpandTexturesData data)
		{
			Set(data.FrontTex, data.BackTex, data.FrontPoemSprite);
		}
	}

	/// <summary>
	/// Front, back and poem images; the empty flag starts true on every load as it is not
	/// serialized.
	/// </summary>
	[CreateAssetMenu(menuName = "ScriptableObject/CardB", fileName = "DF01_000", order = 221)]
	/// <summary> カード表示に必要なデータを管理するクラス </summary>
	public class CardNormalTexturesData : ScriptableObject
	{
		//フォチフェリカ[ノーマルorスペシャルorイベント][レアリティ・バリエーション別]
		/// <summary> カード表 </summary>
		[SerializeField]
		private Texture2D frontTex;
		/// <summary> カード裏 </summary>
		[SerializeField]
		private Texture2D backTex;
		/// <summary> カード表詩 </summary>
		[SerializeField]
		private Sprite frontPoemSprite;
		/// <summary> 取得まで未ロード情報 </summary>
		private bool isResourceEmpty = true;

		/// <summary> カード表 </summary>
		public Texture2D FrontTex { get { return frontTex; } }
		/// <summary> カード裏 </summary>
		public Texture2D BackTex { get { return backTex; } }
		/// <summary> 表詩 </summary>
		public Sprite FrontPoemSprite { get { return frontPoemSprite; } }

		/// <summary> データセット </summary>
		public void Set(CardNormalTexturesData data)
		{
			Set(data.FrontTex, data.BackTex, data.FrontPoemSprite);
		}
		/// <summary> データセット </summary>
		public void Set(Texture2D front, Texture2D back, Sprite poem)
		{
			frontTex = front;
			backTex = back;
			frontPoemSprite = poem;
			// Set marks the data loaded regardless of null arguments.
			isResourceEmpty = false;
		}

		/// <summary> ロードされているデータを開放 </summary>
		public void Release()
		{
			frontTex = null;
			backTex = null;
			frontPoemSprite = null;
			isResourceEmpty = true;
		}

		/// <summary> 開放確認用 </summary>
		public bool IsEmpty()
		{
			return isResourceEmpty;
		}
	}
}
