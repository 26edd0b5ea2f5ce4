/*
 * Builds one playlist row per BGM entry, each with an icon, or shows the empty-list object when
 * there are none. Every row's button routes to ChangeStatus with that row's index. ChangeStatus
 * stops every row before starting a new play. StopAll reports to its caller whether any play was
 * ever requested.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Icon;

/// <summary>
/// BGM再生リストポップアップ
/// </summary>
public class BgmPlayerPopup : MonoBehaviour
{
    [SerializeField]
    private BgmListItem bgmListItem;

    [SerializeField]
    private Transform contentTarget;

    [SerializeField]
    private IconBoard iconBoard;

    [SerializeField]
    private GameObject noListObj;

    private List<BgmListItem> bgmList;

    public void Init(NwDataMyroomBgmList.OutParameter.Bgm[] bgmDatas)
    {
        // Created before the length check so StopAll also works on an empty list; StopAll needs
        // Init to have run first.
        bgmList = new List<BgmListItem>();
        if (bgmDatas.Length == 0)
        {
            ShowListNoneDisplay();
        }
        else
        {
            CreateMusicList(bgmDatas);
        }
    }

    private void ShowListNoneDisplay()
    {
        noListObj.SetActive(true);
    }

    /// <summary>
    /// Set on the first play request and never reset here; StopAll hands it to its completion
    /// callback.
    /// </summary>
    bool isPlaybgm = false;

    /// <summary>
    /// Contentにリストを生成
    /// </summary>
    /// <param name="bgmDatas"></param>
    private void CreateMusicList(NwDataMyroomBgmList.OutParameter.Bgm[] bgmDatas)
    {
        for (int i = 0; i < bgmDatas.Length; i++)
        {
            // Copied so each row's closure keeps its own index rather than the shared loop
            // variable.
            int index = i;

            BgmListItem listObj = Instantiate(bgmListItem);
            listObj.transform.SetParent(contentTarget);


            Transform iconParent = listObj.IconParent;
            IconBoard icon = Instantiate(iconBoard);
            icon.transform.SetParent(iconParent.transform);
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = Vector3.one;
            icon.SetData(Icon.IconType.Bgm.GetHashCode(),bgmDatas[i].bgm_id.ToString(), 1, null);
            icon.HideCount();
            listObj.Init(bgmDatas[index], () => 
            {
                ChangeStatus(index);
            });

            bgmList.Add(listObj);
        }
    }

    /// <summary>
    /// 再生リストを操作した場合のステータスを管理
    /// </summary>
    /// <param name="index"></param>
    private void ChangeStatus(int index)
    {
        // Stop plays after stopping the others, Play pauses and Pause resumes, so the one button
        // toggles the row.
        switch (bgmList[index].Status)
        {
            case BgmListItem.PlayStatus.Stop:
                StopAll();

                // もう一度曲再生
                bgmList[index].Play();

                if (!isPlaybgm)
                {
                    isPlaybgm = true;
                }

                break;
            case BgmListItem.PlayStatus.Pause:
                bgmList[index].Resume();
                break;
            case BgmListItem.PlayStatus.Play:
                bgmList[index].Pause();
                break;
        }
    }

    /// <summary>
    /// 全曲停止
    /// </summary>
    public void StopAll(System.Action<bool> completeEvent = null)
    {
        foreach (var item in bgmList)
        {
            // Paused rows are stopped too, so they return to Stop and their time display resets.
            if (item.Status != BgmListItem.PlayStatus.Stop) item.Stop();
        }

        if(completeEvent != null) {
            completeEvent.Invoke(isPlaybgm);
        }
    }
}
