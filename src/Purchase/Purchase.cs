using MsgPack;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Purchase
{
    public enum ErrorType
    {
        /// <summary>
        /// ERROR無し
        /// </summary>
        None,

        /// <summary>
        /// アプリが正しく登録されていない
        /// </summary>
        AppNotKnown,

        /// <summary>
        /// 購入が利用できない
        /// </summary>
        PurchasingUnavailable,

        /// <summary>
        /// NoProductsAvailable is the only member without a doc comment.
        /// </summary>
        NoProductsAvailable,

        /// <summary>
        /// 購入失敗
        /// </summary>
        PurchaseFailed,

        /// <summary>
        /// 検証失敗
        /// </summary>
        ValidationFailed,

        /// <summary>
        /// ネットワークが繋がらない
        /// </summary>
        NotNetworkReachable,

        /// <summary>
        /// ユーザーによるキャンセル
        /// </summary>
        UserCancelled,

        /// <summary>
        /// サスペンド
        /// </summary>
        SuspendResume,

        /// <summary>
        /// その他未知のエラーコード
        /// </summary>
        Unknown,
    }

    public enum ProductRank
    {
        /// <summary>
        /// Unconfirmed is 0, the default value of a field.
        /// </summary>
        Unconfirmed,
        Older20,
        Under20,
        Under16,
    }
}
