using UnityEngine;

/// <summary>
/// Holds brand assets in inspector order; the setter replaces the whole array.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/BrandDataList", fileName = "BrandDatas", order = 203)]
/// <summary> ブランドデータのリスト </summary>
public class BrandDataList : ScriptableObject
{
	/// <summary> ブランドデータ </summary>
	[SerializeField]
	private BrandData[] brandDatas;

	/// <summary> ブランドデータ </summary>
	public BrandData[] BrandDatas { get { return brandDatas; } set { brandDatas = value; } }
}
