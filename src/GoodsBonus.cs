/*
 * Fills each bonus row from the current room's goods of the given type. It counts how many goods
 * list the user's OshimenType among their oshimen_ids. That count picks the combo indicator: a
 * hyphen for 0 or 1 matches, a numbered sprite for a partial count, or the max-combo object when
 * every row matches. SetWindow must be called before SetWindowTitle.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoodsBonus : MonoBehaviour
{
    [SerializeField]
    BonusInfo[] goodsBonusInfoList;

    [SerializeField]
    Image goodsComboCount;

    [SerializeField]
    GameObject comboSuffixImageObj;

    [SerializeField]
    GameObject goodsComboHyphen;

    [SerializeField]
    GameObject goodsMaxCombo;

    // スクロール初期位置リセット用
    [SerializeField]
    Scrollbar goodsScroll;

    [SerializeField]
    Sprite goodsTitleSpr;

    Sprite oshimenSpr;

    PopupWindow window;

    Sprite[] comboCountSprList;


    public void Init(int type, Sprite oshimenSpr, Sprite[] comboSprList)
    {
        this.oshimenSpr = oshimenSpr;
        comboCountSprList = comboSprList;

        CreateBonusInfo(type);
    }

    void CreateBonusInfo(int type)
    {
        // Indexed by row, so this list needs at least as many entries as goodsBonusInfoList.
        var currentGoodsList = SingletonClass<MyroomDataManager>.Instance.GetCurrentRoomGoodsList(type);

        int matchCount = 0;
        for (int i = 0; i < goodsBonusInfoList.Length; i++)
        {
            bool isOshimen = false;
            // 推しメンだったら
            var goodsOshimenIds = currentGoodsList[i].oshimen_ids.ToIntArray();
            for(int j = 0; j < goodsOshimenIds.Length; j++)
            {
                // break stops at the first matching id, so each goods adds at most one to
                // matchCount.
                if ((int)SingletonClass<GameData>.Instance.UserData.OshimenType == goodsOshimenIds[j])
                {
                    ++matchCount;
                    isOshimen = true;
                    break;
                }
            }


            goodsBonusInfoList[i].Init(
                currentGoodsList[i].goods_name,
                oshimenSpr,
                isOshimen
            );
        }

        if(matchCount > 1)
        {
            // With five rows, four matches picks sprite index 2, so comboSprList needs at least
            // (rows minus 2) entries.
            if (matchCount == goodsBonusInfoList.Length)
            {
                goodsMaxCombo.SetActive(true);
                goodsComboCount.gameObject.SetActive(false);
                comboSuffixImageObj.SetActive(false);
            }
            else
            {
                goodsComboCount.sprite = comboCountSprList[matchCount - 2];//マッチ数―２(2が０、3が１に対応）
                goodsComboCount.SetNativeSize();
            }
            
        }
        else
        {
            goodsComboHyphen.SetActive(true);
            goodsComboCount.gameObject.SetActive(false);
            comboSuffixImageObj.SetActive(false);
        }
    }

    public void SetWindow(PopupWindow window)
    {
        this.window = window;
    }

    public void SetWindowTitle()
    {
        window.SetTitleSprite(goodsTitleSpr);
    }

    public void ResetScrollValue()
    {
        if (goodsScroll != null)
        {
            // Value 1 is one end of the scrollbar's 0 to 1 range; a missing scrollbar is skipped.
            goodsScroll.value = 1;
        }
    }
}
