/*
 * Gives static access to master data. Config loads MasterConfig from Resources on first use, and
 * GetData<T> builds, on its first call, a lookup from each asset's runtime type to the asset in
 * the config's masterDatas array.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// ゲームで用いるマスタデータを管理するクラス
/// </summary>
public class GameMaster
{
    /// <summary>
    /// マスタデータリスト
    /// </summary>
    private static Dictionary<System.Type, ScriptableObject> masterDatas;

    /// <summary>
    /// マスタ設定コンフィグ参照
    /// </summary>
    private static MasterConfig localConfig;

    /// <summary>
    /// マスタ設定コンフィグ格納パス
    /// </summary>
    private static readonly string masterConfigPath = "MasterConfig";

    /// <summary>
    /// マスタ設定コンフィグプロパティ
    /// </summary>
    public static MasterConfig Config
    {
        get
        {
            // A null result is not kept, so a missing asset is looked up again on each access.
            if (localConfig == null)
            {
                localConfig = Resources.Load<MasterConfig>(masterConfigPath);
            }
            return localConfig;
        }
    }

    /// <summary>
    /// 指定したマスタデータを返す
    /// </summary>
    /// <typeparam name="T">指定したマスタデータ</typeparam>
    /// <returns>マスタデータ</returns>
    public static T GetData<T>() where T : ScriptableObject
    {

        if (masterDatas == null)
        {
            masterDatas = new Dictionary<System.Type, ScriptableObject>();
            foreach (var data in Config.masterDatas)
            {
                // Two entries of the same runtime type make Add throw.
                masterDatas.Add(data.GetType(), data);
            }
        }

        // Lookup is by exact type, so a base-class T finds no derived asset and returns null.
        if (!masterDatas.ContainsKey(typeof(T)))
        {
            return null;
        }

        return masterDatas[typeof(T)] as T;
    }
}
