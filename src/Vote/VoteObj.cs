/*
 * Drives the voting screen for one vote event. SetVoteData loads a VoteData record, reads the held
 * ticket count from HavePointDict, and sets up the selection toggles, banner, period images and
 * date text, while Start wires the buttons. CalVotePoint keeps the chosen vote count between 1 and
 * the smaller of the held count and 99. ChangePointExe and a per-frame check decide when the arrow
 * buttons and the vote button can be used. Casting a vote and opening the history and result
 * popups each run a network command and update the UI in its completion callback, so HavePointDict
 * should be filled before SetVoteData is called.
 */
using System;
using System.Collections.Generic;
using VELBEVEX;
using VELBEVEX.Network;
using UnityEngine;
using UnityEngine.UI;
using UniLinq;
using UniRx;
using UniRx.Triggers;
using UniRxExtension;


namespace Vote
{
    //=================================================================
    /// <summary>
    /// 投票オブジェクト管理用スクリプト
    /// </summary>
    //=================================================================
    public class VoteObj : MonoBehaviour
    {
        [SerializeField] Text openDateText = null;                      //募集日
        [SerializeField] Button voteButton = null;                      //投票ボタン
        [SerializeField] VoteToggleFunction[] toggleFunctions = null;                       //選択用ボタン

        [SerializeField] Button voteArrawPlusButton = null;             //票数変更(＋)
        [SerializeField] Button voteArrawMinusButton = null;            //票数変更(－)
        [SerializeField] Text havePointNum = null;                      //所持票数
        [SerializeField] Text votePointNum = null;                      //投票票数

        [SerializeField] Button voteRuleButton = null;                  //投票合計確認ボタン
        [SerializeField] Button voteSituationButton = null;             //投票状況確認ボタン
        [SerializeField] Button selectionUnitListButton = null;         //選考外組み合わせ一覧ボタン
        [SerializeField] Button bannerButton = null;                    //バナーボタン

        [SerializeField] VoteToggleFunctionManager toggleFunctionManager = null;                       //選択用ボタンマネージャー

        [SerializeField] VoteConfirmationPopup voteConfirmationPopup = null;                    //投票前確認ポップアップ
        [SerializeField] VoteInfoPopup voteInfoPopup = null;                                    //投票合計ポップアップ
        [SerializeField] VoteResultPopup voteResultPopup = null;                                //投票結果ポップアップ
        [SerializeField] VoteSelectionUnitList voteSelectionPopup = null;                       //選考外組み合わせ一覧ポップアップ
        [SerializeField] VoteSituationList voteSituationPopup = null;                           //投票状況ポップアップ

        [SerializeField] GameObject votePeriodEndImages = null;         //投票結果待ち・終了後表示用画像
        [SerializeField] GameObject votePeriodEndText = null;           //投票結果待ち・終了後表示用テキスト

        [SerializeField] GameObject votePeriodWaitText = null;          //終了前に使う画像のみ表示する用のテキスト
        [SerializeField] RawImage bannerImage = null;                   //投票キャンペーン時に表示する画像
        [SerializeField] Image ticketIcon = null;                       //投票券のアイコン

        /// <summary>
        /// Null until SetVoteData runs; the per-frame check keeps the vote button disabled while it
        /// is null.
        /// </summary>
        VoteData voteData;                                              //VoteData

        /// <summary>
        /// Number of tickets to spend on the next vote; CalVotePoint keeps it at voteMinNum or
        /// above, but SetVoteData or Vote set it to 0 when no tickets are held.
        /// </summary>
        int votePoint;                                                  //投票ポイント
        /// <summary>
        /// Tickets held for the current vote item, taken from HavePointDict in SetVoteData and
        /// replaced by the server count after a successful vote.
        /// </summary>
        int havePoint;                                                  //所持ポイント
        /// <summary>
        /// Only 1 enables voting; 2 and above show the period-end images, and 3 also enables the
        /// banner button and its second texture.
        /// </summary>
        int openType;                                                   //表示タイプ 1.投票可 2.投票期間外 3.投票キャンペーン

