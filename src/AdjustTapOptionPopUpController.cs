/*
 * Measures how far the player's taps land from the guide beat and leaves the average in
 * MenuRhythmAdjust.DefaultValue. Setup and teardown of the metronome, guide copies and stop button
 * match the example popup. Update restarts the guide animation for the current beat, then counts
 * at most one mouse press per bar and adds its GetDifference result to a running total. After
 * measureNumMax counted presses it stores the average and switches to the adjust-top popup, whose
 * MenuRhythmAdjust.Init picks that value up.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class AdjustTapOptionPopUpController : BaseOptionPopUpController
{
    [SerializeField]
    private Button stopButton;

    [SerializeField]
    private MenuRhythmAdjust adjust = null;

    [SerializeField]
    private int measureNumMax = 5;  // 設定するのに参考とする回数

    [SerializeField]
    private Image tapGuide;

    [SerializeField]
    private GameObject[] guideAnime = null;
    private GameObject[] guideAnimeInstance = null;

    private int measureNum = 0;  // 実際にクリックした回数
    private int totalFrame = 0;

    private int oldBar = -1; // 一小節にクリックを１回しか認めないために使うフラグ

    private void OnEnable()
    {
        OptionPopUpWindow.Window.SetWindowSize(PopupWindow.SizeType.Normal);

        adjust.GuideSoundStart();

        // Counters are reset on every opening so a partial measurement from an earlier visit is
        // not mixed into the new average.
        measureNum = 0;  // クリックされた回数を初期化
        totalFrame = 0;
        oldBar = -1;

        guideAnimeInstance = new GameObject[guideAnime.Length];
        for (int i = 0; i < guideAnime.Length; i++)
        {
            guideAnimeInstance[i] = Instantiate(guideAnime[i]);
            guideAnimeInstance[i].transform.SetParent(tapGuide.gameObject.transform);
            guideAnimeInstance[i].transform.localPosition = Vector3.zero;
            guideAnimeInstance[i].transform.localScale = Vector3.one;
            guideAnimeInstance[i].SetActive(false);
        }

        stopButton.OnClickAsObservable().TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUpAdd(Option.MenuPopUp.AdjustTop);

        }).AddTo(gameObject);
    }

    private void OnDisable()
    {
        for (int i = 0; i < guideAnime.Length; i++)
        {
            Destroy(guideAnimeInstance[i]);
            guideAnimeInstance[i] = null;
        }
        guideAnimeInstance = null;
    }

    private void Update()
    {
        // ビートの通知
        if (adjust.JustBeatNo != -1 && adjust.JustBeatNo < guideAnimeInstance.Length)
        {
            guideAnimeInstance[adjust.JustBeatNo].SetActive(true);
            guideAnimeInstance[adjust.JustBeatNo].GetComponent<Animator>().Play("Action", 0, 0);
        }

        // クリック検知（端末ごとに精度が違うから…
        if (Input.GetMouseButtonDown(0) && adjust.BeatNo != 1)
        {
            // 最新の小節を記録
            if (adjust.BarNo != oldBar)
            {
                measureNum++;
                oldBar = adjust.BarNo;
                totalFrame += adjust.GetDifference();

                // 指定回数クリックできたら終了
                if (measureNum >= measureNumMax)
                {
                    // Integer division truncates. For example, differences 3, 2, 2, 1 and 1 sum to
                    // 9, and 9 / 5 stores 1. The units are frames, as returned by GetDifference.
                    MenuRhythmAdjust.DefaultValue = totalFrame / measureNum;
                    SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUpAdd(Option.MenuPopUp.AdjustTop);
                }
            }
        }
    }
}
