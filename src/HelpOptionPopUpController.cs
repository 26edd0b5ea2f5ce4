/*
 * Drives a three-level help browser inside the option popup: level-one headings, their level-two
 * headings, and a detail text, all read from the rows of a HelpItemList. A row with a non-empty
 * Head1 starts a group, and the following rows belong to it up to the next different non-empty
 * Head1. Each non-empty Head2 in a group becomes a level-two entry, and the row after a heading
 * row supplies its Description. Create stores the data and builds the level-one list. Buttons
 * wired in Awake and in the list items move between levels through SetScrollViewType, which plays
 * In on the new view and Out on the old one.
 */
using CRI.Adx2;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ヘルプオプションポップアップ.
/// </summary>
public class HelpOptionPopUpController : BaseOptionPopUpController
{
    /// <summary>
    /// スクロールする要素
    /// </summary>
    private enum ScrollViewType
    {
        /// <summary>
        /// なし
        /// </summary>
        None,

        /// <summary>
        /// head1
        /// </summary>
        Head1,

        /// <summary>
        /// head2
        /// </summary>
        Head2,

        /// <summary>
        /// 詳細
        /// </summary>
        Detail,
    }

    /// <summary>
    /// タイトル画像.
    /// </summary>
    [SerializeField]
    private Sprite titleSprite;

    /// <summary>
    /// 終了ボタン
    /// </summary>
    [SerializeField]
    private Button stopButton;

    /// <summary>
    /// 戻るボタン head1
    /// </summary>
    [SerializeField]
    private Button returnHead1Button;

    /// <summary>
    /// 戻るボタン head2
    /// </summary>
    [SerializeField]
    private Button returnHead2Button;

    /// <summary>
    /// テキスト head1
    /// </summary>
    [SerializeField]
    private Text head1Text;

    /// <summary>
    /// テキスト head2
    /// </summary>
    [SerializeField]
    private Text head2Text;

    /// <summary>
    /// description
    /// </summary>
    [SerializeField]
    private Text descriptionText;

    /// <summary>
    /// description
    /// </summary>
    [SerializeField]
    private Text textDetail;

    /// <summary>
    /// head1 コンテンツ
    /// </summary>
    [SerializeField]
    private GameObject head1ContentBase;

    /// <summary>
    /// head2 コンテンツ
    /// </summary>
    [SerializeField]
    private GameObject head2ContentBase;

    /// <summary>
    /// description
    /// </summary>
    [SerializeField]
    private GameObject detailContentBase;

    /// <summary>
    /// head1 スクロール
    /// </summary>
    [SerializeField]
    private GameObject head1ScrollViewRoot;

    /// <summary>
    /// head2 スクロール
    /// </summary>
    [SerializeField]
    private ScrollRect head2ScrollViewRoot;

    /// <summary>
    /// description スクロール
    /// </summary>
    [SerializeField]
    private GameObject detailScrollViewRoot;

    /// <summary>
    /// 追加アイテム
    /// </summary>
    [SerializeField]
    private GameObject addItemParts;

    /// <summary>
    /// head1
    /// </summary>
    [SerializeField]
    private GameObject head1Title;

    /// <summary>
    /// head1
    /// </summary>
    [SerializeField]
    private GameObject head2Title;

    /// <summary>
    /// head1
    /// </summary>
    [SerializeField]
    private GameObject descriptionTitle;

    [SerializeField]
    private GameObject head1ToDescriptionTitle;

    /// <summary>
    /// head1 アニメーション.
    /// </summary>
    [SerializeField]
    private Animator head1Animator;

    /// <summary>
    /// head2 アニメーション.
    /// </summary>
    [SerializeField]
    private Animator head2Animator;

    /// <summary>
    /// description アニメーション.
    /// </summary>
    [SerializeField]
    private Animator detailAnimator;

    /// <summary>
    /// リストタイプ
    /// </summary>
    private ScrollViewType oldScrollViewType;

    /// <summary>
    /// ヘルプデータ
    /// </summary>
    private HelpItemList helpData;

    /// <summary>
    /// LV1と詳細だけしかない場合
    /// </summary>
    private bool specialMode;