        /// <summary>
        /// Ticket counts keyed by vote item id; SetVoteData only reads keys that exist, and Vote
        /// only overwrites existing keys and never adds one.
        /// </summary>
        Dictionary<int, int> havePointDict = new Dictionary<int, int>();

        /// <summary>
        /// The votePoint watcher created by ChangePointExe; it is disposed and replaced on each
        /// call and in OnDestroy, since it is not tied to the GameObject with AddTo.
        /// </summary>
        IDisposable changeStream;                   //投票数変更時のストリーム

        /// <summary>
        /// Lower and upper bounds used by CalVotePoint and ChangePointExe; the upper bound applies
        /// even when more tickets are held.
        /// </summary>
        readonly int voteMinNum = 1;                //投票下限
        readonly int voteMaxNum = 99;               //投票上限

        public Dictionary<int, int> HavePointDict
        {
            set { havePointDict = value; }
            get { return havePointDict; }
        }

        void Start()
        {
            // Press-and-hold repeat timing: the first repeat waits 1 second, and each further
            // repeat shortens the wait by 0.2 down to a floor of 0.05, giving waits of about 1,
            // 0.8, 0.6, 0.4, 0.2 and then 0.05 seconds.
            float intervalInit = 1;
            float intervalMax = 0.05f;
            float intervalMinusVal = -0.2f;
            float interval = intervalInit;

            // Timer and interval are captured locals shared by both arrow buttons, so releasing
            // either button resets the repeat timing for both.
            float timer = 0;

            //変更(-)ボタン
            voteArrawMinusButton.OnClickAsObservable().Subscribe(_ =>
            {
                // A single click steps by one and refreshes the label right away.
                CalVotePoint(-1);
                votePointNum.text = votePoint.ToString();
            }).AddTo(gameObject);

            // Adds a hold trigger at runtime so a held button keeps stepping; the Where filter
            // stops stepping once ChangePointExe disables the button at a bound.
            ObservableKeepPointerDownTrigger pointerDOwntrigger = voteArrawMinusButton.gameObject.AddComponent<ObservableKeepPointerDownTrigger>();

            pointerDOwntrigger.OnPointerDownAsObservable().Where(_ => voteArrawMinusButton.interactable).Subscribe(time =>
            {
                // Each emission adds the frame time, and a step fires only once the accumulated
                // time passes the current interval, after which the timer restarts from zero.
                timer += Time.deltaTime;

                if (timer > interval)
                {
                    CalVotePoint(-1);

                    timer = 0;

                    // Shortens the wait before the next repeat; Mathf.Max keeps it from going
                    // under intervalMax.
                    interval += intervalMinusVal;
                    interval = Mathf.Max(interval, intervalMax);
                }

                votePointNum.text = votePoint.ToString();

            }).AddTo(gameObject);

            // Releasing restores the initial 1 second wait, so the next hold starts slow again.
            pointerDOwntrigger.OnPointerUpAsObservable().Subscribe(_ =>
            {
                timer = 0;
                interval = intervalInit;
            }).AddTo(gameObject);

            //変更(+)ボタン
            voteArrawPlusButton.OnClickAsObservable().Subscribe(_ =>
            {
                CalVotePoint(1);
                votePointNum.text = votePoint.ToString();
            }).AddTo(gameObject);

            // Same hold logic as the minus button, stepping upward.
            ObservableKeepPointerDownTrigger pointerUptrigger = voteArrawPlusButton.gameObject.AddComponent<ObservableKeepPointerDownTrigger>();

            pointerUptrigger.OnPointerDownAsObservable().Where(_ => voteArrawPlusButton.interactable).Subscribe(time =>
            {
                timer += Time.deltaTime;

                if (timer > interval)
                {
                    CalVotePoint(1);

                    timer = 0;

                    interval += intervalMinusVal;
                    interval = Mathf.Max(interval, intervalMax);
                }

                votePointNum.text = votePoint.ToString();

            }).AddTo(gameObject);

            pointerUptrigger.OnPointerUpAsObservable().Subscribe(_ =>
            {
                timer = 0;
                interval = intervalInit;
            }).AddTo(gameObject);

            //投票ボタン
            voteButton.OnClickAsObservable().Subscribe(_ =>
            {
                OpenVotePopup();

            }).AddTo(gameObject);

            //毎フレームチェックする
            this.UpdateAsObservable().Subscribe(_ =>
            {
                // Polled every frame, so the button follows the selection count in
                // toggleFunctionManager and the held tickets as they change.
                if (voteData == null || openType != 1)
                {
                    // Outside the votable type, or before SetVoteData, voting stays off whatever
                    // the selection is.
                    voteButton.interactable = false;
                }
                else
                {
                    //選択枠が上限まで埋まったかつ票数が0でなければ、投票を行えるようにする
                    if (toggleFunctionManager.SelectCounter < voteData.MaxSelectNum || havePoint <= 0)
                    {
                        voteButton.interactable = false;
                    }
                    else
                    {
                        voteButton.interactable = true;
                    }
                }

            });

            //選考外組み合わせ一覧系ポップアップ
            selectionUnitListButton.OnClickAsObservable().Subscribe(_ =>
            {
                OpenVoteSelectionPopup();
            }).AddTo(gameObject);

            voteSituationButton.OnClickAsObservable().Subscribe(_ =>
            {
                OpenVoteSituationPopup();
            }).AddTo(gameObject);



            bannerButton.OnClickAsObservable().Subscribe(_ =>
            {
                OpenResultPopup();

            }).AddTo(gameObject);

            //投票ルールボタン
            voteRuleButton.OnClickAsObservable().Subscribe(_=>
            {
                // A fresh popup is created on each click and destroyed when its window closes, so
                // nothing carries over between openings; its body is the Dist string of voteData.
                VoteInfoPopup instance = Instantiate(voteInfoPopup);
                instance.SetText(voteData.Dist);
                PopupWindow popup = PopupWindowManager.OpenCustom(instance.gameObject, () =>
                    {
                        Destroy(instance.gameObject);
                    });
                popup.SetTitleSprite(instance.TitleSprite);

            }).AddTo(gameObject);
        }

