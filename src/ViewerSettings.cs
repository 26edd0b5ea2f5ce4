using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Viewer settings asset. Lists with matching names are paired by index: costumeNames with
/// costumeMeshNames, acceNames with acceMeshNames, unitAnimeNames with setCameraSettings.
/// </summary>
public class ViewerSettings : ScriptableObject
{
	///<summary>初期キャラ名</summary>
	public GameUnit.Name defaultCharaName;

	///<summary>デフォルト衣装（トップス）</summary>
	public string defaultTopsName = string.Empty;

	///<summary>デフォルト衣装（ボトムス）</summary>
	public string defaultBottomsName = string.Empty;

	///<summary>デフォルト衣装（シューズ）</summary>
	public string defaultShoesName = string.Empty;

	///<summary>Accessories worn at start.</summary>
	public List<string> defaultAcceNames = new List<string>();

	///<summary>ステージ名リスト</summary>
	public List<string> stageNames = new List<string>();

	///<summary>Unit animation names offered in the viewer.</summary>
	public List<string> unitAnimeNames = new List<string>();

	///<summary>Camera animation played with the unit animation of the same index.</summary>
	public List<string> setCameraSettings = new List<string>();

	///<summary>コスチューム名リスト</summary>
	public List<string> costumeNames = new List<string>();

	///<summary>コスチュームメッシュ名リスト</summary>
	public List<string> costumeMeshNames = new List<string>();

	///<summary>アクセサリ名リスト</summary>
	public List<string> acceNames = new List<string>();

	///<summary>アクセサリメッシュ名リスト</summary>
	public List<string> acceMeshNames = new List<string>();

	///<summary>Initial values of the light and camera sliders.</summary>
	public float defaultLightRotate;
	public float defaultCameraRotate;
	public float defaultCameraDistance;
	public float defaultCameraHeight;
	public float defaultCameraAimHeight;
}
