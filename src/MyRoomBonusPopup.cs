/*
 * Shows goods-bonus pages on separate canvases, one at a time. Init gives each GoodsBonus its icon
 * type from goodsTypeList at the same index, the current oshimen's name sprite and the combo
 * sprites. SetChangeEvent must run after that to pass in the popup window and wire the arrow
 * buttons. The code treats canvases and bonus lists as paired by index.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class MyRoomBonusPopup : MonoBehaviour {

  [SerializeField] private Button RightButton;
  [SerializeField] private Button LeftButton;

  [SerializeField] private Canvas[] goodsBonusCanvas;
  [SerializeField] private GoodsBonus[] goodsBonusList;
  [SerializeField] private Icon.IconType[] goodsTypeList;
  [SerializeField] private Sprite[] charaNameImgList;
  [SerializeField] private Sprite[] comboCountList;

  private Sprite oshimenSpr;
  /// <summary>
  /// Starts at 0, so canvas 0 is treated as the page shown first.
  /// </summary>
  private int currentPageIndex;

  public void Init () {
    // The name sprite array is indexed by oshimen value minus 1, so value 1 uses the first sprite.
    oshimenSpr = charaNameImgList[(int)SingletonClass<GameData>.Instance.UserData.OshimenType - 1];
    for (int i = 0; i < goodsBonusList.Length; i++) {
      Icon.IconType curr = goodsTypeList[i];
      goodsBonusList[i].Init ((int)(curr), oshimenSpr, comboCountList);
    }
  }

  public void SetChangeEvent (PopupWindow window) {

    for (int i = 0; i < goodsBonusList.Length; i++) {
      goodsBonusList[i].SetWindow (window);
    }

    RightButton.OnClickAsObservable ().Subscribe (x => {
      ChangeCanvas (true);
    }).AddTo (gameObject);

    LeftButton.OnClickAsObservable ().Subscribe (x => {
      ChangeCanvas (false);
    }).AddTo (gameObject);
  }

  private void ChangeCanvas (bool isNext) {
    int beforeIndex = currentPageIndex;
    // Wraps at both ends; for example, with 3 canvases, moving next from index 2 gives 0, and
    // moving back from 0 gives 2.
    int nextIndex = (isNext) ? currentPageIndex + 1 : currentPageIndex - 1;

    if (nextIndex >= goodsBonusCanvas.Length) {
      nextIndex = 0;
    } else if (nextIndex < 0) {
      nextIndex = goodsBonusCanvas.Length - 1;
    }
    // The new page is activated and has its scroll reset and window title set before the old page
    // is hidden.
    goodsBonusCanvas[nextIndex].gameObject.SetActive (true);
    goodsBonusList[nextIndex].ResetScrollValue ();
    goodsBonusList[nextIndex].SetWindowTitle();

    goodsBonusCanvas[beforeIndex].gameObject.SetActive (false);
    currentPageIndex = nextIndex;
  }

}
