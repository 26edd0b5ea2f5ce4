using System;

namespace Scenario
{
    /// <summary>
    /// シナリオのアクションタイプ
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// 無し
        /// </summary>
        None = 0,

        /// <summary>
        /// 待機
        /// </summary>
        WaitTime,

        /// <summary>
        /// BGMの再生
        /// </summary>
        PlayBgm,

        /// <summary>
        /// BGMの停止
        /// </summary>
        StopBgm,

        /// <summary>
        /// SEの再生
        /// </summary>
        PlaySe,

        /// <summary>
        /// SEの停止
        /// </summary>
        StopSe,

        /// <summary>
        /// 画面のフェードイン
        /// </summary>
        FadeIn,

        /// <summary>
        /// 画面のフェードアウト
        /// </summary>
        FadeOut,

        /// <summary>
        /// 背景の変更
        /// </summary>
        ChangeBg,

        /// <summary>
        /// メッセージボードのシェイク演出
        /// </summary>
        ShakeBoard,

        /// <summary>
        /// 画面全体のシェイク演出
        /// </summary>
        ShakeAll,

        /// <summary>
        /// メッセージボードを隠す
        /// </summary>
        HideMessageBoard,

        /// <summary>
        /// 背景を非表示にする(黒画像)
        /// </summary>
        BlackBg,

        /// <summary>
        /// 背景を非表示にする(白画像)
        /// </summary>
        WhiteBg,

        /// <summary>
        /// キャラクターを縦シェイク
        /// </summary>
        ShakeVerticalChara,

        /// <summary>
        /// キャラクターを横シェイク
        /// </summary>
        ShakeHorizontalChara,

        /// <summary>
        /// キャラクターを拡大
        /// </summary>
        ExpansionChara,

        /// <summary>
        /// 拡大を停止
        /// </summary>
        ExpansionStop,

        /// <summary>
        /// メッセージの表示速度を変更
        /// </summary>
        MessageSpeed = 100,

        /// <summary>
        /// メッセージの字体のサイズを変更
        /// </summary>
        MessageSize
    }

    /// <summary>
    /// シナリオキャラ種別
    /// </summary>
    public enum CharaType
    {
        /// <summary>
        /// キャラ指定無し
        /// </summary>
        None = 0,
        /// <summary>
        /// The character values match GameUnit.Name 1 to 7. Special speakers start at 100.
        /// </summary>
        Kanade = 1,
        Shin = 2,
        Junya = 3,
        Itsuki = 4,
        Chizuru = 5,
        Keigo = 6,
        Yuto = 7,
        /// <summary>
        /// モブ
        /// </summary>
        Mob = 100,
        /// <summary>
        /// ナレーション
        /// </summary>
        Narration = 101,
        /// <summary>
        /// 複数キャラ混在
        /// </summary>
        Mix = 102,
        /// <summary>
        /// No character: an empty stage slot, or an effect placed at a free position.
        /// </summary>
        Free = 103
    }

    /// <summary>
    /// シナリオコマンドタイプ
    /// </summary>
    public enum CommandType
    {
        /// <summary>
        /// メッセージ
        /// </summary>
        Message = 0,

        /// <summary>
        /// アクション
        /// </summary>
        Action = 1
    }

    /// <summary>
    /// シナリオの演出エフェクトタイプ
    /// </summary>
    public enum EffectType
    {
        /// <summary>
        /// 無し
        /// </summary>
        None = 0,

        /// <summary>
        /// 削除
        /// </summary>
        Destroy = 1,
        /// <summary>
        /// Once and Loop carry no doc comments. Their values are pinned at 2 and 3.
        /// </summary>
        Once = 2,
        Loop = 3,
    }

    /// <summary>
    /// シナリオの立ち絵の表情
    /// </summary>
    public enum FaceType
    {
        /// <summary>
        /// Every value is explicit, so Trouble2 at 13 does not depend on declaration order.
        /// </summary>
        None = 0,
        Default = 1,
        Smile = 2,
        Anger = 3,
        Sad = 4,
        Surprise = 5,
        Kime = 6,
        Trouble = 7,
        Sleep = 8,
        Happy = 9,
        Shy = 10,
        Wink = 11,
        Amazed = 12,
        Trouble2 = 13,
        Smile2 = 14,
        Tehepero = 15,
        Panic = 16,
        Anger2 = 17,
        Nihil = 18
    }

    /// <summary>
    /// 最後表示のシナリオの演出タイプ
    /// </summary>
    public enum LastEventType
    {
        /// <summary>
        /// フェードアウトする
        /// </summary>
        FadeOut = 0
    }

    /// <summary>
    /// シナリオ立ち絵のレイアウト設定
    /// </summary>
    public enum LayoutType
    {
        Head = 0,
        ShoulderR,
        ShoulderL,
        /// <summary>
        /// TypeMax equals 3, the count of real layouts. Keep it as the last member.
        /// </summary>
        TypeMax
    }

    /// <summary>
    /// シナリオの既読タイプ
    /// </summary>
    public enum ReadType
    {
        /// <summary>
        /// 既読
        /// </summary>
        AlreadyRead = 0,

        /// <summary>
        /// 未読
        /// </summary>
        Unread,

        /// <summary>
        /// ロック(アンロック条件有り)
        /// </summary>
        Locked,

        /// <summary>
        /// シナリオそのものを表示しない
        /// </summary>
        Hide
    };

    /// <summary>
    /// シナリオが属するリストタイプ
    /// </summary>
    public enum ScenarioType
    {
        /// <summary>
        /// The numbers are explicit and run from 0.
        /// </summary>
        Main = 0,
        Chara = 1,
        Event = 2,
    }
}
