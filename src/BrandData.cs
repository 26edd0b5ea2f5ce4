using UnityEngine;

/// <summary>
/// Single brand entry edited as an asset; Set overwrites every field except monitorLogo.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/BrandData", fileName = "BrandData", order = 202)]
/// <summary>各ブランド情報を管理するクラス</summary>
public class BrandData : ScriptableObject
{
	/// <summary> ブランド名 </summary>
	[SerializeField]
	private string brandName;
	/// <summary> ブランドロゴ画像 </summary>
	[SerializeField]
	private Sprite logoSprite;
	/// <summary> 推薦ブランドロゴ大画像 </summary>
	[SerializeField]
	private Sprite bigLogoSprite;
	/// <summary> セレクトオン時ジャンル画像 </summary>
	[SerializeField]
	private Sprite selectOnSprite;
	/// <summary> セレクト非選択時ジャンル画像 </summary>
	[SerializeField]
	private Sprite selectOffSprite;
	/// <summary> 音楽画像 </summary>
	[SerializeField]
	private Sprite musicBrandSprite;
	/// <summary> モニターロゴ </summary>
	[SerializeField]
	private Sprite monitorLogo;
	/// <summary> 進化スタンプ </summary>
	[SerializeField]
	private Sprite evolutionStampSprite;
	/// <summary> ジャンル </summary>
	[SerializeField]
	private Card.Genre genreType;
	/// <summary> ブランド存在フラグ </summary>
	[SerializeField]
	private bool isExist;

	/// <summary> ブランドNAME </summary>
	public string BrandName { get { return brandName; } }
	/// <summary> ブランドロゴ画像 </summary>
	public Sprite LogoSprite { get { return logoSprite; } }
	/// <summary> 推薦ブランドロゴ大画像 </summary>
	public Sprite BigLogoSprite { get { return bigLogoSprite; } }
	/// <summary> セレクトオン時ジャンル画像 </summary>
	public Sprite SelectOnSprite { get { return selectOnSprite; } }
	/// <summary> セレクト非選択時ジャンル画像 </summary>
	public Sprite SelectOffSprite { get { return selectOffSprite; } }
	/// <summary> 音楽画像 </summary>
	public Sprite MusicBrandSprite { get { return musicBrandSprite; } }
	/// <summary> モニターロゴ </summary>
	public Sprite MonitorLogo { get { return monitorLogo; } }
	/// <summary> 進化スタンプ </summary>
	public Sprite EvolutionStampSprite { get { return evolutionStampSprite; } }
	/// <summary> ジャンル </summary>
	public Card.Genre GenreType { get { return genreType; } }
	/// <summary> ブランド存在フラグ </summary>
	public bool IsExist { get { return isExist; } }

	/// <summary>値設定</summary>
	public void Set(string name, Sprite logo, Sprite recommend, Sprite selectOn, Sprite selectOff, Sprite musicSprite, Sprite evolutionSprite, Card.Genre genre, bool isExist)
	{
		// Runtime writes change only this instance, not a saved asset, unless the editor saves it.
		brandName = name;
		logoSprite = logo;
		bigLogoSprite = recommend;
		selectOnSprite = selectOn;
		selectOffSprite = selectOff;
		musicBrandSprite = musicSprite;
		evolutionStampSprite = evolutionSprite;
		genreType = genre;
		this.isExist = isExist;
	}
}