    /// <summary>
    /// 作成
    /// </summary>
    /// <param name="helpData">ヘルプデータ</param>
    public void Create(HelpItemList helpData)
    {
        // Only the first data passed is kept: later calls ignore the argument and rebuild the
        // level-one list from the stored data.
        if (this.helpData != null)
        {
            this.InitSet();
            return;
        }

        this.helpData = helpData;
        this.InitSet();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void InitSet()
    {
        // Window is the PopupWindow shared through OptionPopUpWindow, so the title and size are
        // reapplied on every build.
        OptionPopUpWindow.Window.SetTitleSprite(this.titleSprite);
        OptionPopUpWindow.Window.SetWindowSize(PopupWindow.SizeType.Normal);

        this.MakeHead1List();
    }

    /// <summary>
    /// The buttons are subscribed once; the popup is only deactivated between openings.
    /// </summary>
    private void Awake()
    {
        // 終了ボタン
        this.stopButton.OnClickAsObservable()
            .TakeUntilDestroy(this.gameObject)
            .Subscribe(_ => Close())
            .AddTo(this.gameObject);

        // 戻るボタン
        this.returnHead1Button.OnClickAsObservable()
            .TakeUntilDestroy(this.gameObject)
            .Subscribe(_ =>
            {
                // Goes back to the level-one list. Both back buttons are hidden because nothing
                // sits above level one, and the level-two heading text is cleared.
                this.SetScrollViewType(ScrollViewType.Head1);

                this.returnHead1Button.gameObject.SetActive(false);
                this.returnHead2Button.gameObject.SetActive(false);

                this.head1Title.SetActive(true);
                this.head2Title.SetActive(false);
                this.descriptionTitle.SetActive(false);

                this.head2Text.text = string.Empty;
            })
            .AddTo(this.gameObject);

        // 戻るボタン
        this.returnHead2Button.OnClickAsObservable()
            .TakeUntilDestroy(this.gameObject)
            .Subscribe(_ =>
            {
                // specialMode means the detail was reached straight from level one, for a group
                // with a single level-two entry. In that case this button returns to level one and
                // resets the flag and its title. Otherwise it returns to the level-two list, whose
                // items are still in place, and shows the level-one back button instead.
                if (this.specialMode == true)
                {
                    this.SetScrollViewType(ScrollViewType.Head1);

                    this.returnHead1Button.gameObject.SetActive(false);
                    this.returnHead2Button.gameObject.SetActive(false);

                    this.head1Title.SetActive(true);
                    this.head2Title.SetActive(false);
                    this.descriptionTitle.SetActive(false);

                    this.head2Text.text = string.Empty;

                    this.specialMode = false;
                    this.head1ToDescriptionTitle.SetActive(false);
                }
                else
                {
                    this.SetScrollViewType(ScrollViewType.Head2);

                    this.head1Title.SetActive(false);
                    this.head2Title.SetActive(true);
                    this.descriptionTitle.SetActive(false);

                    this.descriptionText.text = string.Empty;

                    this.returnHead1Button.gameObject.SetActive(true);
                    this.returnHead2Button.gameObject.SetActive(false);
                }
            })
            .AddTo(this.gameObject);
    }

    /// <summary>
    /// 詳細作成
    /// </summary>
    /// <param name="idx1">Lv1のInDex</param>
    /// <param name="idx2">Lv2のInDex</param>
    private void MakeDescription(int idx1, int idx2)
    {
        // Shows the detail view, then finds the text with the same group walk as GetHead2ListNum,
        // counting level-two rows in group idx1 until it reaches the idx2-th one.
        this.textDetail.gameObject.SetActive(true);
        this.SetScrollViewType(ScrollViewType.Detail);

        // 表示するLv2を探す
        int head1Num = 0;

        int head2Num = 0;
        string str = string.Empty;

        for (int i = 0; i < this.helpData.param.Count; i++)
        {
            if (this.helpData.param[i].Head1 != string.Empty)
            {
                head1Num++;
                if (head1Num == idx1)
                {
                    str = this.helpData.param[i].Head1;
                    // Example rows: 0 {Head1 A}, 1 {Head2 x}, 2 {description of x}, 3 {Head2 y}, 4
                    // {description of y}, 5 {Head1 B}. For idx1 1 and idx2 2, the outer loop
                    // matches row 0, the inner loop counts row 1 and then row 3, and row 4's
                    // Description is shown.
                    for (int j = i; j < this.helpData.param.Count; j++)
                    {
                        if (this.helpData.param[j].Head1 != string.Empty && str != this.helpData.param[j].Head1)
                        {
                            break;
                        }

                        if (this.helpData.param[j].Head2 != string.Empty)
                        {
                            head2Num++;
                            if (idx2 == head2Num)
                            {
                                // The text comes from the row after the level-two heading row, and
                                // returning here ends the search. If nothing matches, textDetail
                                // keeps its previous text.
                                this.textDetail.text = this.helpData.param[j + 1].Description;
                                return;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 解放
    /// </summary>
    private void AllDelete()
    {
        // Hides the detail text before the level-two items are cleared.
        this.textDetail.gameObject.SetActive(false);

        // Only children that carry a Button are destroyed, inactive ones too (the level-two view is
        // still hidden here); Destroy is deferred, so the old items stay until the end of the frame.
        var children = this.head2ContentBase.GetComponentsInChildren<Button>(true);
        foreach (var item in children)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// 追記
    /// </summary>
    /// <param name="contentsBase">リストのコンテンツ親</param>
    /// <param name="idx">Index</param>
    /// <param name="name">アイテム名</param>
    /// <param name="click">クリックイベント</param>
    private void AddItem(GameObject contentsBase, int idx, string name, System.Action<int> click)
    {
        // Each item is a new instance of addItemParts placed under contentsBase. Scale and z are
        // reset after reparenting so the item sits flat and at normal size in the list.
        var obj = UnityEngine.Object.Instantiate(this.addItemParts);
        obj.transform.SetParent(contentsBase.transform);
        obj.transform.localScale = UnityEngine.Vector3.one;
        var pos = obj.transform.localPosition;
        pos.z = 0f;
        obj.transform.localPosition = pos;
        // The label is the first Text found on the item or its children. The click passes the
        // fixed idx given here, not the item's position among its siblings.
        var text = obj.GetComponentInChildren<Text>();
        text.text = name;
        var button = obj.GetComponent<Button>();
        // The subscription is tied to this controller rather than to the item, so it ends when
        // this popup is destroyed.
        button.OnClickAsObservable()
            .TakeUntilDestroy(this.gameObject)
            .Subscribe(_ => click(idx))
            .AddTo(this.gameObject);
    }

    /// <summary>
    /// リスト作成
    /// </summary>
    private void MakeHead1List()
    {
        // Puts titles, heading texts and back buttons into the level-one state before rebuilding
        // the list.
        this.head1Title.SetActive(true);
        this.head2Title.SetActive(false);
        this.descriptionTitle.SetActive(false);
        this.head1ToDescriptionTitle.SetActive(false);

        this.head1Text.text = "ヘルプ";
        this.head2Text.text = string.Empty;
        this.descriptionText.text = string.Empty;

        this.returnHead1Button.gameObject.SetActive(false);
        this.returnHead2Button.gameObject.SetActive(false);

        this.SetScrollViewType(ScrollViewType.Head1);

        // 全部消す
        var children = this.head1ContentBase.GetComponentsInChildren<Button>();
        // GetComponentsInChildren without true skips inactive children, so only buttons active in
        // the hierarchy are destroyed here. Destroy takes effect at the end of the frame.
        foreach (var item in children)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }

        // head1Num numbers the groups from 1 in row order. idx and targetIdx are copied on each
        // iteration so each item's handler keeps its own group number and heading row.
        int head1Num = 0;
        for (int i = 0; i < this.helpData.param.Count; i++)
        {
            if (this.helpData.param[i].Head1 != string.Empty)
            {
                head1Num += 1;
                int idx = head1Num;
                int targetIdx = i;

                // Counted once while the list is built, so the click handler already knows whether
                // to skip level two.
                int lv2Num = this.GetHead2ListNum(head1Num);

                this.AddItem(this.head1ContentBase, idx, this.helpData.param[i].Head1, idx2 =>
                {
                    // SE
                    SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_option_01, false);

                    // A group with exactly one level-two entry goes straight to the detail, which
                    // is read from the row right after the heading row. specialMode is set so the
                    // back button returns to level one.
                    if (lv2Num == 1)
                    {
                        this.head2Text.text = this.helpData.param[targetIdx].Head1;
                        this.textDetail.text = this.helpData.param[targetIdx + 1].Description;

                        this.textDetail.gameObject.SetActive(true);
                        this.SetScrollViewType(ScrollViewType.Detail);

                        this.head1Title.SetActive(false);
                        this.head2Title.SetActive(false);
                        this.descriptionTitle.SetActive(true);

                        this.returnHead1Button.gameObject.SetActive(false);
                        this.returnHead2Button.gameObject.SetActive(true);

                        this.specialMode = true;
                        this.head1ToDescriptionTitle.SetActive(true);
                    }
                    else
                    {
                        // idx2 is the idx passed to AddItem, that is, the group number, which
                        // MakeHead2List uses to find the group.
                        this.head2Text.text = this.helpData.param[targetIdx].Head1;
                        this.MakeHead2List(idx2);

                        this.head1Title.SetActive(false);
                        this.head2Title.SetActive(true);
                        this.descriptionTitle.SetActive(false);

                        this.specialMode = false;
                    }
                });
            }
        }
    }

    /// <summary>
    /// リストの要素数取得
    /// </summary>
    /// <param name="idx">Index</param>
    /// <returns>Lv2の要素数</returns>
    private int GetHead2ListNum(int idx)
    {
        // 表示するLv2の数を探す
        var head1Num = 0;
        // Walks the rows once: head1Num counts groups, and only group idx's inner walk adds to
        // head2Num. The inner walk starts at the heading row itself, so a Head2 on that row counts
        // too, and it stops at a different non-empty Head1. With the example rows in
        // MakeDescription, idx 1 returns 2; an idx with no matching group returns 0.
        var head2Num = 0;
        string str = string.Empty;

        for (int i = 0; i < this.helpData.param.Count; i++)
        {
            if (this.helpData.param[i].Head1 != string.Empty)
            {
                head1Num++;
                if (head1Num == idx)
                {
                    str = this.helpData.param[i].Head1;
                    for (int j = i; j < this.helpData.param.Count; j++)
                    {
                        if (this.helpData.param[j].Head1 != string.Empty && str != this.helpData.param[j].Head1)
                        {
                            break;
                        }

                        if (this.helpData.param[j].Head2 != string.Empty)
                        {
                            head2Num++;
                        }
                    }
                }
            }
        }

        return head2Num;
    }

    /// <summary>
    /// 2階層目リスト作成
    /// </summary>
    /// <param name="idx">Index</param>
    private void MakeHead2List(int idx)
    {
        // Clears the old level-two items and switches to the level-two view before the new entries
        // are added.
        this.AllDelete();
        this.SetScrollViewType(ScrollViewType.Head2);

        this.returnHead1Button.gameObject.SetActive(true);
        this.returnHead2Button.gameObject.SetActive(false);

        // 表示するLv2を探す
        int head1Num = 0;
        int head2Num = 0;
        string str = string.Empty;

        for (int i = 0; i < this.helpData.param.Count; i++)
        {
            if (this.helpData.param[i].Head1 != string.Empty)
            {
                head1Num += 1;
                // Once group idx is found, its entries are added and the break below ends the
                // outer loop, so head1Num keeps the value idx.
                if (head1Num == idx)
                {
                    str = this.helpData.param[i].Head1;
                    for (int j = i; j < this.helpData.param.Count; j++)
                    {
                        if (this.helpData.param[j].Head1 != string.Empty && str != this.helpData.param[j].Head1)
                        {
                            break;
                        }

                        if (this.helpData.param[j].Head2 != string.Empty)
                        {
                            head2Num += 1;
                            int idx2 = head2Num;
                            int targetIdx = j;
                            // The handler reads head1Num when clicked, and that value equals idx
                            // because the outer loop breaks right after this group. index is the
                            // entry's 1-based number inside the group, and targetIdx is its
                            // heading row.
                            this.AddItem(this.head2ContentBase, idx2, this.helpData.param[j].Head2, index =>
                            {
                                // SE
                                SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_option_01, false);

                                this.descriptionText.text = this.helpData.param[targetIdx].Head2;
                                this.MakeDescription(head1Num, index);

                                this.head1Title.SetActive(false);
                                this.head2Title.SetActive(false);
                                this.descriptionTitle.SetActive(true);

                                this.returnHead1Button.gameObject.SetActive(false);
                                this.returnHead2Button.gameObject.SetActive(true);
                            });
                        }
                    }

                    break;
                }
            }
        }

        // Scrolls the level-two list back to the top for the newly shown group.
        this.head2ScrollViewRoot.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// 要素切替アニメーションを再生
    /// </summary>
    /// <param name="anime">アニメーター</param>
    /// <param name="endAct">終了イベント</param>
    private void WaitAnime(Animator anime, System.Action endAct)
    {
        // Needs an ObservableStateMachineTrigger behaviour on the animator's state machine. endAct
        // runs once, on the first state update whose normalized time passes 1.
        var animeTrigger = anime.GetBehaviour<ObservableStateMachineTrigger>();

        animeTrigger.OnStateUpdateAsObservable()
            .Where(info => info.StateInfo.normalizedTime > 1f)
            .Take(1)
            .Subscribe(__ => endAct())
            .AddTo(this.gameObject);
    }

    /// <summary>
    /// 引数のスクロールビューのアニメを再生する
    /// </summary>
    /// <param name="viewType">スクロールビューのタイプ</param>
    /// <param name="act">終了時のコールバック</param>
    private void PlayOut(ScrollViewType viewType, System.Action<GameObject> act)
    {
        // Plays Out on the view being left. The view is made active first so the animation can
        // run, and act receives it so it can be hidden afterwards.
        switch (viewType)
        {
            case ScrollViewType.Head1:
                {
                    this.head1ScrollViewRoot.SetActive(true);
                    this.head1Animator.Play("Out", 0, 0F);
                    this.WaitAnime(this.head1Animator, () =>
                    {
                        act(this.head1ScrollViewRoot);
                    });
                }

                break;

            case ScrollViewType.Head2:
                {
                    this.head2ScrollViewRoot.gameObject.SetActive(true);
                    this.head2Animator.Play("Out", 0, 0F);
                    this.WaitAnime(this.head1Animator, () =>
                    {
                        act(this.head2ScrollViewRoot.gameObject);
                    });
                }

                break;

            case ScrollViewType.Detail:
                {
                    this.detailScrollViewRoot.SetActive(true);
                    this.detailAnimator.Play("Out", 0, 0F);
                    this.WaitAnime(this.head1Animator, () =>
                    {
                        act(this.detailScrollViewRoot);
                    });
                }

                break;
        }
    }

    /// <summary>
    /// スクロールビューを変更する
    /// </summary>
    /// <param name="viewType">スクロールビュー</param>
    private void SetScrollViewType(ScrollViewType viewType)
    {
        // Does nothing when the requested view is already the recorded one. Otherwise all three
        // views are hidden, the new one is shown and its In animation started, and the old one is
        // then re-shown for its Out animation.
        if (this.oldScrollViewType != viewType)
        {
            this.head1ScrollViewRoot.SetActive(false);
            this.head2ScrollViewRoot.gameObject.SetActive(false);
            this.detailScrollViewRoot.SetActive(false);

            switch (viewType)
            {
                case ScrollViewType.Head1:
                    {
                        this.head1ScrollViewRoot.SetActive(true);
                        this.head1Animator.Play("In", 0, 0);
                        break;
                    }

                case ScrollViewType.Head2:
                    {
                        this.head2ScrollViewRoot.gameObject.SetActive(true);
                        this.head2Animator.Play("In", 0, 0);
                        break;
                    }

                case ScrollViewType.Detail:
                    {
                        this.detailScrollViewRoot.SetActive(true);
                        this.detailAnimator.Play("In", 0, 0);
                        break;
                    }
            }

            // 消えていくほうのアニメを再生する
            this.PlayOut(this.oldScrollViewType, offObject =>
            {
                // oldScrollViewType changes only here, when the wait started by PlayOut ends, and
                // the old view is hidden at the same moment.
                this.oldScrollViewType = viewType;
                offObject.SetActive(false);
            });
        }
    }
}
