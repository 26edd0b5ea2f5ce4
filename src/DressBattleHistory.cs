/*
 * Builds the dress battle history list. Create adds one DressBattleHistoryList row under
 * contentRoot for each server history entry, or shows the empty-list text when there are none.
 * SetWindow puts this popup's title sprite on its window.
 */
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX.Network;

public class DressBattleHistory : MonoBehaviour
{
    [SerializeField]
    private Transform contentRoot;
    [SerializeField]
    private DressBattleHistoryList historyPrefab;
    [SerializeField]
    private Sprite titleSpr;

    [SerializeField]
    private GameObject noListTextObj;

    public void Create(NwDataDressBattleHistory.OutParameter data)
    {
        if (data.history_list != null && data.history_list.Length > 0)
        {
            this.noListTextObj.SetActive(false);

            for (int i = 0; i < data.history_list.Length; i++)
            {
                int local = i;

                //バトル情報生成
                DressBattleHistoryList instance = Instantiate<DressBattleHistoryList>(this.historyPrefab);
                // Passing false keeps the prefab's local position and scale relative to the new
                // parent instead of keeping its world placement.
                instance.transform.SetParent(this.contentRoot, false);
                // The row gets the zero-based index and shows it as a battle number starting at 1.
                instance.SetData(local, data.history_list[local]);
            }
        }
        else
        {
            this.noListTextObj.SetActive(true);
        }
    }

    public void SetWindow(PopupWindow window)
    {
        window.SetTitleSprite(this.titleSpr);
    }
}
