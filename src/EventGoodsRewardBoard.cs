/*
 * Fills a reward row with a description, the item name, a count text, and a detail icon
 * instantiated under detailIconTarget. Init and Reflesh share that parent: Reflesh destroys the
 * icons placed there, so calling it before a new Init leaves a single icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventGoodsRewardBoard : MonoBehaviour
{
	#region SerializeFields
	[SerializeField]
	private Text description;
	[SerializeField]
	private Transform detailIconTarget;
	[SerializeField]
	private Icon.IconDetailBoard iconDetailObj;

    /// <summary>
    /// アイテム名テキスト
    /// </summary>
	[SerializeField]
	private Text itemNameText;

    /// <summary>
    /// 個数テキスト
    /// </summary>
	[SerializeField]
	private Text itemCountText;
	#endregion

	#region PublicMethods
    /// <summary>
    /// 初期化
    /// </summary>
	public void Init(string name, string id, int type, int count, int point, Live.LevelType levelType )
	{
        description.text = GetDescription(point, levelType);

        itemNameText.text = name;
        itemCountText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.Common.ItemCount), count);

		// アイテム生成
		Icon.IconDetailBoard icon = Instantiate(iconDetailObj);
		// Position and scale are reset after parenting so the copy sits at the target's origin at
		// unit size.
		icon.transform.SetParent(detailIconTarget);
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = Vector3.one;
		icon.InitDetailData( type, id, null );
	}

	/// <summary>
	/// 説明文取得
	/// </summary>
	private string GetDescription( int point, Live.LevelType levelType )
	{
		// A point value of zero selects the completion reward text, formatted with the level type.
		// Any other value shows the event point reward text with that point.
		string textPoint = (point == 0) ? string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MenuResult.CompleteReward), levelType)
			: string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MenuResult.EventPtReward), point);

		return textPoint;
	}

    public void Reflesh()
    {
        var num = this.detailIconTarget.childCount;
        if ( num > 0 )
        {
            // Destroy only takes effect at the end of the frame. GetChild(i) therefore still finds
            // each child while looping up to the count read before the loop.
            for (var i = 0; i < num; i++)
            {
                var iconDetail = detailIconTarget.GetChild(i);
                Destroy(iconDetail.gameObject);
            }
        }
    }
	#endregion

}
