/*
 * Fills a friend's profile popup from a room response: name, formatted level, the separately
 * passed user code and the comment, then per-difficulty counts of S-rank clears and full combos.
 * CreateCountList appends the counts in easy, normal, hard order, and SetCountData writes them to
 * the text arrays by the same index. Each text array must therefore hold at least three entries in
 * that order.
 */
using VELBEVEX;
using VELBEVEX.Network;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendStatusPopup : MonoBehaviour
{
    [SerializeField]
    private Text nickName;
    [SerializeField]
    private Text userLevel;
    [SerializeField]
    private Text userCode;
    [SerializeField]
    private Text[] clearTextList;
    [SerializeField]
    private Text[] fullComboTextList;
    [SerializeField]
    private Text messageText;

    /// <summary>
    /// Index 0, 1 and 2 hold easy, normal and hard, matching the order of clearTextList and
    /// fullComboTextList.
    /// </summary>
    private List<int> sRankClearCountList = new List<int>();
    private List<int> fullComboCountList = new List<int>();

    public void Init(string userCode, NwDataFriendRoom.OutParameter data)
    {
        this.nickName.text = data.user_name;
        this.userLevel.text = string.Format(TextManager.Get(TextType.MyRoom.PlayerLevel), data.user_level);
        this.userCode.text = userCode;
        this.messageText.text = data.user_comment;

        CreateCountList(data);
        SetCountData();
    }

    private void CreateCountList(NwDataFriendRoom.OutParameter data)
    {
        this.sRankClearCountList.Add(data.s_rank_clear_data.easy_count);
        this.sRankClearCountList.Add(data.s_rank_clear_data.normal_count);
        this.sRankClearCountList.Add(data.s_rank_clear_data.hard_count);

        this.fullComboCountList.Add(data.full_combo_data.easy_count);
        this.fullComboCountList.Add(data.full_combo_data.normal_count);
        this.fullComboCountList.Add(data.full_combo_data.hard_count);
    }

    private void SetCountData()
    {
        for (int i = 0; i < this.sRankClearCountList.Count; i++)
        {
            // Each count is inserted into the shared MusicCount text format.
            this.clearTextList[i].text = string.Format(TextManager.Get(TextType.MyRoom.MusicCount), this.sRankClearCountList[i].ToString());
        }

        for (int i = 0; i < this.fullComboCountList.Count; i++)
        {
            this.fullComboTextList[i].text = string.Format(TextManager.Get(TextType.MyRoom.MusicCount), this.fullComboCountList[i].ToString());
        }
    }
}
