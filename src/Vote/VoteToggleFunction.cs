/*
 * A selectable character button with three states. In Active a click flips isOn, in Cover a click
 * leaves isOn alone and calls OnCoverDel, and Disable blocks the button and clears the selection.
 * A click sets isEnableChange, and a per-frame watch on isOn then runs the Filter delegate, which
 * may accept or reject the change, before updating the check mark. Reset clears both delegates, so
 * they must be set again after it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Vote
{
    //=================================================================
    /// <summary>
    /// 投票用の画像系項目用
    /// </summary>
    //=================================================================
    public class VoteToggleFunction : MonoBehaviour
    {
        [SerializeField] Button button = null;              //ボタン部
        /// <summary>
        /// Serialized, so a starting value can be set in the inspector; Disable and Reset force it
        /// to false.
        /// </summary>
        [SerializeField] bool isOn = false;                 //選択フラグ
        [SerializeField] Image coverImage = null;           //邪魔をしてボタンをブロックするようのイメージ
        [SerializeField] Image onImage = null;              //選択した場合にチェックマーク用イメージ

        public bool IsOn { get { return isOn; } }           //Get取得用

        public enum ToggleState
        {
            Active,
            Disable,
            Cover
        };

        /// <summary>
        /// 選択出来る状態かフィルター用
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public delegate bool FilterDel(bool flag);

        /// <summary>
        /// Checked by both click handlers, so a click acts only in Active or Cover; Disable also
        /// makes the button non-interactable.
        /// </summary>
        ToggleState state = ToggleState.Active;         //ボタンのステータス
        /// <summary>
        /// Receives the proposed isOn value and returns the value to keep, so returning false turns
        /// a new selection back off.
        /// </summary>
        FilterDel filterDel = null;                     //選択出来る状態かフィルター用

        Action onCoverDel = null;                       //Coverボタンを押したときの処理

        //表示更新の為に必要
        bool isEnableChange = false;

        public FilterDel Filter
        {
            set { filterDel = value; }
        }

        public Action OnCoverDel
        {
            set { onCoverDel = value; }
        }

        void Start()
        {
            //押したときの処理
            button.OnClickAsObservable().Where(_ => state == ToggleState.Active).Subscribe(_ =>
            {
                // Flipping isOn alone does not refresh the check mark; isEnableChange lets the
                // watcher below act on this change.
                isOn = !isOn;
                isEnableChange = true;
            }).AddTo(gameObject);

            //Coverボタン
            button.OnClickAsObservable().Where(_ => state == ToggleState.Cover).Subscribe(_ =>
            {
                if(onCoverDel != null)
                {
                    onCoverDel();
                }
            }).AddTo(gameObject);

            //onボタンの表示
            this.ObserveEveryValueChanged(_ => isOn).Where(_=> isEnableChange).Subscribe(flag =>
                {
                    // Clears isEnableChange only when a filter is set; without one the flag stays
                    // true, and every later change of isOn also updates the mark. For example,
                    // isOn false becomes true on a click, the filter returns false, isOn goes back
                    // to false and the mark stays hidden.
                    if (filterDel != null)
                    {
                        isOn = filterDel(flag);
                        isEnableChange = false;
                    }

                    if (isOn)
                    {
                        onImage.gameObject.SetActive(true);
                    }
                    else
                    {
                        onImage.gameObject.SetActive(false);
                    }

                }).AddTo(gameObject);
        }

        /// <summary>
        /// ボタンのステータス切り替え
        /// </summary>
        /// <param name="state"></param>
        public void SetState(ToggleState state)
        {
            this.state = state;
            // Interactable is restored first, so Active and Cover undo an earlier Disable.
            button.interactable = true;
            switch (state)
            {
                //通常状態
                case ToggleState.Active:
                    SetCoverState(false);
                    break;

                //常に表示の邪魔をする
                case ToggleState.Cover:
                    SetCoverState(true);
                    break;

                //CoverのカバーOFFでボタンを非アクティブに
                case ToggleState.Disable:
                    SetCoverState(true);
                    button.interactable = false;
                    // Clears the selection and the mark directly, because the isOn watcher ignores
                    // a change while isEnableChange is false.
                    isOn = false;
                    onImage.gameObject.SetActive(false);
                    break;
            }
            return;
        }

        /// <summary>
        /// 邪魔するの有効無効切り替え
        /// </summary>
        /// <param name="isActive"></param>
        void SetCoverState(bool isActive)
        {
            coverImage.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// セルビューの間引きで再利用のため初期化
        /// </summary>
        public void Reset()
        {
            // Leaves the component Active with no selection and no delegates; callers must set
            // Filter and OnCoverDel again.
            filterDel = null;
            onCoverDel = null;
            isEnableChange = false;

            isOn = false;
            onImage.gameObject.SetActive(false);

            SetState(ToggleState.Active);
        }
    }
}
