/*
 * Runs the item purchase flow. It fetches the purchase list from the server and shows it in a
 * popup, then opens a confirm popup for the chosen item, buys the item and closes everything.
 * Confirming checks the user's product rank; for an unconfirmed rank it registers a birthday and
 * fetches the list again before buying. The three window fields are shared between these steps and
 * are overwritten each time a window opens. The finished callback stored by SetPurchaseItemList
 * runs only after a successful purchase has closed the list window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
using VELBEVEX.Network;
using Purchase;

/// <summary>
/// アイテム購入処理
/// </summary>
public class ItemPurchase : MonoBehaviour
{
    [SerializeField]
    private LiveItemPurchase purchaseItemObj;

    [SerializeField]
    private LiveItemPurchaseConfirm purchaseItemCompleteObj;

    [SerializeField]
    private Sprite buySprite;

    [SerializeField]
    private Sprite cancelSprite;

    [SerializeField]
    private Sprite itemPurchaseTitleSprite;

    private PopupWindow purchaseItemWindow;
    private GameObject purchaseListWindowObj;
    private GameObject purchaseConfirmWindowObj;
    private Action finished;

    private static Action brn;

    /// <summary>
    /// アイテム購入リストをセットして表示
    /// </summary>
    public void SetPurchaseItemList(Action finishedEvent)
    {
        // Kept in a field because it is invoked only at the end of PurchaseItem, several callbacks
        // later.
        finished = finishedEvent;

        ExecPurchaseItemListApi(data =>
        {
            // 表示用オブジェクト生成
            var discountItemObj = Instantiate(purchaseItemObj);
            purchaseListWindowObj = discountItemObj.gameObject;

            // 初期化
            discountItemObj.InitData(data,
            listIndex =>
            {
                // listIndex indexes the same item_list that was passed to InitData, so the row and
                // the item data stay matched.
                NwDataPurchaseItemList.OutParameter.Item itemData = data.item_list[listIndex];
                // The purchase limit comes from the same response as the item list.
                OpenPurchaseConfirmWindow(itemData, data.limit_product_count);
            });

            // ウィンドウ表示
            purchaseItemWindow = PopupWindowManager.OpenCustom(purchaseListWindowObj,
                                            () =>
                                            {
                                                Destroy(purchaseListWindowObj);
                                            },
                                            null,
                                            itemPurchaseTitleSprite, 
                                            PopupWindow.ButtonSpriteType.Close);
        });
    }

    /// <summary>
    /// 購入確認ダイアログ表示
    /// </summary>
    private void OpenPurchaseConfirmWindow(NwDataPurchaseItemList.OutParameter.Item itemData, int limitCount)
    {
        var productPrice = PurchaseManager.Instance.GetPriceString(itemData.product_id);

        var purchaseItemCompObj = Instantiate(purchaseItemCompleteObj);
        purchaseConfirmWindowObj = purchaseItemCompObj.gameObject;

        // 初期化
        purchaseItemCompObj.Init(itemData.item_id, itemData.item_count, productPrice);

        // ウィンドウ表示
        var window = PopupWindowManager.OpenCustom(
            purchaseConfirmWindowObj,
            () =>
            {
                // 購入を確定
                ConfirmedPurchase(itemData, limitCount);
            },
            () =>
            {
            },
            null,
            PopupWindow.ButtonSpriteType.Close
            );

        // Button 0 becomes the buy (decision) button and button 1 the cancel button.
        window.SetButtonSprite(0, this.buySprite, PopupWindow.ButtonType.Decision);
        window.SetButtonSprite(1, this.cancelSprite, PopupWindow.ButtonType.Cancel);
    }

    /// <summary>
    /// アイテムを購入の確定
    /// </summary>
    private void ConfirmedPurchase(NwDataPurchaseItemList.OutParameter.Item itemData, int limitCount)
    {
        // 無料ユーザーには購入前に誕生日を登録させる
        if (SingletonClass<GameData>.Instance.UserData.ProductRank == Purchase.ProductRank.Unconfirmed)
        {
            // After birthday registration the list is fetched again, so the purchase uses the
            // limit count from the fresh response instead of the one captured when the confirm
            // window opened.
            PurchaseManager.Instance.RegistBirthday(() =>
            {
                // 購入情報を取得
                ExecPurchaseItemListApi(refreshData =>
                {
                    PurchaseItem(itemData.product_id, refreshData.limit_product_count);
                });
            });
        }
        else
        {
            // Ranks other than Unconfirmed buy straight away with the limit from the original
            // list.
            PurchaseItem(itemData.product_id, limitCount);
        }
    }

    /// <summary>
    /// 購入開始
    /// </summary>
    private void PurchaseItem(string productId, int limitCount)
    {
        PurchaseManager.Instance.ItemPurchase(productId, limitCount,
            () =>
            {
                // 確認ウィンドウを消す
                Destroy(purchaseConfirmWindowObj);

                // ウィンドウを閉じて終了
                purchaseItemWindow.Close(() =>
                {
                    // The list object is destroyed only once Close reports completion, and the
                    // caller is notified after that.
                    Destroy(purchaseListWindowObj);

                    finished();
                });
            });
    }

    /// <summary>
    /// アイテム購入リストを取得して処理実行
    /// </summary>
    private void ExecPurchaseItemListApi(Action<NwDataPurchaseItemList.OutParameter> completedEvent)
    {
        var cmd = new NwCmdPurchaseItemList();
        NetworkManager.ExecCmd(cmd, error =>
        {
            if (error == null)
            {
                // User data is stored before the callback runs, so ConfirmedPurchase later reads
                // the product rank from the latest response.
                SingletonClass<GameData>.Instance.UserData.Set(cmd.Data.OutParam.user_data);
                completedEvent(cmd.Data.OutParam);
            }
            else
            {
                // On error the completion callback is not called, so the flow stops at this step
                // and finished is never reached.
                NwErrorProcess.Analyze(error, null);
            }
        });
    }
}
