/*
 * Counts down a boost timer and shows it as minutes and seconds: SetTime loads the seconds,
 * StartBoostTime subtracts frame time on each Update until it reaches zero and starts the display
 * watcher, and AddBoostLeftTime cuts the remaining time. Once the value is zero or below, the
 * display root is hidden.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using System;

public class BoostTime : MonoBehaviour
{
    [SerializeField]
    private Transform root;                                 //親Transform


    [SerializeField]
    private NumberSprites minuteNumber;                     //分のNumberSprite


    [SerializeField]
    private NumberSprites secondNumber;                     //秒のNumberSprite

    /// <summary>イベント倍率アイテム使用終了までの時間</summary>
    private float eventBoostTime;

    public float EventBoostTime { get{ return eventBoostTime; } }

    /// <summary>イベント倍率が終了したかどうか</summary>
    public bool IsFinishedBoostTime { get { return eventBoostTime <= 0; } }



    public void SetTime(int time)
    {
        eventBoostTime = time;
    }


    /// <summary>
    /// 時間をカウント開始
    /// </summary>
    public void StartBoostTime()
    {
        // TakeWhile ends the per-frame subscription once the time is zero or below, so the last
        // subtraction can leave it slightly negative.
        this.UpdateAsObservable()
            .TakeWhile(_ => eventBoostTime > 0)
            .Subscribe(_ =>
            {
                eventBoostTime -= Time.deltaTime;
            })
            .AddTo(gameObject);

        //起動時にすぐに秒数が変わるように呼び出す
        CountBoostTime();
    }


    /// <summary>
    /// 値の変更を監視して、時間変化に合わせて表示をカウント
    /// </summary>
    public void CountBoostTime()
    {
        // ObserveEveryValueChanged checks each frame and fires only when the value differs.
        this.ObserveEveryValueChanged(_ => eventBoostTime)
            .Subscribe(v =>
            {
                //カウント終了したら親を非表示にする
                if (IsFinishedBoostTime)
                {
                    SetDisplayTime(false);
                }

                // Truncation: 125.7 seconds shows 2 minutes and 5 seconds.
                var min = (int)(eventBoostTime / 60);
                var sec = (int)(eventBoostTime % 60);

                minuteNumber.SetScore(min);
                secondNumber.SetScore(sec);
            })
            .AddTo(gameObject);
    }


    /// <summary>
    /// 残り時間を減らす
    /// </summary>
    public void AddBoostLeftTime(int addTime)
    {
        if (IsFinishedBoostTime)
        {
            return;
        }

        // For example, 30 remaining minus 45 gives -15, which is clamped to 0 below.
        eventBoostTime -= addTime;

        //マイナスしすぎた時は0を入れて終了する
        if (IsFinishedBoostTime)
        {
            eventBoostTime = 0;
        }
    }


    /// <summary>
    /// 表示設定
    /// </summary>
    public void SetDisplayTime(bool isDisplay)
    {
        root.gameObject.SetActive(isDisplay);
    }
}
