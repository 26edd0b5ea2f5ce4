using UnityEngine;

/// <summary>
/// Inspector-edited game limits; every value is zero or null until set in the asset.
/// </summary>
public class BasicData : ScriptableObject
{
	/// <summary> カード強化上限値 </summary>
	[SerializeField]
	private int charaMaxLevel = 0;
	/// <summary> ミニゲームカウント数 </summary>
	[SerializeField]
	private int miniGameCount = 0;
	/// <summary> 着用上限数 </summary>
	[SerializeField]
	private int maxRide = 0;
	/// <summary> 1部屋に存在できるのキャラ数を格納 配列要素数=部屋数（0:フィオナの部屋、1:リリネルの部屋、2:リエルの部屋、3:ニコラの部屋） </summary>
	[SerializeField]
	private int[] homeCharaCounts = default;
	/// <summary> 合成上限数 </summary>
	[SerializeField]
	private int maxCombineCount;
	/// <summary> 同時開放上限数 </summary>
	[SerializeField]
	private int maxReleaseCount;
	/// <summary> カードを売る時のフォチフェリカポイント値（配列数=レアリティ(ex.Element0 => Normal)） </summary>
	[Header("[配列数=レアリティ(ex.Element0 => Normal)]")]
	[SerializeField]
	private int[] saleFPPrices;
	/// <summary> カードを売る時のデイジーポイント値（配列数=レアリティ(ex.Element0 => Normal)） </summary>
	[Header("[配列数=レアリティ(ex.Element0 => Normal)]")]
	[SerializeField]
	private int[] saleDPPrices;
	/// <summary> マイルームニックネーム登録可能文字数 </summary>
	[SerializeField]
	private int maxNicknameCount;
	/// <summary> プレゼント所持上限 </summary>
	[SerializeField]
	private int presentMaxCount;
	/// <summary> デフォルトゴーグル組み込みアイテムID </summary>
	[SerializeField]
	private int defaultGoodsId;
	/// <summary> ポスターを置ける枚数 </summary>
	[SerializeField]
	private int maxPosterRide;
	/// <summary> バッジを置ける数 </summary>
	[SerializeField]
	private int maxBadgeRide;
	/// <summary> 人形を置ける数 </summary>
	[SerializeField]
	private int maxDollRide;
	/// <summary> メッセージ送信可能数 </summary>
	[SerializeField]
	private int maxMessageCount;
	/// <summary> フレンド申請可能数 </summary>
	[SerializeField]
	private int maxFriendCount;

	/// <summary> フレンド申請可能数 </summary>
	public int MaxFriendCount { get { return maxFriendCount; } }
	/// <summary> カード強化上限値 </summary>
	public int CharaMaxLevel { get { return charaMaxLevel; } }
	/// <summary> ミニゲームカウント数 </summary>
	public int MiniGameCount { get { return miniGameCount; } }
	/// <summary> 着用上限数 </summary>
	public int MaxRide { get { return maxRide; } }
	/// <summary> 部屋のキャラ上限数 </summary>
	public int[] HomeCharaCounts { get { return homeCharaCounts; } }
	/// <summary> 合成上限数 </summary>
	public int MaxCombineCount { get { return maxCombineCount; } }
	/// <summary> 同時開放上限数 </summary>
	public int MaxReleaseCount { get { return maxReleaseCount; } }
	/// <summary> フチフェリカ販売価格 </summary>
	public int[] SaleFPPrices { get { return saleFPPrices; } }
	/// <summary> デイジーポイント販売価格 </summary>
	public int[] SaleDPPrices { get { return saleDPPrices; } }
	/// <summary> マイルームニックネーム登録可能文字数 </summary>
	public int MaxNicknameCount { get { return maxNicknameCount; } }
	/// <summary> プレゼント所持上限 </summary>
	public int PresentMaxCount { get { return presentMaxCount; } }
	/// <summary> デフォルトゴーグル組み込みアイテムID </summary>
	public int DefaultGoodsId { get { return defaultGoodsId; } }
	/// <summary> ポスターを置ける枚数 </summary>
	public int MaxPosterRide { get { return maxPosterRide; } }
	/// <summary> バッジを置ける数 </summary>
	public int MaxBadgeRide { get { return maxBadgeRide; } }
	/// <summary> 人形を置ける数 </summary>
	public int MaxDollRide { get { return maxDollRide; } }
	/// <summary> メッセージ送信可能数 </summary>
	public int MaxMessageCount { get { return maxMessageCount; } }
}
