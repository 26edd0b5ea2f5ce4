/*
 * Opens a shop window popup from the stone purchase button. The window is instantiated on the
 * first click, reused afterwards, and destroyed along with this component.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ShopWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject shopWindowPrefab;
    [SerializeField]
    private Button stonePurchase;

    private GameObject shopWindow;

    private void OnEnable()
    {
        // TakeUntilDisable ends the subscription on disable, so each OnEnable subscribes once
        // without stacking handlers.
        stonePurchase.OnClickAsObservable().TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            shopWindow = shopWindow ?? Instantiate(shopWindowPrefab);
            PopupWindowManager.OpenCustom(shopWindow, buttonSpriteType: PopupWindow.ButtonSpriteType.Close);
        }).AddTo(this);
    }

    private void OnDestroy()
    {
        Destroy(shopWindow);
    }
}
