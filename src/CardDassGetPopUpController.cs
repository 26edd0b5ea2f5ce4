using System.Linq;
using VELBEVEX;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class CardDassGetPopUpController : BasePopUpController
{
    [SerializeField]
    private Button close;
    [SerializeField]
    private Text mainText;
    [SerializeField]
    private Text subText;

    // Use this for initialization
    void Start()
    {
        // Closes at most once, and the subscription ends when the object is disabled or destroyed.
        close.OnClickAsObservable()
            .TakeUntilDisable(gameObject)
            .Take(1)
            .Subscribe(_ => Close())
            .AddTo(gameObject);
    }

    public void Set()
    {
        // Holds the cards from the latest draw, filled by ConfirmPopUpController.
        var cardList = SingletonClass<CardDataManager>.Instance.GetCardList;

        //所持数が1のカードの数
        var selectCount = cardList.Where(x => x.Values.PileCount == 1).Count();

        //所持数が2以上のカードの数
        var notSelectCount = cardList.Count - selectCount;

        string getInfoText = TextManager.Get(VELBEVEX.TextType.CardDass.GetInfo);
        // Arguments 2 and 3 are always 4 and 5; the text template decides what they mean.
        mainText.text = string.Format(getInfoText, selectCount, notSelectCount, 4, 5);

        // The sub text is only switched on here and never hidden, so it stays visible on reuse.
        if (selectCount > 0)
        {
            subText.gameObject.SetActive(true);
        }
    }
}
