/*
 * Holds the editable data for the effect viewer: the starting character, the IDs listed in the two
 * video dropdowns, and the name lists for costumes and accessories.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The viewer reads costumeNames with costumeMeshNames, and acceNames with acceMeshNames, as
/// index-paired lists, so each pair must keep matching order and length.
/// </summary>
public class SpecialEffectViewerSettings : ScriptableObject
{
    ///<summary>初期キャラ名</summary>
    public GameUnit.Name defaultCharaName = GameUnit.Name.Kanade;

    ///<summary>デフォルト衣装（トップス）</summary>
    public string defaultTopsName  = string.Empty;
    
    ///<summary>デフォルト衣装（ボトムス）</summary>
    public string defaultBottomsName = string.Empty;
    
    ///<summary>デフォルト衣装（シューズ）</summary>
    public string defaultShoesName = string.Empty;

    ///<summary>Live映像ファンサIDリスト</summary>
    public List<int> fanserIds = new List<int>();

    ///<summary>SeriesComp映像IDリスト</summary>
    public List<int> seriesCompIds = new List<int>();

    ///<summary>ステージ名リスト</summary>
    public List<string> stageNames = new List<string>();

    ///<summary>コスチューム名リスト</summary>
    public List<string> costumeNames = new List<string>();

    ///<summary>コスチュームメッシュ名リスト</summary>
    public List<string> costumeMeshNames = new List<string>();

    ///<summary>アクセサリ名リスト</summary>
    public List<string> acceNames = new List<string>();

    ///<summary>アクセサリメッシュ名リスト</summary>
    public List<string> acceMeshNames = new List<string>();
}
