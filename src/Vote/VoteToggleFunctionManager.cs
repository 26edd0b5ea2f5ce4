/*
 * Manages vote toggles whose ids are their index plus idOffset. Init resets them, links each
 * toggle's cover to the caution popup, stores the NG entries (comma-separated ids) and their
 * reasons, and gives every toggle a Filter. The Filter counts picks against maxSelectNum. After
 * each accepted change, CheckNgList sets all toggles to Cover at the limit and to Active
 * otherwise. One pick short of the limit, it also covers ids paired with the picks in an NG entry.
 * IdOffset must be set before Init, since the callbacks capture it there.
 */
using System;
using UniLinq;
using UnityEngine;

namespace Vote
{
    /// <summary>
    /// 投票でのトグル管理
    /// </summary>
    public class VoteToggleFunctionManager : MonoBehaviour
    {
        [SerializeField] private VoteToggleFunction[] toggleFunctions = null;
        [SerializeField] private int maxSelectNum = 2;
        private int selectCounter;
        private int idOffset = 1;
        private string[] ngArray;
        /// <summary>
        /// Parallel to ngArray: the reason for an entry has the same index.
        /// </summary>
        private string[] ngReasonArray;

        public int MaxSelectNum
        {
            set { maxSelectNum = value; }
        }

        public int SelectCounter
        {
            get { return selectCounter; }
        }

        public int IdOffset
        {
            set { idOffset = value; }
        }

        public void Init(string[] ngArray, string[] ngReasonArray, int maxSelectNum)
        {
            selectCounter = 0;

            // リセット
            for (int i = 0; i < toggleFunctions.Length; i++)
            {
                toggleFunctions[i].Reset();
            }

            // カバーが選択されたらポップアップ開く
            for (int i = 0; i < toggleFunctions.Length; i++)
            {
                // Copied into a local so each callback keeps its own id instead of the final loop
                // value.
                int num = i + idOffset;
                toggleFunctions[i].OnCoverDel = () =>
                {
                    OpenCautionPopup(num);
                };
            }

            this.ngReasonArray = ngReasonArray;
            this.ngArray = ngArray;
            this.maxSelectNum = maxSelectNum;

            // With a single pick allowed, any toggle whose id is among array.StringToInt()'s
            // values starts covered.
            if (maxSelectNum == 1)
            {
                SetupCheckNgSingle(ngArray);
            }

            SetupToggleFunctionDel();
        }

        private void SetupCheckNgSingle(string[] array)
        {
            if (array == null)
            {
                return;
            }

            int[] intArr = array.StringToInt();

            for (int i = 0; i < toggleFunctions.Length; i++)
            {
                int num = i + idOffset;
                bool isCover = (intArr != null) && intArr.Any(val => val == num);

                if (isCover)
                {
                    toggleFunctions[i].SetState(VoteToggleFunction.ToggleState.Cover);
                }
            }
        }

        private void SetupToggleFunctionDel()
        {
            //トグルオン/オフの処理
            for (int i = 0; i < toggleFunctions.Length; i++)
            {
                int idx = i;
                toggleFunctions[i].Filter = (flag) => {

                    // Turning off is always allowed: the counter drops and false comes back.
                    if (!flag)//toggle off on
                    {
                        selectCounter--;
                        CheckNgList(idx, false);
                        return flag;
                    }

                    // Turning on is accepted only below the limit. At the limit the request is
                    // rejected by returning false.
                    if (selectCounter < maxSelectNum)
                    {
                        selectCounter++;
                        CheckNgList(idx);
                        return flag;
                    }

                    return !flag;
                };
            }
        }

