using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Asset that holds scenario data: each Sheet pairs a name with its own list of Param rows. Rows
/// come from the asset, so the enums below fix what every stored value means.
/// </summary>
public class ScenarioCmn : ScriptableObject
{
    /// <summary>
    /// Starts as an empty list rather than null, so sheets can be added before Unity has loaded
    /// anything into it.
    /// </summary>
    public List<Sheet> sheets = new List<Sheet>();

    /// <summary>
    /// Step kinds a Param row can carry. Unity saves enum fields as their integer value, so
    /// inserting or reordering members changes what every saved row means. Add new members only at
    /// the end.
    /// </summary>
    public enum CommandType
    {
        /// <summary>
        /// テロップタイトル
        /// </summary>
        Title,

        /// <summary>
        /// 全体背景変更
        /// </summary>
        Change,

        /// <summary>
        /// 画面エフェクト
        /// </summary>
        ScreenEff,

        /// <summary>
        /// テキスト１パターン目
        /// </summary>
        Text1,

        /// <summary>
        /// テキスト２パターン目
        /// </summary>
        Text2,

        /// <summary>
        /// 最終行
        /// </summary>
        End,

        /// <summary>
        /// 効果音
        /// </summary>
        SoundEff,

        /// <summary>
        /// 外部URL読み込み
        /// </summary>
        WebView,

        /// <summary>
        /// 複数指定可能なロゴ
        /// </summary>
        Logo,

        /// <summary>
        /// 効果音が鳴り終わるまで待つ
        /// </summary>
        SoundEffWait,

        /// <summary>
        /// タイムラグ指定
        /// </summary>
        TimeWait,

        /// <summary>
        /// タップまで待機
        /// </summary>
        TapWait,

        /// <summary>
        /// BGMを再生
        /// </summary>
        BgmPlay,

        /// <summary>
        /// BGMを止める
        /// </summary>
        BgmStop,

        /// <summary>
        /// 効果音とめる
        /// </summary>
        SoundEffStop,

        /// <summary>
        /// 立ち絵の髪型変更
        /// </summary>
        CostumeChange,
    }

    #region

    /// <summary>
    /// The same storage rule applies: rows keep the integer, so members may be renamed but must not
    /// be moved or removed.
    /// </summary>
    public enum ScreenEff
    {
        /// <summary>
        /// None is 0, which is what an efftype field holds until it is set.
        /// </summary>
        None,

        /// <summary>
        /// フェードイン１
        /// </summary>
        FadeIn1,

        /// <summary>
        /// フェードイン２
        /// </summary>
        FadeIn2,

        /// <summary>
        /// フェードアウト１
        /// </summary>
        FadeOut1,

        /// <summary>
        /// フェードアウト２
        /// </summary>
        FadeOut2,

        /// <summary>
        /// 画面シェイク１
        /// </summary>
        ScreenShake1,

        /// <summary>
        /// 画面シェイク２
        /// </summary>
        ScreenShake2,

        /// <summary>
        /// 白フェードイン
        /// </summary>
        WhiteIn,

        /// <summary>
        /// 白フェードアウト
        /// </summary>
        WhiteOut,

        /// <summary>
        /// 黒フェードイン
        /// </summary>
        BlackIn,

        /// <summary>
        /// 黒フェードアウト
        /// </summary>
        BlackOut
    }

    /// <summary>
    /// Saved rows keep only the integer. Renaming a member leaves assets unchanged, but reordering
    /// shifts every later sound.
    /// </summary>
    public enum SoundEff
    {
        /// <summary>
        /// None is 0, so a row that never picked a sound reads as None.
        /// </summary>
        None,

        /// <summary>
        /// ジングルタイトル（ティロン←のやつ）
        /// </summary>
        jin_title_01,

        /// <summary>
        /// ジングルストーリー１（スタート・ストーリーへ）
        /// </summary>
        jin_story_02,

        /// <summary>
        /// ジングルストーリー２（閉じる時・ライブへ）
        /// </summary>
        jin_story_03,

        /// <summary>
        /// ジングルストーリー３（アクセアブル発見）
        /// </summary>
        jin_story_04,

        /// <summary>
        /// ジングルストーリー４（アクセアブル全発見）
        /// </summary>
        jin_story_05,

        /// <summary>
        /// ジングルストーリー５（プラス）
        /// </summary>
        jin_story_06,

        /// <summary>
        /// ジングルストーリー６（マイナス）
        /// </summary>
        jin_story_07,

