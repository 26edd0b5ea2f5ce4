/*
 * Builds the regular login bonus popup in one pass of Init. It adds a preview icon of the next
 * reward, one LoginBonusItem per entry across two rows, and the user's character as a body image
 * with a face overlay. Day states come only from comparing each entry's bonus_id with today's id,
 * so earlier days show as received without reading any flag. The character loads asynchronously,
 * and endEvent runs when that load finishes, with or without the asset. SetWindow then configures
 * the host PopupWindow, wires the close button and starts the blinking claim animation on today's
 * item.
 */
using System;
using System.Collections.Generic;
using VELBEVEX;
using static NwDataHome.OutParameter;
using Scenario;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusPopUpController : MonoBehaviour
{
    private const Scenario.FaceType FaceType = Scenario.FaceType.Default;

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
    private Icon.IconBoard iconBase = null;
    [SerializeField]
    private GameObject nextItemPos = null;
    [SerializeField]
    private Vector3 imagePos = new Vector3(0, 8f, 0);
    [SerializeField]
    private int RowPerNum = 5;
    [SerializeField]
    private Text description = null;
    [SerializeField]
    private Image bodyImage = null;
    [SerializeField]
    private Image faceImage = null;
    [SerializeField]
    private Animator getIconAnime = null;

    private LoginBonusItem getItem = null;

    private List<LoginBonusItem> itemList = new List<LoginBonusItem>();

    public void Init(LoginBonusData bonus, Action endEvent)
    {
        var getId = bonus.bonus_id;
        // The next day wraps around. With 7 entries, bonus_id 7 gives 7 % 7 + 1 = 1, so the
        // preview shows day 1, and bonus_id 3 gives 4. bonus_list must not be empty, since a
        // length of 0 makes the modulo throw DivideByZeroException.
        var nextIdx = getId % bonus.bonus_list.Length + 1;
        var bonusObj = Instantiate(iconBase);
        var data = bonus.bonus_list[nextIdx - 1];
        bonusObj.SetData(data.item_type, data.item_id, data.item_count);

        bonusObj.transform.SetParent(nextItemPos.transform);
        bonusObj.transform.localScale = Vector3.one;
        bonusObj.transform.localPosition = imagePos;

        getIconAnime.gameObject.SetActive(false);
        description.text = bonus.description;
        // Removes items from an earlier Init call before building the rows again.
        foreach (var item in itemList)
        {
            Destroy(item.gameObject);
        }
        itemList.Clear();

        for (int i = 0; i < bonus.bonus_list.Length; i++)
        {
            var obj = Instantiate(bonusitemBase);
            
            itemList.Add(obj);
            var y = 0f;
            // Integer division picks the row: indexes below RowPerNum go in the upper row and all
            // later ones go in the lower row.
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
            obj.InitItem(bonus.bonus_list[i], getIconAnime, y);
            // An equal id means today, a lower id means an earlier day shown as received, and a
            // higher id means a day not yet reached.
            if (bonus.bonus_list[i].bonus_id == getId)
            {
                obj.SetStatus(LoginBonusItem.State.Current);
                getItem = obj;
            }
            else if (bonus.bonus_list[i].bonus_id < getId)
            {
                obj.SetStatus(LoginBonusItem.State.Geted);
            }
            else
            {
                obj.SetStatus(LoginBonusItem.State.NotGet);
            }

            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
        }
        // Joins OshimenType and the face type's hash code, padded to two digits, with an
        // underscore. The result is placed into the configured character path format.
        var translateId = string.Format("{0}_{1:D2}", SingletonClass<GameData>.Instance.UserData.OshimenType, FaceType.GetHashCode());
        var assetFormat = GameMaster.GetData<AssetName>().ScenarioCharaPathFormat;
        var filePath = string.Format(assetFormat, translateId);
        // endEvent runs on both outcomes; when the asset is missing, the body image is left as it
        // was.
        LoaderManager.LoadData<ScenarioCharaData>(filePath, (assetName, asset) => 
         {
             if (asset != null)
             {
                 this.SetCharaImage(asset);
                 endEvent();
             }
             else
             {
                 endEvent();
             }
         }
       );
    }

    /// <summary>
    /// Shows the body sprite at native size scaled to 90%, passes the default face to the material
    /// as a texture and a rect, and moves the pivot onto the face.
    /// </summary>
    private void SetCharaImage(Scenario.ScenarioCharaData charaData)
    {
        bodyImage.gameObject.SetActive(true);
        bodyImage.sprite = charaData.BodySprite;
        bodyImage.SetNativeSize();
        bodyImage.transform.localScale = Vector3.one * 0.9f;

        var faceSprite = charaData.GetFace(Scenario.FaceType.Default);
        var rectTransform = bodyImage.GetComponent<RectTransform>();
        if (faceSprite != null)
        {
            // The material is copied so the face parameters set next do not change a material
            // shared with other images.
            bodyImage.material = Instantiate(bodyImage.material);
            // The rect is in body-size units: the face's corner offset (FacePosition minus half
            // the face texture size) and the face size, each divided by the body size. A 400x800
            // body with a 100x100 face at (200, 600) gives (0.375, 0.6875, 0.25, 0.125).
            var rect = new Vector4((charaData.FacePosition.x - faceSprite.texture.width  * 0.5f) / rectTransform.sizeDelta.x,
                                   (charaData.FacePosition.y - faceSprite.texture.height * 0.5f) / rectTransform.sizeDelta.y,
                                   faceSprite.texture.width  / rectTransform.sizeDelta.x,
                                   faceSprite.texture.height / rectTransform.sizeDelta.y);
            bodyImage.material.SetVector("_FaceRect", rect);
            bodyImage.material.SetTexture("_FaceTex", faceSprite.texture);
        }
        // The pivot becomes the face position as a fraction of the body size, (0.5, 0.75) with the
        // numbers above; this is set even when no face sprite exists.
        rectTransform.pivot = new Vector2(charaData.FacePosition.x / rectTransform.sizeDelta.x, charaData.FacePosition.y / rectTransform.sizeDelta.y);
    }

    public void SetWindow(PopupWindow window, Action closeAction)
    {
        stopButton.OnClickAsObservable().Take(1).Subscribe((_) =>
        {
            closeAction();
        }).AddTo(this.gameObject);


        window.SetWindowSize(PopupWindow.SizeType.Big);
        window.SetButtonSprite(0, null, PopupWindow.ButtonType.Cancel);

        window.SetTitleSprite(titleSprite);

        // getItem is only set when some entry matched today's id.
        StartCoroutine(GetAnimation(getItem));

    }

    /// <summary>
    /// Four blinks of 0.2 s on and 0.2 s off, then Getting, which starts the shared animation and
    /// the sound.
    /// </summary>
    private System.Collections.IEnumerator GetAnimation(LoginBonusItem item)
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