        /// <summary>
        /// 各票数データのセット
        /// </summary>
        /// <param name="voteData"></param>
        public void SetVoteData(VoteData voteData)
        {
            // Can be called again for another vote; earlier values are overwritten, and
            // ChangePointExe rebuilds the arrow watcher at the end.
            this.voteData = voteData;

            openType = voteData.OpenType;
            // If the item id is absent, havePoint keeps the value it had before this call.
            if(havePointDict.ContainsKey(this.voteData.ItemId))
            {
                havePoint = havePointDict[this.voteData.ItemId];
            }

            ticketIcon.sprite = voteData.TicketSprite;

            // Starts at 1 when any ticket is held and at 0 when none are: havePoint 5 gives 1, and
            // havePoint 0 gives 0.
            votePoint = Mathf.Min(havePoint,voteMinNum);

            votePointNum.text = votePoint.ToString();
            havePointNum.text = string.Format(TextManager.Get(TextType.Vote.HavePoint), havePoint.ToString());

            // Sets up the toggles with the excluded combinations, their reasons and the number to
            // pick; with no tickets during voting, all toggles are then disabled.
            toggleFunctionManager.Init(voteData.NgArray, voteData.NgReasonArray, voteData.MaxSelectNum);
            if(havePoint <= 0 && openType == 1)
            {
                toggleFunctionManager.SetAllToggleFunctionState(VoteToggleFunction.ToggleState.Disable);
            }

            // Only the campaign type (3) enables the result banner and uses BGTexB; every other
            // type shows BGTexA.
            bannerButton.interactable = openType == 3;

            bannerImage.texture = openType == 3 ? voteData.BGTexB : voteData.BGTexA;

            // Types 2 and above show the period-end images and text; the waiting text shows only
            // for type 2.
            votePeriodEndImages.SetActive(openType >= 2);
            votePeriodEndText.SetActive(openType >= 2);
            votePeriodWaitText.SetActive(openType == 2);

            // DateTime.Parse reads the strings with the current culture and throws if it cannot
            // parse them.
            System.DateTime start = System.DateTime.Parse(voteData.StartTime);
            System.DateTime end = System.DateTime.Parse(voteData.EndTime);

            // Formatting with the ja-JP culture makes "ddd" give the Japanese short weekday name,
            // so the text shows the start date and weekday, the end date and weekday, and the end
            // time.
            System.Globalization.CultureInfo japanCulture = new System.Globalization.CultureInfo("ja-jp");

            string openDateStr = string.Format(
                TextManager.Get(TextType.Vote.Held),
                start.ToString("MM/dd", japanCulture) + "(" + start.ToString("ddd", japanCulture) + ")",
                end.ToString("MM/dd", japanCulture) + "(" + end.ToString("ddd", japanCulture) + ")",
                end.ToString("HH: mm", japanCulture)
                );

            openDateText.text = openDateStr;

            // Runs last, after havePoint and openType are set, because it decides from them
            // whether the arrows can be used.
            ChangePointExe();
        }

