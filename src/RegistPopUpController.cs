/*
 * Builds the result list shown after card registration: a heading for the success count, a heading
 * for the failure count and one line per entry. Status code 1 counts as success and every other
 * code as failure. All text objects come from the one serialized template, which itself becomes
 * the success heading. Every created object is destroyed when the pop-up is destroyed.
 */
using VELBEVEX;
using VELBEVEX.Network;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class RegistPopUpController : BasePopUpController
{
    // -------------------------------------------------
    // 定数
    // -------------------------------------------------
    private enum TextType
    {
        Result = 0,
        Common,
        Reward,
    }

    private const string format = "CardRegist.{0}";

    [SerializeField]
    private GameObject content;

    [SerializeField]
    Text textObject;

    Text resultSucceed;

    Text resultFailed;

    [SerializeField]
    int resultTiteleSize = 36;

    [SerializeField]
    int resultSize = 24;

    public void Set(NwDataCardEntry.OutParameter.Regist[] registList)
    {
        resultSucceed = textObject;

        // For example, codes {1, 2, 1} give 2 successes here and 1 failure below.
        var validCount = registList.Count(status => status.status_code == 1);

        if (validCount > 0)
        {
            var resultText = TextManager.Get(VELBEVEX.TextType.RegistResult.ResultSucceed);

            resultSucceed.text = string.Format(resultText, validCount);

            resultSucceed.fontSize = resultTiteleSize;

            resultSucceed.transform.SetParent(content.transform, false);
        }
        else
        {
            // With no successes the template is hidden, so clones made from it later start
            // inactive. That is why each clone is activated explicitly.
            textObject.gameObject.SetActive(false);
        }

        var failCount = registList.Count(status => status.status_code != 1);

        if (failCount > 0)
        {
            resultFailed = Instantiate(textObject);

            var resultText = TextManager.Get(VELBEVEX.TextType.RegistResult.ResultFailed);

            resultFailed.text = string.Format(resultText, failCount);

            resultFailed.fontSize = resultTiteleSize;

            resultFailed.transform.SetParent(content.transform, false);

            resultFailed.gameObject.SetActive(true);
        }

        var textList = new List<Text>();

        foreach (NwDataCardEntry.OutParameter.Regist status in registList)
        {
            var text = Instantiate(textObject);

            var format = GetStatusFormat(status.status_code);

            if (status.status_code == 1)
            {
                var card = SingletonClass<CardDataManager>.Instance.GetCardData(status.card_id);

                // The suffix is New when this is the card's first entry. Otherwise it is Overlap
                // only when local card data exists with more than one copy, else empty. For
                // example, a repeat entry with PileCount 3 gets Overlap, and one with PileCount 1
                // gets nothing.
                var overlap = status.is_initial_entry
                    ? TextManager.Get(VELBEVEX.TextType.RegistResult.New)
                    : ((card == null || card.Values.PileCount <= 1)
                        ? string.Empty
                        : TextManager.Get(VELBEVEX.TextType.RegistResult.Overlap));

                // Success formats receive the code, the card id and the suffix. Failure formats
                // below receive only the code.
                text.text = string.Format(format, status.code, status.card_id, overlap);
            }
            else
            {
                text.text = string.Format(format, status.code);
            }

            text.fontSize = resultSize;

            text.transform.SetParent(content.transform, false);

            text.gameObject.SetActive(true);

            textList.Add(text);
        }

        // resultSucceed always refers to the template, so the template is destroyed here too, even
        // when it was hidden.
        this.OnDestroyAsObservable()
            .Subscribe(_ =>
            {
                if (resultSucceed != null)
                {
                    Destroy(resultSucceed.gameObject);

                    resultSucceed = null;
                }

                if (resultFailed != null)
                {
                    Destroy(resultFailed.gameObject);

                    resultFailed = null;
                }

                for (int i = 0; i < textList.Count; i++)
                {
                    if (textList[i] != null)
                    {
                        Destroy(textList[i].gameObject);
                    }
                    textList[i] = null;
                }
                textList.Clear();
            });
    }

    private string GetStatusFormat(int statusCode)
    {
        var resultFormat = string.Empty;

        // Codes outside 1 to 5 keep the empty string, so their line is formatted as empty text.
        switch (statusCode)
        {
            case 1:
                resultFormat = TextManager.Get(VELBEVEX.TextType.RegistResult.Succeed);
                break;

            case 2:
                resultFormat = TextManager.Get(VELBEVEX.TextType.RegistResult.Already);
                break;

            case 3:
                resultFormat = TextManager.Get(VELBEVEX.TextType.RegistResult.Dishonest);
                break;

            case 4:
                resultFormat = TextManager.Get(VELBEVEX.TextType.RegistResult.Unused);
                break;

            case 5:
                resultFormat = TextManager.Get(VELBEVEX.TextType.RegistResult.Disable);
                break;
        }

        return resultFormat;
    }
}
