/*
 * Fetches one page of the card collection from the server, filtered and ordered by the shared sort
 * setting, and refills the inherited card list with the response. The three base-class hooks all
 * go through CreateCollection. Icon creation keeps the current page, while sorting and table
 * creation reset to page one and rebuild the UI. LoadShowCardDatas then loads base data for each
 * card not marked as possessed. IsFailedLoadResource never reports a possessed card as failed.
 */
using VELBEVEX;
using VELBEVEX.Network;

public class CollectionListController : BaseTableController
{
    /// <summary>
    /// 並べ替え後の表示
    /// </summary>
    public override void SettingSortingCard()
    {
        CreateCollection(true);
    }

    /// <summary>
    /// テーブル作成
    /// </summary>
    protected override void CreateTable()
    {
        CreateCollection(true);
    }

    /// <summary>
    /// アイコンを生成
    /// </summary>
    protected override void CreateCardIcons()
    {
        CreateCollection(false);
    }

    private void CreateCollection(bool isSorting = false)
    {
        var sortSetting = SingletonClass<CardDataManager>.Instance.SortSetting;

        var rarityId = 0;

        // Rare is checked before AP, so if both are set the request sends 1. With neither set it
        // sends 0.
        if (sortSetting.IsRefines[RefineType.Rare.GetHashCode()])
        {
            rarityId = 1;
        }
        else if (sortSetting.IsRefines[RefineType.AP.GetHashCode()])
        {
            rarityId = 2;
        }

        if (isSorting)
        {
            // Sorting or rebuilding starts again from the first page, while icon creation keeps
            // requesting changePageNum as it stands.
            currentPageNum = changePageNum = 1;
        }

        var param = new NwCmdCardCollectionList(
            changePageNum,
            rarityId,
            sortSetting.IsAscendingOrder,
            sortSetting.SelectIds[NarrowType.Genre.GetHashCode()],
            sortSetting.SelectIds[NarrowType.Idol.GetHashCode()],
            sortSetting.SelectIds[NarrowType.Category.GetHashCode()],
            sortSetting.SelectIds[NarrowType.Brand.GetHashCode()]);

        param.SucceededEvent = (NwDataCardCollectionList.OutParameter data) =>
                {
                    cardNum = data.card_count;
                    // A show_count of 0 keeps the previous limit. For example, 20 replaces it and
                    // 0 leaves it unchanged.
                    MaxShowCardNum = data.show_count == 0 ? MaxShowCardNum : data.show_count;

                    // The list is emptied before refilling, so it holds only this response's
                    // cards, in response order.
                    if (cardDataList.Count > 0)
                    {
                        for (int i = 0; i < cardDataList.Count; i++)
                        {
                            cardDataList[i] = null;
                        }
                        cardDataList.Clear();
                    }

                    foreach (var card in data.card_list)
                    {
                        var cardData = new CardOverAllData();
                        cardData.SetValueData(card);

                        cardDataList.Add(cardData);
                    }
                };

        NetworkManager.ExecCmd(
            param,
            error =>
            {
                if (error == null)
                {
                    if (isSorting)
                    {
                        UISetting();
                    }

                    SettingCard();
                }
                else
                {
                    // Marks the screen ready even on failure. The error handler retries by calling
                    // this method again with the same isSorting flag, so a retried sort resets the
                    // page again.
                    networkError = error;

                    if (isReady.Value == false)
                    {
                        isReady.Value = true;
                    }

                    NwErrorProcess.Analyze(networkError, () => {
                        CreateCollection(isSorting);
                    });
                }
        });
    }

    protected override void LoadShowCardDatas(out int startNum, out int finishNum)
    {
        startNum = 0;
        // The range is the whole fetched list, from index 0 through Count minus one. Only
        // non-possessed cards have their base data loaded here.
        finishNum = cardDataList.Count;

        for (int i = startNum; i < finishNum; ++i)
        {
            var card = cardDataList[i];

            if ((PossesionType)card.Values.PossesionType != PossesionType.Possesion)
            {
                SingletonClass<CardDataManager>.Instance.LoadBaseData(card);
            }
        }
    }

    /// <summary>
    /// 失敗判定チェック
    /// </summary>
    /// <param name="idx">カードIndex</param>
    protected override bool IsFailedLoadResource(int idx)
    {
        if ((PossesionType)cardDataList[idx].Values.PossesionType == PossesionType.Possesion)
        {
            return false;
        }

        return base.IsFailedLoadResource(idx);
    }
}
