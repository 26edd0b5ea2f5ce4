/*
 * Drives one numbered page button: it shows the on sprite for the current page and forwards a
 * click only when its page is not already current. ScenarioEventList calls InitButton for each
 * existing page and later swaps sprites through SetOnSprite and SetOffSprite when the page
 * changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Scenario
{
    public class ScenarioEventPageButton : MonoBehaviour
    {
        #region メンバ変数

        [SerializeField]
        private Button button;
        [SerializeField]
        private Image image;

        [SerializeField]
        private Sprite onSprite;
        [SerializeField]
        private Sprite offSprite;

        #endregion

        #region メソッド

        /// <summary>
        /// ボタンを初期化する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="clickEvent">クリックイベント</param>
        public void InitButton(int index, Action clickEvent)
        {
            //現在のページなら
            if (index + 1 == ScenarioEventList.CurrentPage)
            {
                // index is 0-based and CurrentPage 1-based. A button for any other page keeps the
                // sprite set in its prefab.
                image.sprite = onSprite;
            }

            button.gameObject.SetActive(true);
            button.OnClickAsObservable()
                .Where(_ =>
                {
                    // CurrentPage is read at click time, so whichever button matches the page now
                    // shown ignores clicks.
                    return (index + 1) != ScenarioEventList.CurrentPage;
                })
                .Subscribe(_ =>
                {
                    clickEvent();
                })
                .AddTo(this.gameObject);
        }

        /// <summary>
        /// オンスプライトをセットする
        /// </summary>
        public void SetOnSprite()
        {
            image.sprite = onSprite;
        }

        /// <summary>
        /// オフスプライトをセットする
        /// </summary>
        public void SetOffSprite()
        {
            image.sprite = offSprite;
        }

        #endregion
    }
}
