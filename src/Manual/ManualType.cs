using UnityEngine;

namespace Manual
{
    /// <summary>
    /// マニュアルタイプ
    /// </summary>
    public enum ManualType
    {
        /// <summary>
        /// 推しメン選択
        /// </summary>
        OshimenSelect = 0,
        /// <summary>
        /// カード登録
        /// </summary>
        CardRegist,
        /// <summary>
        /// カード解放
        /// </summary>
        CardRelease,
        /// <summary>
        /// コーディネート
        /// </summary>
        Coordinate,
        /// <summary>
        /// ショップ
        /// </summary>
        Shop,
        /// <summary>
        /// お知らせ
        /// </summary>
        Notification,
        /// <summary>
        /// カード売却
        /// </summary>
        CardSell,
        /// <summary>
        /// グッズショップ
        /// </summary>
        GoodsShop,
        /// <summary>
        /// ルーム
        /// </summary>
        MyRoom,
        /// <summary>
        /// ドリカショップ
        /// </summary>
        DricaShop,
        /// <summary>
        /// Myルーム
        /// </summary>
        MyRoom2
    }
}