        /// <summary>
        /// ジングルストーリー７（コインを使う時のやつ）
        /// </summary>
        jin_story_08,

        /// <summary>
        /// ジングルストーリー８（お詫び出てきたとき）
        /// </summary>
        jin_story_09,

        /// <summary>
        /// DFG003
        /// </summary>
        DFG003,

        /// <summary>
        /// DFG004
        /// </summary>
        DFG004,

        /// <summary>
        /// DFG005
        /// </summary>
        DFG005,

        /// <summary>
        /// DFG006
        /// </summary>
        DFG006,

        /// <summary>
        /// DFG007
        /// </summary>
        DFG007,

        /// <summary>
        /// DFG008
        /// </summary>
        DFG008,

        /// <summary>
        /// DFG009
        /// </summary>
        DFG009,

        /// <summary>
        /// SE_紙ガサガサ01
        /// </summary>
        se_st_paper_01,

        /// <summary>
        /// SE_客の声01
        /// </summary>
        se_st_funvoice_01,

        /// <summary>
        /// SE_渋滞01
        /// </summary>
        se_st_trafficjam_01,

        /// <summary>
        /// SE_メール01
        /// </summary>
        se_st_maill_01,

        /// <summary>
        /// SE_電話01
        /// </summary>
        se_st_phone_01,

        /// <summary>
        /// SE_電話02
        /// </summary>
        se_st_phone_02,

        /// <summary>
        /// SE_風01
        /// </summary>
        se_st_wind_01,

        /// <summary>
        /// SE_少女の声01
        /// </summary>
        se_st_girlvoice_01,

        /// <summary>
        /// SE_ドリブル01
        /// </summary>
        se_st_basketball_01,

        /// <summary>
        /// SE_エコー01
        /// </summary>
        se_st_game_01,

        /// <summary>
        /// SE_ガラガラ01
        /// </summary>
        se_st_garagara_01,

        /// <summary>
        /// SE_バイブ01
        /// </summary>
        se_st_vibe_01,

        /// <summary>
        /// SE_バスケットボール02
        /// </summary>
        se_st_basketball_02,

        /// <summary>
        /// SE_猫01
        /// </summary>
        se_st_cat_01,

        /// <summary>
        /// SE_エコー02
        /// </summary>
        se_st_game_02,

        /// <summary>
        /// SE_チャイム01
        /// </summary>
        se_st_chaime_01,

        /// <summary>
        /// This member has no summary but still takes its slot between se_st_chaime_01 and
        /// se_st_door_01. Deleting it would move every later sound down by one.
        /// </summary>
        se_st_wave_01,

        /// <summary>
        /// SE_ドア見開閉01
        /// </summary>
        se_st_door_01,

        /// <summary>
        /// SE_足音01
        /// </summary>
        se_st_steap_01,

        /// <summary>
        /// SE_足音02
        /// </summary>
        se_st_steap_02,

        /// <summary>
        /// SE_足音03
        /// </summary>
        se_st_steap_03,

        /// <summary>
        /// SE_雷01
        /// </summary>
        se_st_thunder_01
    }

    /// <summary>
    /// There is no "none" member here. bg01 is 0, so a row that never set a background reads as
    /// bg01.
    /// </summary>
    public enum Bg
    {
        bg01,
        bg02,
        bg03,
        bg04,
        bg05,
        bg06,
        bg07,
        bg08,
        bg09,
        bg10,
        bg11,
        bg12,
        bg13,
        bg14,
        bg15,
        bg16,
        bg17,
        bg18,
        bg19,
        bg20,
        bg21,
        bg22,
        bg23,
        bg24,
        bg25,
        bg26,
        bg27,
        bg28
    }

    /// <summary>
    /// CharaTypeNone is 0 and marks an empty character slot. It is the value of c1, c2 and c3 until
    /// they are set.
    /// </summary>
    public enum Chara
    {
        /// <summary>
        /// なし
        /// </summary>
        CharaTypeNone,

        /// <summary>
        /// 奏の髪型１で表示
        /// </summary>
        Kanade00,

        /// <summary>
        /// シンの髪型１で表示
        /// </summary>
        Shin00,

        /// <summary>
        /// 順也の髪型１で表示
        /// </summary>
        Junya00,

        /// <summary>
        /// ゆづきの髪型１で表示
        /// </summary>
        Itsuki00,

        /// <summary>
        /// ちずるの髪型１で表示
        /// </summary>
        Chizuru00,

        /// <summary>
        /// ケイゴの髪型１で表示
        /// </summary>
        Keigo00,