        /// <summary>
        /// 票数変更
        /// </summary>
        /// <param name="val">変更度合い</param>
        void CalVotePoint(int val)
        {
            // Clamps in order: first to the held tickets, then to voteMaxNum, then up to
            // voteMinNum, so the floor wins. With votePoint 3, havePoint 3 and val +1, 4 becomes
            // 3. With votePoint 99, havePoint 150 and val +1, 100 becomes 99. With votePoint 1 and
            // val -1, 0 becomes 1.
            int value = votePoint;
            value += val;

            if (value > havePoint)
            {
                value = havePoint;
            }

            //規則ポップアップによれば99が上限となったため、最大票数を制限する。
            value = Mathf.Min(value, voteMaxNum);

            if (value < voteMinNum)
            {
                value = voteMinNum;
            }

            votePoint = value;
        }

        /// <summary>
        /// 投票ポップアップ開く
        /// </summary>
        void OpenVotePopup()
        {
            // The confirmation shows only the first MaxSelectNum selected ids, while the full
            // selected array is passed on to Vote.
            VoteConfirmationPopup instance = Instantiate(voteConfirmationPopup);
            int[] charaIdArray = toggleFunctionManager.GetSelectIdArray();

            int[] charaIds = charaIdArray.Take(voteData.MaxSelectNum).ToArray();

            instance.SetChara(charaIds);
            instance.SetVoteNum(votePoint);
            // The first callback casts the vote on confirm and the second destroys the popup
            // object on cancel; buttons 0 and 1 then get the decision and cancel sprites from the
            // popup instance.
            PopupWindow popup = PopupWindowManager.OpenCustom(instance.gameObject, () =>
                {
                    Vote(charaIdArray);
                    Destroy(instance);
                },
                () =>
                {
                    Destroy(instance.gameObject);
                }, buttonSpriteType:PopupWindow.ButtonSpriteType.Selection);
            popup.SetTitleSprite(instance.TitleSprite);

            popup.SetButtonSprite(0, PopupWindow.ButtonSingleSpriteType.Decision, instance.DecideSprite);
            popup.SetButtonSprite(1, PopupWindow.ButtonSingleSpriteType.No, instance.CancelSprite);
        }

