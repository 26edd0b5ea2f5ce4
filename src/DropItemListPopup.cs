/*
 * Fills a popup with the drop items of one music level. It shows the music name and a difficulty
 * sprite, then lays out item icons in rows of six, each row an instance of dropGroupPrefab. A
 * single shared detail animation is moved onto whichever item is clicked.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Icon;

public class DropItemListPopup : MonoBehaviour
{
    [SerializeField]
    Transform groupRoot;

    [SerializeField]
    GameObject dropGroupPrefab;

    [SerializeField]
    DropItem itemIcon;
    /// <summary>
    /// Icons per row.
    /// </summary>
    const int showRowCount = 6;

    [SerializeField]
    UnityEngine.UI.Text musicNameText;

    [SerializeField]
    UnityEngine.UI.Image difficultImage;

    [SerializeField]
    UnityEngine.Sprite[] difficultList;

    [SerializeField]
    UnityEngine.Animator itemDetailAnime;

    public void Create(NwDataLiveList.OutParameter.Music.Level.DropItem[] itemList, string musicName, int level)
    {
        musicNameText.text = musicName;
        // level is 1-based: level 1 uses difficultList[0].
        difficultImage.sprite = difficultList[level - 1];
        if (itemList != null)
        {
            // Rounds up. For 13 items, 13 / 6 = 2 and the remainder 1 adds a row, giving 3.
            int rowCount = itemList.Length / showRowCount;
            if (itemList.Length % showRowCount > 0)
            {
                rowCount++;
            }
            for (var rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                var dropGroup = GameObject.Instantiate(dropGroupPrefab);
                dropGroup.transform.SetParent(groupRoot);
                for (var i = 0; i < showRowCount; i++)
                {
                    var itemIndex = rowIndex * showRowCount + i;
                    // Ends the last, partial row.
                    if (itemIndex == itemList.Length)
                    {
                        break;
                    }
                    // Entries with an empty id or type None still take a slot in the row, so that
                    // row shows fewer icons.
                    if (!string.IsNullOrEmpty(itemList[itemIndex].item_id) && itemList[itemIndex].item_type != (int)IconType.None)
                    { 
                        var drop = Instantiate(itemIcon);
                        drop.transform.SetParent(dropGroup.transform);
                        drop.Init(itemList[itemIndex].item_name, itemList[itemIndex].item_id, itemList[itemIndex].item_type, itemList[itemIndex].is_drop, itemData => {
                            OpenItemDetail(itemData);
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the one detail animator under the clicked item and plays InAnim from the start with
    /// that item's name.
    /// </summary>
    public void OpenItemDetail(DropItem item)
    {
        itemDetailAnime.gameObject.SetActive(true);
        itemDetailAnime.transform.SetParent(item.transform);
        itemDetailAnime.transform.localPosition = Vector3.zero;
        itemDetailAnime.Play("InAnim", 0, 0f);
        itemDetailAnime.gameObject.GetComponentInChildren<UnityEngine.UI.Text>().text = item.ItemName;
    }
}
