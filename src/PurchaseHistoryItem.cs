using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 購入履歴アイテム.
/// </summary>
public class PurchaseHistoryItem : MonoBehaviour
{
    /// <summary>
    /// アイテム名
    /// </summary>
    [SerializeField]
    private Text itemNameText;

    /// <summary>
    /// 個数
    /// </summary>
    [SerializeField]
    private Text numText;

    /// <summary>
    /// タイムスタンプ
    /// </summary>
    [SerializeField]
    private Text timeStampText;
}
