using UnityEngine;
/// <summary>
/// ゲームで用いるマスタデータを管理するコンフィグ
/// </summary>
public class MasterConfig : ScriptableObject
{
    /// <summary>
    /// 画面サイズ
    /// </summary>
    public Vector2 windowSize;

    /// <summary>
    /// ハイスペック端末のFPS
    /// </summary>
    public int frameRateForHighSpec;

    /// <summary>
    /// ローエンド端末のFPS
    /// </summary>
    public int frameRateForLowSpec;

    /// <summary>
    /// こっち側で管理するパスのsalt
    /// </summary>
    public string hashSalt;

    /// <summary>
    /// ユーザデータを保存するキー
    /// </summary>
    public string userDataKey;

    /// <summary>
    /// マスタデータリスト
    /// </summary>
    public ScriptableObject[] masterDatas;
}
