/*
 * Presents one card, chosen by the cardId and cardName fields, as a custom tutorial popup. Open
 * builds the card data through the card manager. If its CardA resource is empty, it loads the base
 * data first; a failed load shows a download error whose retry calls Open again. OpenWindow plays
 * a sound and opens this object as a popup window, then places a new icon board under iconTarget
 * and fills in the name text. Closing the window runs the completion callback, which for custom
 * popups is where TutorialManager advances, and then reparents the object under the manager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Card;
using Icon;
using UniRx;

namespace Tutorial
{
    public class TutorialPresent : TutorialCustomPopup
    {
        /// <summary>タイトルスプライト</summary>
        [SerializeField]
        private Sprite titleSprite;

        /// <summary>アイテム名のテキスト</summary>
        [SerializeField]
        private Text itemNameText;

        /// <summary>アイコンボードカスタムのターゲット</summary>
        [SerializeField]
        private Transform iconTarget;

        /// <summary>アイコンボードカスタムのオブジェクト</summary>
        [SerializeField]
        private IconBoard iconBoard;

        /// <summary>カードのID</summary>
        [SerializeField]
        private string cardId;

        /// <summary>カード名</summary>
        [SerializeField]
        private string cardName;

        /// <summary>
        /// 開く
        /// </summary>
        /// <param name="completedEvent">終了後のイベント</param>
        public override void Open(Scenario scenario, Action completedEvent)
        {
            var newCardData = new CardOverAllData();
            newCardData.SetValueData(SingletonClass<CardDataManager>.Instance.GetCardData(cardId));
            if (newCardData != null)
            {
                // When the CardA resource is already present, the window opens at once with no
                // load.
                if (!newCardData.Resource.IsEmpty(CardDataType.CardA, false))
                {
                    OpenWindow(newCardData, completedEvent);
                }
                else
                {
                    SingletonClass<CardDataManager>.Instance.LoadBaseData(newCardData, (bool isSucceeded) =>
                    {
                        if (isSucceeded)
                        {
                            OpenWindow(newCardData, completedEvent);
                        }
                        else
                        {
                            //読み込み失敗(アセット入手失敗)
                            PopupWindowManager.Error(SystemErrorType.DownloadAsset, () =>
                            {
                                // A retry runs Open again with the same arguments, so the card
                                // data is rebuilt and the load is tried again.
                                Open(scenario, completedEvent);
                            }, PopupWindow.SizeType.Small);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// ウィンドウを開く
        /// </summary>
        private void OpenWindow(CardOverAllData cardData, Action completedEvent)
        {
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_carddass_06);
            // This close callback is the only place completedEvent runs, so the tutorial step
            // advances only after the user closes the window.
            var window = PopupWindowManager.OpenCustom(gameObject, () =>
            {
                completedEvent.Invoke();
                transform.SetParent(SingletonMonoBehaviour<TutorialManager>.Instance.transform);
            }, null, null, PopupWindow.ButtonSpriteType.Close);
            window.SetTitleSprite(titleSprite);
            // Each OpenWindow makes a new icon board; zero local position and unit scale put it at
            // iconTarget's origin at its own size.
            var icon = Instantiate(iconBoard);
            icon.transform.SetParent(iconTarget);
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = Vector3.one;
            icon.SetCardData(cardId);
            itemNameText.text = cardName;
        }
    }
}