        private void CheckNgList(int idx, bool isOn = true)
        {
            // At the limit every unpicked toggle is covered. Below it, all reopen before the NG
            // rules are applied again.
            if (selectCounter == maxSelectNum)
            {
                SetAllToggleFunctionState(VoteToggleFunction.ToggleState.Cover);
            }
            else
            {
                SetAllToggleFunctionState(VoteToggleFunction.ToggleState.Active);
            }

            var selectArray = new int[maxSelectNum];
            int j = 0;

            for (int i = 0; i < toggleFunctions.Length; i++)
            {
                if (toggleFunctions[i].IsOn)
                {
                    // For a turn-off, the toggle at idx is left out even if IsOn still reports
                    // true.
                    if (idx != i || isOn)
                    {
                        selectArray[j] = i + idOffset;
                        toggleFunctions[i].SetState(VoteToggleFunction.ToggleState.Active);
                        j++;
                    }
                }
            }

            //１つ選んでいる状態
            if (selectCounter != maxSelectNum - 1)
            {
                return;
            }

            if (ngArray == null)
            {
                return;
            }

            var selectStringArray = new string[selectArray.Length];
            // The last slot is not filled from the picks; it is set to "," which matches no id in
            // the split entries below.
            for (int i = 0; i < selectArray.Length - 1; i++)
            {
                selectStringArray[i] = selectArray[i].ToString();
            }
            selectStringArray[selectArray.Length - 1] = ",";

            //絞り込んだリストでチェック
            foreach (var val in ngArray
                .Where(str => {
                    // Keeps NG entries that list every picked id as a comma-separated element.
                    // Dropping the picks and commas then leaves the partner id, e.g. "3,5" with 3
                    // picked leaves "5".
                    for (int i = 0; i < selectStringArray.Length - 1; i++)
                    {
                        if (!str.Split(',').Contains(selectStringArray[i]))
                        {
                            return false;
                        }
                    }
                    return true;
                })
                .Select(str => {
                    var ret = str.Split(',').Where(t => !selectStringArray.Contains(t)).ToArray();
                    return string.Concat(ret);
                })
                .ToArray()
            )
            {
                // Each surviving string must parse as a single id.
                int num = int.Parse(val);
                // The partner id is turned into an index by subtracting idOffset.
                num -= idOffset;
                // The partner of the current pick is covered so it cannot be chosen with it.
                toggleFunctions[num].SetState(VoteToggleFunction.ToggleState.Cover);
            }
        }

        public void SetAllToggleFunctionState(VoteToggleFunction.ToggleState state)
        {
            foreach (var func in toggleFunctions)
            {
                func.SetState(state);
            }
        }

        public int[] GetSelectIdArray()
        {
            // Picked ids come first and the unused slots stay 0. With offset 1 and picks at
            // indexes 2 and 4, the result starts 3, 5, 0...
            int[] selectMemberIds = new int[toggleFunctions.Length];
            int j = 0;
            for (int i = 0; i < toggleFunctions.Length; i++)
            {
                if (toggleFunctions[i].IsOn)
                {
                    selectMemberIds[j] = i + idOffset;
                    j++;
                }
            }

            return selectMemberIds;
        }

        private void OpenCautionPopup(int id)
        {
            // Tapping a cover at the limit only shows the max-selection error.
            if (selectCounter >= maxSelectNum)
            {
                PopupWindowManager.Open(
                    VELBEVEX.TextManager.Get(VELBEVEX.TextType.Vote.MaxSelectError),
                    null, null, null,
                    PopupWindow.ButtonSpriteType.Close,
                    PopupWindow.SizeType.Small);
                return;
            }
            // The candidate set is the current picks plus the tapped id. With pick 3 and tap 5 it
            // is {"3","5"}, which matches the entry "3,5".
            var selectArray = GetSelectIdArray();
            selectArray[selectCounter] = id;
            var selectStringArray = new string[selectCounter + 1];
            for (int i = 0; i < selectStringArray.Length; i++)
            {
                selectStringArray[i] = selectArray[i].ToString();
            }

            // Finds the first NG entry that contains every candidate id, and uses its index to
            // pick the reason text.
            int reasonIdx = Array.IndexOf(ngArray, ngArray.FirstOrDefault(str => {
                for (int i = 0; i < selectStringArray.Length; i++)
                {
                    if (!str.Split(',').Contains(selectStringArray[i]))
                    {
                        return false;
                    }
                }
                return true;
            }));

            PopupWindowManager.Open(
                ngReasonArray[reasonIdx],
                null, null, null,
                PopupWindow.ButtonSpriteType.Close,
                PopupWindow.SizeType.Small);
        }
    }
}
