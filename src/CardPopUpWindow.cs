/*
 * Singleton that creates, reuses and destroys card menu pop-ups and shows them in one shared
 * PopupWindow. PopUp keeps a primary pop-up, while PopUpAdd hides it and shows a second one in the
 * same window; both pick the prefab from popUpList by name. Each opening runs the pop-up's Init
 * and opens the window only from its completion callback.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CardPopUpWindow : SingletonMonoBehaviour<CardPopUpWindow>
{
    private const String format = "CardMenuPopUp{0}";

    private Card.MenuPopUp currentPopUpType = Card.MenuPopUp.None;
    private Card.MenuPopUp addPopUpType = Card.MenuPopUp.None;
    public Card.MenuPopUp CurrentPopUpType { get { return currentPopUpType; } }
    public Card.MenuPopUp AddPopUpType { get { return addPopUpType; } }
    public BasePopUpController PopUpObject { get; set; }
    public BasePopUpController AddPopUpObject { get; set; }

    private static PopupWindow window;
    public static PopupWindow Window
    {
        get
        {
            // Fetched once from PopupWindowManager and cached in a static field until
            // ResetAllPopUp clears it.
            var originalWindow = window ?? PopupWindowManager.GetOriginalWindow();
            window = originalWindow;
            return originalWindow;
        }
    }
    [SerializeField]
    private BasePopUpController[] popUpList;

    protected override void Awake()
    {
        base.Awake();
    }

    public void PopUp(Card.MenuPopUp selectMenu, Action onClose = null)
    {
        //ローティング中は実行しない
        if (Menu.IsBusy)
        {
            return;
        }

        //違う種類の場合は削除して作り直し
        if (currentPopUpType != selectMenu || currentPopUpType == Card.MenuPopUp.None || PopUpObject == null)
        {
            DestroyPopUp();

            //インスタンス化しセット
            currentPopUpType = selectMenu;
            // For example, type X looks for a prefab named CardMenuPopUpX; First throws if none
            // matches.
            var popUp = popUpList.First(x => x.name == String.Format(format, currentPopUpType));
            PopUpObject = Instantiate(popUp) as BasePopUpController;

            PopUpObject.OnClosed = onClose;
        }

        PopUpObject.Init(() =>
        {
            Window.OpenCustom(PopUpObject.gameObject);
            return;
        });
    }


    public void PopUpAdd(Card.MenuPopUp selectMenu, Action onClose = null)
    {
        // The window closes first; the primary pop-up is hidden only after that finishes, and the
        // second one then opens in its place.
        Window.Close(() =>
        {
            PopUpObject.gameObject.SetActive(false);

            //違う種類の場合は作り直し
            if (addPopUpType != selectMenu || addPopUpType == Card.MenuPopUp.None || AddPopUpObject == null)
            {
                //インスタンス化しセット
                addPopUpType = selectMenu;
                var popUp = popUpList.First(x => x.name == String.Format(format, addPopUpType));
                AddPopUpObject = Instantiate(popUp) as BasePopUpController;

                AddPopUpObject.OnClosed = onClose;
            }

            AddPopUpObject.Init(() =>
            {
                Window.OpenCustom(AddPopUpObject.gameObject);
                return;
            });
            return;
        });
    }


    public void ReOpenPopUp()
    {
        // Requires an existing primary pop-up, so call it only after PopUp has created one.
        PopUpObject.Init(() =>
        {
            Window.OpenCustom(PopUpObject.gameObject);
            return;
        });
    }

    public void ResetAllPopUp()
    {
        DestroyPopUp();
        DestroyAddPopUp();
        if (window != null)
        {
            // Clearing the static field makes the next Window access fetch a fresh window.
            Destroy(window.gameObject);
            window = null;
        }
    }

    public void DestroyPopUp()
    {
        // The type resets to None even when no object exists, which forces the next PopUp to
        // rebuild.
        currentPopUpType = Card.MenuPopUp.None;
        if (PopUpObject != null)
        {
            Destroy(PopUpObject.gameObject);
            PopUpObject = null;
        }
    }

    public void DestroyAddPopUp()
    {
        addPopUpType = Card.MenuPopUp.None;
        if (AddPopUpObject != null)
        {
            Destroy(AddPopUpObject.gameObject);
            AddPopUpObject = null;
        }
    }

    public void SetTitleSprite(Sprite sprite)
    {
        Window.SetTitleSprite(sprite);
    }
}
