/*
 * Popup whose close, sell and enhance buttons all close it. OnClosed destroys the popup; the sell
 * or enhance button first appends a switch to CardRelease or CardEnhance, so the menu changes
 * after the destroy. SetText forwards a message to textSetController.
 */
using Tutorial;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Gacha
{
    public class CardFullAttention : BasePopUpController
    {
        [SerializeField] Button closeButton;
        [SerializeField] Button moveSellScene;
        [SerializeField] Button moveEnhanceScene;
        [SerializeField] TextSetController textSetController;
        void Start()
        {
            // Assigning here replaces any handler set earlier, so later additions run after the
            // destroy.
            OnClosed = () => { Destroy(gameObject); };
            // Take(1) lets the close button act only once.
            closeButton.OnClickAsObservable().Take(1).Subscribe(_ => { Close(); }).AddTo(gameObject);
            //売却シーンに遷移する場合、OnClosedに処理を追加
            moveSellScene.OnClickAsObservable().Subscribe(_ =>
            {
                OnClosed += () => { SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.CardRelease); };
                Close();
            }).AddTo(gameObject);
            //強化シーンに遷移する場合も、OnClosedに処理を追加
            moveEnhanceScene.OnClickAsObservable().Subscribe(_ =>
            {
                OnClosed += () => { SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.CardEnhance); };
                Close();
            }).AddTo(gameObject);
        }

        /// <summary>
        /// メッセージを変更する場合の処理
        /// </summary>
        /// <param name="message"></param>
        public void SetText(string message)
        {
            textSetController.Set(message);
        }
    }
}