        /// <summary>
        /// 優斗の髪型１で表示
        /// </summary>
        Yuto00,

        /// <summary>
        /// モブ男子１の髪型１で表示
        /// </summary>
        Mob01,

        /// <summary>
        /// モブ男子２の髪型１で表示
        /// </summary>
        Mob02,

        /// <summary>
        /// モブ男子３の髪型１で表示
        /// </summary>
        Mob03,

        /// <summary>
        /// モブ男子４の髪型１で表示
        /// </summary>
        Mob04,

        /// <summary>
        /// モブ男子５の髪型１で表示
        /// </summary>
        Mob05
    }

    /// <summary>
    /// FaceTypeNone is 0, the value of each c*_face field until it is set.
    /// </summary>
    public enum Face
    {
        /// <summary>
        /// なし
        /// </summary>
        FaceTypeNone,

        /// <summary>
        /// 怒り
        /// </summary>
        Face01,

        /// <summary>
        /// 恥ずかしい
        /// </summary>
        Face02,

        /// <summary>
        /// 笑顔
        /// </summary>
        Face03,

        /// <summary>
        /// 泣く
        /// </summary>
        Face04,

        /// <summary>
        /// がっかり
        /// </summary>
        Face05,

        /// <summary>
        /// びっくり
        /// </summary>
        Face06,

        /// <summary>
        /// ふきだし
        /// </summary>
        Face07
    }

    /// <summary>
    /// EffTypeNone is 0, the value of each c*_effect field until it is set.
    /// </summary>
    public enum Eff
    {
        /// <summary>
        /// なし
        /// </summary>
        EffTypeNone,

        /// <summary>
        /// ウインク
        /// </summary>
        EffType01,

        /// <summary>
        /// Xよる
        /// </summary>
        EffType02,

        /// <summary>
        /// ふるふる
        /// </summary>
        EffType03,

        /// <summary>
        /// うるうる
        /// </summary>
        EffType04,

        /// <summary>
        /// ゴゴゴ
        /// </summary>
        EffType05,

        /// <summary>
        /// うきうき
        /// </summary>
        EffType06,

        /// <summary>
        /// イライラ
        /// </summary>
        EffType07,

        /// <summary>
        /// 動き少な目
        /// </summary>
        EffType08,

        /// <summary>
        /// 縦揺れ
        /// </summary>
        EffType09
    }

    /// <summary>
    /// None1 is 0 and the logos follow in order. For example, Logo03 is stored as 3.
    /// </summary>
    public enum LogoType
    {
        None1,
        Logo01,
        Logo02,
        Logo03,
        Logo04,
        Logo05,
        Logo06
    }
    #endregion

    #region

    /// <summary>
    /// Marked Serializable so Unity saves each sheet inline inside the ScriptableObject asset.
    /// </summary>
    [Serializable]
    public class Sheet
    {
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public String name = String.Empty;
        public List<Param> list = new List<Param>();
    }

    // param
    [Serializable]
    public class Param
    {
        /// <summary>
        /// ID
        /// </summary>
        [SerializeField] private int id;

        /// <summary>
        /// 実行するコマンドタイプ
        /// </summary>
        [SerializeField] private CommandType command;

        /// <summary>
        /// 背景
        /// </summary>
        [SerializeField] private Bg bgname;

        /// <summary>
        /// 画面エフェクト
        /// </summary>
        [SerializeField] private ScreenEff efftype;

        /// <summary>
        /// キャラ１
        /// </summary>
        [SerializeField] private Chara c1;

        /// <summary>
        /// キャラ１の表情
        /// </summary>
        [SerializeField] private Face c1_face;

        /// <summary>
        /// キャラ１の演出（揺れる、踊る系）
        /// </summary>
        [SerializeField] private Eff c1_effect;

        /// <summary>
        /// キャラ２
        /// </summary>
        [SerializeField] private Chara c2;

        /// <summary>
        /// キャラ２の表情
        /// </summary>
        [SerializeField] private Face c2_face;

        /// <summary>
        /// キャラ２の演出
        /// </summary>
        [SerializeField] private Eff c2_effect;

        /// <summary>
        /// キャラ３
        /// </summary>
        [SerializeField] private Chara c3;

        /// <summary>
        /// キャラ３の表情
        /// </summary>
        [SerializeField] private Face c3_face;

        /// <summary>
        /// キャラ３の演出
        /// </summary>
        [SerializeField] private Eff c3_effect;

        /// <summary>
        /// ボイス
        /// </summary>
        [SerializeField] private string voiceName;

