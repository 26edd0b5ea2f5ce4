/*
 * Shows the cards gained from a draw. SetMultiple clones one icon per card from CardDataManager's
 * base icon under res; SetSingle opens a popup for one card instead. Spawned icons are kept in
 * cardList and destroyed in OnDestroy. For presents, a notice popup opens first and close clicks
 * are ignored until its callback sets isCheck. Closing either view runs finished and destroys this
 * object.
 */
using System.Collections.Generic;
using RichTextUtility;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class CardGetListController : MonoBehaviour
{
    [SerializeField] GameObject res;
    [SerializeField] Image boardImage;
    [SerializeField] Sprite closeSprite;
    [SerializeField] Sprite detailSprite;
    [SerializeField] int getInfoFontSize = 40;
    [SerializeField] Button closeButton;
    /// <summary>
    /// 
    /// 新規カード獲得時に出るやつのプレハブ
    /// 
    /// </summary>
    [SerializeField] GameObject newIconPref;
    /// <summary>
    /// Y position of the new-card badge inside a list icon once the badge is scaled to half size.
    /// </summary>
    const float offsetY = -240f;
    List<CardIconController> cardList = new List<CardIconController>();

    void OnDestroy()
    {
        // Destroys each spawned icon object before the list is cleared.
        for (int i = 0; i < cardList.Count; i++)
        {
            Destroy(cardList[i].gameObject);
            cardList[i] = null;
        }
        cardList.Clear();
    }

    /// <summary>
    /// 
    /// カードガチャの演出が終了したときに表示する
    /// 獲得カード一覧について制御するコンポーネント
    /// 複数枚獲得したカードを一覧表示する
    /// 
    /// 詳細：
    ///  cardDatas の配列の長さによって表示されるカードの枚数が決まる
    /// 
    /// </summary>
    /// <param name="cardDatas"></param>
    /// <param name="isPresent"></param>
    /// <param name="finished"></param>
    public void SetMultiple(GetCardData[] cardDatas, bool isPresent, System.Action finished = null)
    {
        // The present notice must be dismissed before the list can close; other lists can close at
        // once.
        bool isCheck = false;

        if (isPresent)
        {
            var text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.DricaShop.SendPresentInfo);
            PopupWindowManager.Open(text, () => isCheck = true, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
        }
        else
        {
            isCheck = true;
        }



        // 共通UIの設定
        SingletonMonoBehaviour<Menu>.Instance.Header.gameObject.SetActive(true);
        SingletonMonoBehaviour<Menu>.Instance.BackGroundController.gameObject.SetActive(true);

        // boardImageのUIの設定
        boardImage.gameObject.SetActive(true);

        // One base icon per call is cloned for each card; an empty array yields an empty board.
        var baseIcon = SingletonClass<CardDataManager>.Instance.CreateBaseCardIcon();

        foreach (var card in cardDatas)
        {
            // 獲得カード分インスタンスする
            var instanceIcon = Instantiate(baseIcon);
            instanceIcon.SetCardData(card.CardData, true, true);
            instanceIcon.gameObject.transform.SetParent(res.transform, false);

            // The badge is parented to the icon so it moves with it.
            if (card.IsNewToGet)
            {
                GameObject obj = Instantiate(newIconPref);
                obj.gameObject.transform.SetParent(instanceIcon.gameObject.transform, false);
                obj.gameObject.transform.localScale *= 0.5f;
                obj.gameObject.transform.localPosition = new Vector3(obj.gameObject.transform.localPosition.x, offsetY, obj.gameObject.transform.localPosition.z);
            }

            cardList.Add(instanceIcon);
        }

        gameObject.SetActive(true);

        closeButton.gameObject.SetActive(true);
        // Clicks pass only after isCheck is true; finished runs before this object is destroyed.
        closeButton.OnClickAsObservable().Where(_ => isCheck).Subscribe(_ =>
        {
            if (finished != null)
            {
                finished();
            }

            Destroy(gameObject);
        }).AddTo(gameObject);
    }

    /// <summary>
    /// Same flow for plain card data, which has no IsNewToGet, so no badges are added.
    /// </summary>
    public void SetMultiple(CardOverAllData[] cardDatas, bool isPresent, System.Action finished = null)
    {
        bool isCheck = false;

        if (isPresent)
        {
            var text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.DricaShop.SendPresentInfo);
            PopupWindowManager.Open(text, () => isCheck = true, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
        }
        else
        {
            isCheck = true;
        }

        // 共通UIの設定
        SingletonMonoBehaviour<Menu>.Instance.Header.gameObject.SetActive(true);
        SingletonMonoBehaviour<Menu>.Instance.BackGroundController.gameObject.SetActive(true);

        // boardImageのUIの設定
        boardImage.gameObject.SetActive(true);

        var baseIcon = SingletonClass<CardDataManager>.Instance.CreateBaseCardIcon();

        foreach (var card in cardDatas)
        {
            // 獲得カード分インスタンスする
            var instanceIcon = Instantiate(baseIcon);
            instanceIcon.SetCardData(card, true, true);
            instanceIcon.gameObject.transform.SetParent(res.transform, false);

            cardList.Add(instanceIcon);
        }

        gameObject.SetActive(true);

        closeButton.gameObject.SetActive(true);
        closeButton.OnClickAsObservable().Where(_ => isCheck).Subscribe(_ =>
        {
            if (finished != null)
            {
                finished();
            }

            Destroy(gameObject);
        }).AddTo(gameObject);
    }

    /// <summary>
    /// 
    /// 一枚獲得したカードを見せる
    /// boardImageは隠す
    /// 
    /// </summary>
    /// <param name="cardData"></param>
    /// <param name="isPresent"></param>
    /// <param name="finished"></param>
    public void SetSingle(CardOverAllData cardData, bool isPresent, System.Action finished = null)
    {
        // The single view hides the list's close button and board; the popup buttons handle
        // closing.
        closeButton.gameObject.SetActive(false);
        boardImage.gameObject.SetActive(false);

        if (isPresent)
        {
            // For presents, the present notice opens after the card popup closes, and finished
            // runs when that notice is dismissed.
            PopUpSingleGet(cardData, isPresent, () => {
                var text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.DricaShop.SendPresentInfo);
                PopupWindowManager.Open(text, () => { if (finished != null) finished(); }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
            });
        }
        else
        {
            PopUpSingleGet(cardData, isPresent, finished);
        }
    }

    /// <summary>
    /// 一枚獲得時の通知ポップアップを作る
    /// </summary>
    /// <param name="cardData"></param>
    /// <param name="isPresent"></param>
    /// <param name="finished"></param>
    void PopUpSingleGet(CardOverAllData cardData, bool isPresent, System.Action finished)
    {
        var getResult = string.Empty;
        // Initial cards get the "New" text; others get "Overlap" only when PileCount exceeds 1,
        // else nothing.
        if (!cardData.Values.IsInitial)
        {
            getResult = cardData.Values.PileCount > 1 ? VELBEVEX.TextManager.Get(VELBEVEX.TextType.RegistResult.Overlap) : string.Empty;
        }
        else
        {
            getResult = VELBEVEX.TextManager.Get(VELBEVEX.TextType.RegistResult.New);
        }

        var getFormat = VELBEVEX.TextManager.Get(VELBEVEX.TextType.DricaShop.GetFormat);
        var getInfo = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.DricaShop.GetInfo).ChangeFontSize(getInfoFontSize), getResult);

        var maxRide = SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>().MaxRide;
        // With MaxRide 5 this formats 4 and 5.
        var pileInfo = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.DricaShop.PileInfo), maxRide - 1, maxRide);

        // プレゼントだと
        var presentInfo = string.Empty;

        // Non-present popups add extra info; presents instead get a line feed after getInfo.
        if (!isPresent)
        {
            presentInfo = VELBEVEX.TextManager.Get(VELBEVEX.TextType.DricaShop.GetAddInfo);
        }
        else
        {
            getInfo = getInfo.AddLineFeed(1);
        }

        var text = string.Format(getFormat, getInfo, pileInfo, presentInfo);

        // The decision button opens the card detail, then releases the card data, runs finished
        // and destroys this object. Cancel does the same without the detail or the release.
        var popup = PopupWindowManager.Open(text, () => { SingletonClass<CardDataManager>.Instance.ShowDetail(cardData, Card.MenuPopUp.Detail, () => {
                cardData.ReleaseAllData();
                if (finished != null)
                {
                    finished();
                }
                Destroy(gameObject);
            });
        }, () => {
            if(finished != null)
            {
                finished();
            }
            Destroy(gameObject);
        }, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
        // Button 0 gets the detail sprite and button 1 the close sprite.
        popup.SetButtonSprite(0, detailSprite, PopupWindow.ButtonType.Decision);
        popup.SetButtonSprite(1, closeSprite, PopupWindow.ButtonType.Cancel);
        // While the tutorial is running, opening this popup advances it one step.
        if (!Tutorial.TutorialManager.IsEnd)
        {
            Tutorial.TutorialManager.Next(null);
        }
    }
}