        /// <summary>
        /// 投票処理
        /// </summary>
        /// <param name="charaIdArray"></param>
        void Vote(int[] charaIdArray)
        {
            // Filled by SucceededEvent; the completion callback reads it only when err is null.
            NwDataVoteCast.OutParameter resultOut = null;

            // Sends the asset id, the first two selected ids, the chosen count and the held count.
            NwCmdVoteCast cmd = new NwCmdVoteCast(voteData.AssetId, charaIdArray[0], charaIdArray[1], votePoint, havePoint);
            cmd.SucceededEvent = (NwDataVoteCast.OutParameter data) =>
            {
                resultOut = data;
            };

            NetworkManager.ExecCmd(cmd, (err) =>
            {
                if (err == null)
                {
                    // The server count replaces the local one, and the dictionary is updated only
                    // if it already holds this item id.
                    if(havePointDict.ContainsKey(voteData.ItemId))
                    {
                        havePointDict[voteData.ItemId] = resultOut.vote_item_count;
                    }

                    havePoint = resultOut.vote_item_count;
                    // Same rule as SetVoteData: 1 if tickets remain, 0 otherwise.
                    votePoint = Mathf.Min(resultOut.vote_item_count,voteMinNum);

                    if (havePoint <= 0 && openType == 1)
                    {
                        toggleFunctionManager.SetAllToggleFunctionState(VoteToggleFunction.ToggleState.Disable);
                    }

                    votePointNum.text = votePoint.ToString();
                    havePointNum.text = string.Format(TextManager.Get(TextType.Vote.HavePoint), havePoint.ToString());

                    //投票成功~ポップアップ
                    PopupWindowManager.Open(TextManager.Get(TextType.Vote.VoteSuccess),buttonSpriteType:PopupWindow.ButtonSpriteType.Close,sizeType:PopupWindow.SizeType.Small);
                }
                else
                {
                    // Errors go to NwErrorProcess with an empty follow-up, and the counts stay
                    // unchanged.
                    NwErrorProcess.Analyze(err, () => { });
                }
            });
        }

        /// <summary>
        /// 選考外組み合わせ表用ポップアップ表示
        /// </summary>
        void OpenVoteSelectionPopup()
        {
            VoteSelectionUnitList list = Instantiate(voteSelectionPopup);

            // Stays true unless at least one entry is flagged for display, so the empty message
            // also shows when entries exist but none are flagged.
            bool zeroFlag = true;

            if (voteData.NgArray == null || voteData.NgArray.Length == 0)
            {
                list.SetActiveZeroTextObj(true);
            }
            else
            {
                // NgArray, IsNgPopupShowArray and NgReasonArray are read with the same index, so
                // they are expected to have equal lengths.
                for (int i = 0; i < voteData.NgArray.Length;i++)
                {
                    if(voteData.IsNgPopupShowArray[i])
                    {
                        list.AddItem(voteData.NgArray[i].ToIntArray(), voteData.NgReasonArray[i]);
                        zeroFlag = false;
                    }
                }
            }

            if (zeroFlag)
            {
                list.SetActiveZeroTextObj(true);
            }

            PopupWindow popup = PopupWindowManager.OpenCustom(list.gameObject, () =>
                {
                    Destroy(list.gameObject);
                });

            popup.SetTitleSprite(list.TitleSprite);
        }

        /// <summary>
        /// 投票状況表用ポップアップ
        /// </summary>
        void OpenVoteSituationPopup()
        {
            // Filled by SucceededEvent and read only in the success branch.
            NwDataVoteHistory.OutParameter history = null;
            NwCmdVoteHistory cmd = new NwCmdVoteHistory(voteData.AssetId);
            cmd.SucceededEvent = (NwDataVoteHistory.OutParameter data) =>
            {
                history = data;
            };
            
            NetworkManager.ExecCmd(cmd, (err) =>
            {
                if (err == null)
                {
                    // The popup is built only after the history arrives, so nothing opens on a
                    // network error.
                    VoteSituationList situation = Instantiate(voteSituationPopup);

                    if (history.vote_history_list == null || history.vote_history_list.Length == 0)
                    {
                        // The second argument picks the empty message for a vote that is still
                        // open or for one that has finished.
                        situation.SetActiveZeroTextObj(true,voteData.OpenType == 1);
                    }
                    else
                    {
                        for (int i = 0; i < history.vote_history_list.Length; i++)
                        {
                            situation.AddItem(history.vote_history_list[i].unit_id_list.ToIntArray(), history.vote_history_list[i].vote_count);
                        }
                    }

                    PopupWindow popup = PopupWindowManager.OpenCustom(situation.gameObject, () =>
                    {
                        Destroy(situation.gameObject);
                    });
                    popup.SetTitleSprite(situation.TitleSprite);
                }
                else
                {
                    NwErrorProcess.Analyze(err, () => { });
                }
            });
        }

