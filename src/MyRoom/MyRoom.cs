/*
 * Wires the room top page's four buttons so that each one switches the menu to its own sub-screen,
 * then hands control to the base Init. Each subscription is tied to this GameObject's lifetime via
 * AddTo, so it ends when the object is destroyed rather than when it is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace MyRoom
{
    /// <summary>
    /// ルーム（トップページ）処理
    /// </summary>
    public class MyRoom : MenuObject
    {
        [SerializeField]
        private Button selectButton;                    // おしめん選択ボタン

        [SerializeField]
        private Button itemButton;                      // アイテムボタン

        [SerializeField]
        private Button oshimenLevelButton;                      // おしめんレベルボタン

        [SerializeField]
        private Button statusButton;                    // ステータスボタン

        /// <summary>
        /// 継承しているシーンで使用されている共通項目の初期化
        /// </summary>
        public override void Init(System.Action finished)
        {
            // Subscriptions are added on every call, so calling Init again without destroying the
            // object would add a second handler to each button.
            this.selectButton.OnClickAsObservable()
                .Subscribe(x =>
                {
                    // おしめん選択画面へ移行
                    SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.MyRoomOshimenSelect);
                })
                .AddTo(this.gameObject);

            this.itemButton.OnClickAsObservable()
                .Subscribe(x =>
                {
                    // アイテム画面へ移行
                    SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.MyRoomItem);
                })
                .AddTo(this.gameObject);

            this.oshimenLevelButton.OnClickAsObservable()
                .Subscribe(x =>
                {
                    // おしめんレベル画面へ移行
                    SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.MyRoomOshimenLevel);
                })
                .AddTo(this.gameObject);

            this.statusButton.OnClickAsObservable()
                .Subscribe(x =>
                {
                    // ステータス画面へ移行
                    SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.MyRoomStatus);
                })
                .AddTo(this.gameObject);

            // 基底処理の実行
            base.Init(finished);
        }
    }
}
