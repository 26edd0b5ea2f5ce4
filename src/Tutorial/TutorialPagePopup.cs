/*
 * Shows a paged popup for a tutorial step. Open wraps this object in a custom popup window, adds
 * the title sprite when the scenario asks for one, loads the scenario's pages and starts at the
 * first page. The left and right buttons, subscribed once in Start, move the shared currentPage
 * index and redraw through UpdateUI. UpdateUI hides left on the first page, and hides right and
 * shows close on the last page. Closing runs the completion callback and then reparents this
 * object under the tutorial manager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

namespace Tutorial
{
    public class TutorialPagePopup : MonoBehaviour
    {
        /// <summary>タイトルのスプライト</summary>
        [SerializeField]
        private Sprite titleSprite;
    
        /// <summary>イメージのターゲット</summary>
        [SerializeField]
        private Transform imageTarget;

        /// <summary>イメージ</summary>
        [SerializeField]
        private RawImage image;

        /// <summary>メッセージテキスト</summary>
        [SerializeField]
        private Text messageText;

        /// <summary>左ボタン</summary>
        [SerializeField]
        private Button leftButton;

        /// <summary>右ボタン</summary>
        [SerializeField]
        private Button rightButton;

        /// <summary>閉じるボタン</summary>
        [SerializeField]
        private Button closeButton;

        /// <summary>ページのデータ</summary>
        private PageData[] pageDatas;

        /// <summary>現在のページ</summary>
        private int currentPage;

        // Unity Events //
        private void Start()
        {
            // UpdateUI hides each arrow at its end, so while only these buttons change it, the
            // index stays between 0 and pageDatas.Length - 1.
            leftButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    currentPage--;
                    UpdateUI();
                })
                .AddTo(gameObject);
            rightButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    currentPage++;
                    UpdateUI();
                })
                .AddTo(gameObject);
        }

        public void Open(Scenario scenario, Action completedEvent)
        {
            var window = PopupWindowManager.OpenCustom(gameObject, null, null, null,
                PopupWindow.ButtonSpriteType.Close);
            if (scenario.IsExistTitle)
            {
                window.SetTitleSprite(titleSprite);
            }
            // Take(1) lets each Open's close handler fire only once; a later Open subscribes a
            // fresh one.
            closeButton.OnClickAsObservable()
                .Take(1)
                .Subscribe(_ =>
                {
                    window.Close(() => {
                        completedEvent.Invoke();
                        // Once the window has closed, the popup object goes back under the
                        // manager's transform, after completedEvent has already run.
                        transform.SetParent(SingletonMonoBehaviour<TutorialManager>.Instance.transform);
                    });
                })
                .AddTo(gameObject);
            pageDatas = scenario.PageDatas;
            // Every Open starts again from the first page, whatever page the last session ended
            // on.
            currentPage = 0;
            UpdateUI();
        }

        private void UpdateUI()
        {
            messageText.text = pageDatas[currentPage].Message;
            image.texture = pageDatas[currentPage].Image;
            image.SetNativeSize();
            var rt = image.gameObject.GetComponent<RectTransform>();
            // SetNativeSize matches the texture's pixel size, and then only the width is halved; a
            // 512x256 texture ends up 256x256.
            rt.sizeDelta = new Vector2(rt.sizeDelta.x * 0.5f, rt.sizeDelta.y);
            leftButton.gameObject.SetActive(currentPage != 0);
            // With three pages, page 0 shows only right, page 1 shows left and right, and page 2
            // shows left and close; with a single page, both arrows hide and close shows at once.
            rightButton.gameObject.SetActive(currentPage != pageDatas.Length - 1);
            closeButton.gameObject.SetActive(currentPage == pageDatas.Length - 1);
        }
    }
}