        /// <summary>
        /// 投票結果表ポップアップ
        /// </summary>
        void OpenResultPopup()
        {
            // Filled by SucceededEvent and read only in the success branch.
            NwDataVoteResult.OutParameter result = null;

            NwCmdVoteResult cmd = new NwCmdVoteResult(voteData.AssetId);
            cmd.SucceededEvent = (NwDataVoteResult.OutParameter data) =>
            {
                result = data;
            };
            
            NetworkManager.ExecCmd(cmd, (err) =>
            {
                if (err == null)
                {
                    VoteResultPopup resultPopup = Instantiate(voteResultPopup);

                    // Reads the first three entries of the result list as ranks 1 to 3;
                    // SetRankData skips a rank whose id list is null or empty.
                    int[] rank1CharaIds = result.vote_result_list[0].unit_id_list.ToIntArray();
                    int[] rank2CharaIds = result.vote_result_list[1].unit_id_list.ToIntArray();
                    int[] rank3CharaIds = result.vote_result_list[2].unit_id_list.ToIntArray();

                    resultPopup.SetRankData(1, rank1CharaIds, result.vote_result_list[0].vote_count);
                    resultPopup.SetRankData(2, rank2CharaIds, result.vote_result_list[1].vote_count);
                    resultPopup.SetRankData(3, rank3CharaIds, result.vote_result_list[2].vote_count);

                    PopupWindow popup = PopupWindowManager.OpenCustom(resultPopup.gameObject, () =>
                        {
                            Destroy(resultPopup.gameObject);
                        });

                    popup.SetTitleSprite(resultPopup.TitleSprite);
                }
                else
                {
                    NwErrorProcess.Analyze(err, () => { });
                }
            });
        }

        /// <summary>
        /// 所持ポイントが変わっても動くように
        /// </summary>
        void ChangePointExe()
        {
            // Disposes the previous watcher, so repeated SetVoteData calls leave a single
            // subscription.
            if (changeStream != null)
            {
                changeStream.Dispose();
                changeStream = null;
            }

            // No tickets, no data, or a non-votable type disables both arrows and creates no
            // watcher.
            if (havePoint == 0 || voteData == null || openType != 1)
            {
                voteArrawMinusButton.interactable = false;
                voteArrawPlusButton.interactable = false;
            }
            else
            {
                // ObserveEveryValueChanged emits the current value first, so the arrows are set
                // right away and again whenever votePoint changes. With havePoint 3, votePoint 1
                // turns minus off and plus on, and votePoint 3 turns minus on and plus off.
                changeStream = this.ObserveEveryValueChanged(_ => votePoint).Subscribe(
                    point =>
                    {
                        voteArrawMinusButton.interactable = votePoint > voteMinNum;
                        //100票以上は投票できないため
                        int maxPoint = Mathf.Min(havePoint, voteMaxNum);
                        voteArrawPlusButton.interactable = votePoint < maxPoint;
                    }
                    );
            }
        }

        /// <summary>
        /// Disposes the watcher, which is not bound to the GameObject with AddTo.
        /// </summary>
        void OnDestroy()
        {
            if (changeStream != null)
            {
                changeStream.Dispose();
                changeStream = null;
            }
        }
    }
}
