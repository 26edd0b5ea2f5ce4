/*
 * Builds the event login bonus popup. Init records today's bonus_id, fills the title and
 * description, shows a preview icon of the next day's reward, and lays out one LoginBonusItem per
 * day across two rows. It then loads the event banner texture and reports completion through the
 * callback. Each day's state comes from comparing its bonus_id with today's id and from its
 * is_received flag, and the day matching today is kept as getItem. SetWindow is called afterwards
 * with the hosting PopupWindow: it wires the close button and, when a current day exists, plays a
 * blinking claim animation. Init must run before SetWindow, because getItem is only set while the
 * list is built.
 */
using System;
using System.Collections.Generic;
using Icon;
using VELBEVEX;
using static NwDataHome.OutParameter;
using Scenario;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class EventLoginBonusPopUpController : MonoBehaviour
{
    private const Scenario.FaceType FaceType = Scenario.FaceType.Default;

    [SerializeField]
    private Image imageBg;
    [SerializeField]
    private Sprite titleSprite = null;
    [SerializeField]
    private Button stopButton = null;
    [SerializeField]
    private GameObject upRow = null;
    [SerializeField]
    private GameObject downRow = null;
    [SerializeField]
    private LoginBonusItem bonusitemBase = null;
    [SerializeField]
    private IconBoard iconBase = null;
    [SerializeField]
    private GameObject nextItemPos = null;
    [SerializeField]
    private Vector3 imagePos = new Vector3(0, 8f, 0);
    [SerializeField]
    private int RowPerNum = 5;
    [SerializeField]
    private Text title = null;
    [SerializeField]
    private Text description = null;
    [SerializeField]
    private Animator getIconAnime = null;
    [SerializeField]
    private RawImage eventImage = null;

    /// <summary>
    /// Today's item, set by CreateList; it stays null when no entry's bonus_id equals getIdx.
    /// </summary>
    private LoginBonusItem getItem = null;
    /// <summary>
    /// Today's bonus_id, treated as a 1-based day number both for the preview index and for day
    /// states.
    /// </summary>
    private int getIdx;
    private NwDataHome.OutParameter.EventLoginBonus.Bonus[] bonusList;

    private List<LoginBonusItem> itemList = new List<LoginBonusItem>();

    public void Init(NwDataHome.OutParameter.EventLoginBonus bonus, Action endAct)
    {
        // The next day's entry sits at array index bonus_id, because SetNextItem subtracts one
        // from nextIdx.
        getIdx = bonus.bonus_id;
        var nextIdx = getIdx + 1;

        getIconAnime.gameObject.SetActive(false);
        description.text = bonus.description;
        title.text = bonus.title;
        // bonusList must be assigned before SetNextItem and CreateList, since both read it.
        bonusList = bonus.bonus_list;

        SetNextItem(nextIdx);
        CreateList();

        // endAct is called from the load callback whether or not the texture arrives, so the
        // caller always learns when the popup is ready.
        LoadTexture(bonus.event_id, endAct);
    }
    private void SetNextItem(int nextIdx)
    {
        // The background starts hidden and is enabled only when a preview icon is actually added
        // below.
        imageBg.enabled = false;
        // There is no preview when the list has one entry or today is the last day. With 7 days
        // and bonus_id 7, nextIdx is 8, which is past 7, so no preview is shown.
        if (bonusList.Length > 1 && nextIdx <= bonusList.Length)
        {
            imageBg.enabled = true;
            // Converts the 1-based nextIdx back to an array index; bonus_id 3 gives nextIdx 4 and
            // reads entry [3].
            var bonus = bonusList[nextIdx - 1];
            var bonusObj = Instantiate(iconBase);
            bonusObj.SetData(bonus.item_type, bonus.item_id, bonus.item_count);

            bonusObj.transform.SetParent(nextItemPos.transform);
            bonusObj.transform.localScale = Vector3.one;
            // Scale is reset after SetParent so the icon keeps its prefab size under the new
            // parent.
            bonusObj.transform.localPosition = imagePos;
        }
    }
    private void CreateList()
    {
        // Removes items from an earlier build, so calling CreateList again does not duplicate the
        // rows.
        DestroyImmediate();
        for (int i = 0; i < bonusList.Length; i++)
        {
            var obj = Instantiate(bonusitemBase);

            itemList.Add(obj);
            var y = 0f;
            // Integer division picks the row: with RowPerNum 5, i from 0 to 4 gives 0 (upper row),
            // while i of 5 or more gives 1 or higher and always lands in the lower row.
            if (i / RowPerNum == 0)
            {
                obj.transform.SetParent(upRow.transform);
                var y2 = upRow.transform.localPosition;
                y = y2.y;
            }
            else
            {
                obj.transform.SetParent(downRow.transform);
                y = downRow.transform.localPosition.y;
            }
            // The row's local y is passed on so the item can place the shared get animation at its
            // own height.
            obj.InitItem(bonusList[i], getIconAnime, y);
            var status = GetStatus(bonusList[i].bonus_id, bonusList[i].is_received);
            obj.SetStatus(status);
            if (status == LoginBonusItem.State.Current)
            {
                getItem = obj;
            }
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Today's id takes precedence over the flag: an entry matching getIdx is Current even if
    /// is_received is true. Other entries are Geted when received and NotGet otherwise.
    /// </summary>
    private LoginBonusItem.State GetStatus(int bonusId, bool flg)
    {
        var sta = LoginBonusItem.State.NotGet;
        if (bonusId == getIdx)
        {
            sta = LoginBonusItem.State.Current;
        }
        else if (flg)
        {
            sta = LoginBonusItem.State.Geted;
        }
        return sta;
    }
    /// <summary>
    /// Destroy removes the objects at the end of the frame, while the list is cleared at once so
    /// the next build starts empty.
    /// </summary>
    private void DestroyImmediate()
    {
        foreach (var item in itemList)
        {
            Destroy(item.gameObject);
        }
        itemList.Clear();
    }
    private void LoadTexture(int id, Action completedEvent)
    {
        eventImage.enabled = false;

        // The event_id is inserted into the configured path format to form the texture's asset
        // path.
        var assetFormat = GameMaster.GetData<AssetName>().EventLoginBonusPathFormat;
        var filePath = string.Format(assetFormat, id);
        // The load is asynchronous; the image stays hidden until a non-null texture arrives, and a
        // failed load is only logged.
        LoaderManager.LoadData<Texture2D>(filePath, (assetName, asset) =>
        {
            if (asset != null)
            {
                eventImage.enabled = true;
                eventImage.texture = asset;
                completedEvent();
            }
            else
            {
                LHDebug.LogError(string.Format("Load ScenarioCharaData failed : path = {0}, assetName = {1}", filePath, assetName));
                completedEvent();
            }
        }
      );
    }

    public void SetWindow(PopupWindow window, Action closeAction)
    {
        // Take(1) lets the close action run at most once, and AddTo ends the subscription together
        // with this object.
        stopButton.OnClickAsObservable().Take(1).Subscribe((_) =>
        {
            closeAction();
        }).AddTo(this.gameObject);

        window.SetTitleSprite(titleSprite);


        window.SetWindowSize(PopupWindow.SizeType.Big);
        window.SetButtonSprite(0, null, PopupWindow.ButtonType.Cancel);
        window.SetTitleSprite(titleSprite);

        // No claim animation is played when no day matched today's id.
        if (getItem != null)
        {
            StartCoroutine(PlayGetAnime(getItem));
        }
    }

    /// <summary>
    /// Blinks the item four times (Current for 0.2 s, then NotGet for 0.2 s), about 1.6 s in total.
    /// It then switches to Getting, which shows the shared animation and plays the sound.
    /// </summary>
    System.Collections.IEnumerator PlayGetAnime(LoginBonusItem item)
    {
        item.SetStatus(LoginBonusItem.State.NotGet);
        for (int i = 0; i < 4; i++)
        {
            item.SetStatus(LoginBonusItem.State.Current);
            yield return new WaitForSeconds(0.2f);
            item.SetStatus(LoginBonusItem.State.NotGet);
            yield return new WaitForSeconds(0.2f);
        }
        item.SetStatus(LoginBonusItem.State.Getting);
    }
}
