namespace Tutorial
{
    public enum ActionType
    {
        /// <summary>
        /// None is -1, and Start is pinned at 0.
        /// </summary>
        None = -1,

        /// <summary>
        /// シーン開始
        /// </summary>
        Start = 0,

        /// <summary>
        /// シーン遷移
        /// </summary>
        ChangeScene,

        /// <summary>
        /// メニュー遷移
        /// </summary>
        ChangeMenu,

        /// <summary>
        /// メッセージポップアップ
        /// </summary>
        MessagePopup,

        /// <summary>
        /// 画像ポップアップ
        /// </summary>
        ImagePopup,

        /// <summary>
        /// カスタムポップアップ
        /// </summary>
        CustomPopup,

        /// <summary>
        /// 対象物を浮き出させる
        /// </summary>
        PickupObject,

        /// <summary>
        /// ページ送りポップアップ
        /// </summary>
        PagePopup,

        /// <summary>
        /// ムービー再生
        /// </summary>
        PlayMovie,

        /// <summary>
        /// チュートリアル終了
        /// </summary>
        Completed = 99
    }

    public enum ApiType
    {
        /// <summary>
        /// The values are implicit and follow call order. Numbered duplicates such as HomeIndex2
        /// and HomeIndex3 are distinct steps.
        /// </summary>
        TitleGetUser = 0,
        HomeIndex,
        HomeIndex2,
        LiveList,
        LiveDeckSelect,
        LiveRecommend,
        CardDeckUpdate,
        LivePlay,
        LiveResult,
        ScenarioMainList,
        ScenarioMainPlay,
        ScenarioMainList2,
        HomeIndex3,
        GachaList,
        GachaPlay,
        GachaList2,
        HomeIndex4,
        ResumeLive,
    }

    public enum SceneType
    {
        /// <summary>
        /// Top is pinned at 0.
        /// </summary>
        Top = 0,
        Menu,
        Live
    }
}