        /// <summary>
        /// 効果音
        /// </summary>
        [SerializeField] private SoundEff soundName;

        /// <summary>
        /// ロゴ
        /// </summary>
        [SerializeField] private LogoType logoNo;

        /// <summary>
        /// テキスト
        /// </summary>
        [SerializeField, Multiline] private string text;

        /// <summary>
        /// キャラ名
        /// </summary>
        [SerializeField] private string name;


        #region

        /// <summary>
        /// IDを取得
        /// </summary>
        public int Id
        {
            // Writes through these setters change only the in-memory asset. In a player build they
            // are never saved back to disk.
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// コマンドタイプを取得
        /// </summary>
        public CommandType Command
        {
            get { return command; }
            set { command = value; }
        }

        /// <summary>
        /// 背景を取得
        /// </summary>
        public Bg Bgname
        {
            get { return bgname; }
            set { bgname = value; }
        }

        /// <summary>
        /// 画面エフェクトを取得
        /// </summary>
        public ScreenEff Efftype
        {
            get { return efftype; }
            set { efftype = value; }
        }

        /// <summary>
        /// キャラ１を取得
        /// </summary>
        public Chara C1
        {
            // There are three fixed character slots, each with its own face and effect. A slot set
            // to CharaTypeNone is empty.
            get { return c1; }
            set { c1 = value; }
        }

        /// <summary>
        /// キャラ１の表情を取得
        /// </summary>
        public Face C1_face
        {
            get { return c1_face; }
            set { c1_face = value; }
        }

        /// <summary>
        /// キャラ１の演出を取得
        /// </summary>
        public Eff C1_effect
        {
            get { return c1_effect; }
            set { c1_effect = value; }
        }

        /// <summary>
        /// キャラ２を取得
        /// </summary>
        public Chara C2
        {
            get { return c2; }
            set { c2 = value; }
        }

        /// <summary>
        /// キャラ２の表情を取得
        /// </summary>
        public Face C2_face
        {
            get { return c2_face; }
            set { c2_face = value; }
        }

        /// <summary>
        /// キャラ２の演出を取得
        /// </summary>
        public Eff C2_effect
        {
            get { return c2_effect; }
            set { c2_effect = value; }
        }

        /// <summary>
        /// キャラ３を取得
        /// </summary>
        public Chara C3
        {
            get { return c3; }
            set { c3 = value; }
        }

        /// <summary>
        /// キャラ３の表情を取得
        /// </summary>
        public Face C3_face
        {
            get { return c3_face; }
            set { c3_face = value; }
        }

        /// <summary>
        /// キャラ３の演出を取得
        /// </summary>
        public Eff C3_effect
        {
            get { return c3_effect; }
            set { c3_effect = value; }
        }

        /// <summary>
        /// ボイスを取得
        /// </summary>
        public string VoiceName
        {
            // VoiceName is a free-form string, not an enum, so it has no ordering constraint.
            // After Unity loads a row, an unset string here is empty rather than null.
            get { return voiceName; }
            set { voiceName = value; }
        }

        /// <summary>
        /// 効果音名を取得
        /// </summary>
        public SoundEff SoundName
        {
            get { return soundName; }
            set { soundName = value; }
        }

        /// <summary>
        /// ロゴを取得
        /// </summary>
        public LogoType LogoNo
        {
            get { return logoNo; }
            set { logoNo = value; }
        }

        /// <summary>
        /// テキストを取得
        /// </summary>
        public string Text
        {
            // The Multiline attribute keeps line breaks typed in the inspector inside the stored
            // text.
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// 名前を取得
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// パラメータを設定
        /// </summary>
        /// <param name="param">パラメータクラス</param>
        public virtual void SetData(Param param)
        {
            // 取得したパラメータをセット
            id = param.id;
            // Copies every serialized field, id included, one by one. A field added to Param must
            // also be added here, or SetData will leave it unchanged. Passing null throws
            // NullReferenceException.
            command = param.command;
            bgname = param.bgname;
            efftype = param.efftype;
            c1 = param.c1;
            c1_face = param.c1_face;
            c1_effect = param.c1_effect;
            c2 = param.c2;
            c2_face = param.c2_face;
            c2_effect = param.c2_effect;
            c3 = param.c3;
            c3_face = param.c3_face;
            c3_effect = param.c3_effect;
            voiceName = param.voiceName;
            soundName = param.soundName;
            logoNo = param.logoNo;
            text = param.text;
            name = param.name;
        }
        #endregion
    }
    #endregion
}
