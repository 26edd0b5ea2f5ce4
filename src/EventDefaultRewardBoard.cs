/*
 * Fills one reward row with a description, an item icon, its name and count text. The description
 * depends on whether the reward comes from event points or from clearing a level. The icon is
 * spawned from a prefab under a target transform, and Reflesh clears spawned icons so the row can
 * be filled again.
 */
using UnityEngine;
using UnityEngine.UI;
using Card;
using Icon;
using Live;
using VELBEVEX;

/// <summary>
/// イベント報酬データ
/// </summary>
public class EventDefaultRewardBoard : MonoBehaviour {

    [SerializeField] private Text description;

    [SerializeField] private Transform iconTarget;
    [SerializeField] private IconBoard iconBoard;
    [SerializeField] private Text itemNameText;
    [SerializeField] private Text itemCountText;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="name"></param>
    /// <param name="id"></param>
    /// <param name="type"></param>
    /// <param name="count"></param>
    public void Init(string name,string id,int type,int count, int point, string option_json, LevelType levelType){
        // A point of 0 selects the clear-reward text formatted with the level type; any other
        // value selects the event-point text, e.g. 500 is formatted into the point text.
        description.text = GetDescription(point, levelType);

        IconBoard iconb = Instantiate(iconBoard);
        iconb.transform.SetParent(iconTarget);
        iconb.transform.localPosition = Vector3.zero;
        iconb.transform.localScale = Vector3.one;
        // Non-empty option JSON is treated as card data and set from the id alone; otherwise the
        // icon is built from type, id and count.
        if (!string.IsNullOrEmpty (option_json)) {
            iconb.SetCardData (id, option_json);
        } else {
            iconb.SetData (type, id, count);
        }
        itemNameText.text = name;
        itemCountText.text = iconb.GetCountText();
    }

    /// <summary>
    /// ã‚¯ãƒªã‚¢ãƒœãƒ¼ãƒŠã‚¹è¡¨ç¤ºå‡¦ç†
    /// </summary>
    /// <param name="point"></param>
    /// <param name="levelType"></param>
    /// <returns></returns>
    private string GetDescription(int point, LevelType levelType)
    {
        string result = point == 0
                            ? string.Format(TextManager.Get(TextType.MenuResult.CompleteReward), levelType)
                            : string.Format(TextManager.Get(TextType.MenuResult.EventPtReward), point);

        return result;
    }

    /// <summary>
    /// リフレッシュ
    /// </summary>
    public void Reflesh(){
        // Destroy is deferred to the end of the frame, so childCount and the GetChild indices stay
        // valid while this loop runs.
        int count = iconTarget.childCount;
        if(count > 0){
            for ( int i = 0; i < count; i++)
            {
                Transform child = iconTarget.GetChild(i);
                Destroy(child.gameObject);
            }    
        }    
    }
}
