/*
 * Holds my-room state shared through a singleton: per-room goods lists split by type, the selected
 * room and slot, the goods type being browsed, and the voice that is currently playing. Init
 * builds one RoomData per room from the room response, and UpdateCurrentRoomData later replaces
 * only the room at SelectRoomIndex after a goods update. The query methods read the list for
 * ListType, or for an explicit type, in the selected room and compare it against slot ChangeIndex,
 * so callers must set SelectRoomIndex, ListType and ChangeIndex first. The texture and voice
 * loaders build asset paths from AssetName format strings and hand them to LoaderManager.
 */
using System.Collections.Generic;
using UnityEngine;
using CRI.Adx2;
using System;
using VELBEVEX.Network;

public class MyroomDataManager : SingletonClass<MyroomDataManager> {

    // 押したグッズのインデックス
    int changeIndex = 0;
    // 今表示している部屋のインデックス
    int selectRoomIndex = 0;

    // 表示中のグッズの種類
    Icon.IconType listType = Icon.IconType.Poster;

    // 部屋ごとのグッズのデータリスト
    RoomData[] roomDataList;

    // マイルーム実行中かどうか
    bool isExecMyroom = false;

    // サウンドソース
    CriAtomSource loadSource = null;
    // ソースのキュー名
    string loadSourceName = string.Empty;

    /// <summary>
    /// 押したグッズのインデックス
    /// </summary>
    public int ChangeIndex
    {
        get { return this.changeIndex; }
        set { this.changeIndex = value; }
    }

    /// <summary>
    /// 今表示している部屋のインデックス
    /// </summary>
    public int SelectRoomIndex
    {
        get { return this.selectRoomIndex; }
        set { this.selectRoomIndex = value; }
    }
    
    /// <summary>
    /// 表示中のグッズの種類
    /// </summary>
    public Icon.IconType ListType
    {
        get { return this.listType; }
        set { this.listType = value; }
    }

    /// <summary>
    /// 部屋ごとのグッズのデータリスト
    /// </summary>
    public RoomData[] RoomDataList
    {
        // Only a getter is exposed, and Init is the only code here that replaces the array. The
        // caller still receives the same array instance, so it can change elements in place.
        get { return this.roomDataList; }
    }

    /// <summary>
    /// マイルーム実行中かどうか
    /// </summary>
    public bool IsExecMyroom
    {
        get { return this.isExecMyroom; }
        set { this.isExecMyroom = value; }
    }

    /// <summary>
    /// サウンドソース
    /// </summary>
    public CriAtomSource LoadSource
    {
        // Non-null only while a voice started by PlayGoodsVoice is held; PlayGoodsVoice stops and
        // clears it before loading the next one.
        get { return this.loadSource; }
    }

    /// <summary>
    /// 部屋グッズデータのリストを初期化
    /// </summary>
    /// <param name="datas"></param>
    public void Init(NwDataMyroom.OutParameter.RoomInfo[] datas)
    {
        // Sizing the array to datas.Length replaces any earlier rooms entirely. With an empty
        // array there are no rooms, and any lookup by SelectRoomIndex then throws.
        roomDataList = new RoomData[datas.Length];
        SetAllRoomData(datas);
    }

    /// <summary>
    /// 全ての部屋のグッズのデータを設定
    /// </summary>
    /// <param name="datas"></param>
    void SetAllRoomData(NwDataMyroom.OutParameter.RoomInfo[] datas)
    {
        // 部屋の数だけループ
        for (int j = 0; j < datas.Length; ++j)
        {
            // RoomData is a struct, but array elements are variables, so assigning through
            // roomDataList[j] changes the stored element rather than a copy.
            roomDataList[j].room_id = datas[j].room_id;
            roomDataList[j].total_ap = datas[j].total_ap;
            roomDataList[j].bonus_ap = datas[j].bonus_ap;

            // Fresh lists are created for every room, so no goods carry over from a previous Init.
            roomDataList[j].posterDataList = new List<NwDataMyroom.OutParameter.RoomInfo.Goods>();
            roomDataList[j].badgeDataList = new List<NwDataMyroom.OutParameter.RoomInfo.Goods>();
            roomDataList[j].dollDataList = new List<NwDataMyroom.OutParameter.RoomInfo.Goods>();
            
            // グッズリストの数だけループ
            for (int i = 0; i < datas[j].goods_list.Length; ++i)
            {
                // Null entries are skipped, and goods_type values other than Poster, Badge or Doll
                // fall through the switch and are dropped. As a result, positions in each list
                // count only the kept goods of that one type.
                if (datas[j].goods_list[i] != null)
                {
                    // 振り分ける
                    switch ((Icon.IconType)datas[j].goods_list[i].goods_type)
                    {
                        case Icon.IconType.Poster:
                            roomDataList[j].posterDataList.Add(datas[j].goods_list[i]);
                            break;
                        case Icon.IconType.Badge:
                            roomDataList[j].badgeDataList.Add(datas[j].goods_list[i]);
                            break;
                        case Icon.IconType.Doll:
                            roomDataList[j].dollDataList.Add(datas[j].goods_list[i]);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 現在の部屋のデータを更新
    /// </summary>
    /// <param name="data"></param>
    public void UpdateCurrentRoomData(NwDataMyroomGoodsUpdate.OutParameter.RoomData data)
    {
        // Only the selected room is rewritten and the other rooms keep their data from Init, so
        // SelectRoomIndex must still point at the room that was updated.
        roomDataList[selectRoomIndex].room_id = data.room_id;
        roomDataList[selectRoomIndex].total_ap = data.total_ap;
        roomDataList[selectRoomIndex].bonus_ap = data.bonus_ap;

        roomDataList[selectRoomIndex].posterDataList = new List<NwDataMyroom.OutParameter.RoomInfo.Goods>();
        roomDataList[selectRoomIndex].badgeDataList = new List<NwDataMyroom.OutParameter.RoomInfo.Goods>();
        roomDataList[selectRoomIndex].dollDataList = new List<NwDataMyroom.OutParameter.RoomInfo.Goods>();

        for (int i = 0; i < data.goods_list.Length; ++i)
        {
            if (data.goods_list[i] != null)
            {
                // The lists hold NwDataMyroom goods, so each updated entry is rebuilt as that type
                // field by field. Any field that both types share but that is not listed here is
                // left at its default.
                NwDataMyroom.OutParameter.RoomInfo.Goods goods = new NwDataMyroom.OutParameter.RoomInfo.Goods();
                goods.goods_type = data.goods_list[i].goods_type;
                goods.goods_id = data.goods_list[i].goods_id;
                goods.goods_name = data.goods_list[i].goods_name;
                goods.series_id = data.goods_list[i].series_id;
                goods.series_name = data.goods_list[i].series_name;
                goods.oshimen_ids = data.goods_list[i].oshimen_ids;
                goods.rare = data.goods_list[i].rare;
                goods.ap = data.goods_list[i].ap;
                goods.possession_count = data.goods_list[i].possession_count;

                // 振り分ける
                switch ((Icon.IconType)data.goods_list[i].goods_type)
                {
                    case Icon.IconType.Poster:
                        roomDataList[selectRoomIndex].posterDataList.Add(goods);
                        break;
                    case Icon.IconType.Badge:
                        roomDataList[selectRoomIndex].badgeDataList.Add(goods);
                        break;
                    case Icon.IconType.Doll:
                        roomDataList[selectRoomIndex].dollDataList.Add(goods);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 現在表示中の部屋内のグッズの種類と、選択中のIDのグッズが変更前のIDと同じかを判定
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool CheckOriginalCurrentTypeId(int id)
    {
        // Passes the browsed type converted to an int, which GetGoodsList casts back to
        // Icon.IconType.
        return CheckOriginalGoodsId(listType.GetHashCode(), id);
    }

    /// <summary>
    /// 指定のグッズの種類と、選択中のIDのグッズが変更前のIDと同じかを判定
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool CheckOriginalGoodsId(int type, int id)
    {
        // The type must be Poster, Badge or Doll, because otherwise GetGoodsList returns null and
        // the List constructor throws. changeIndex must also lie within the copied list, or the
        // indexer throws.
        List<NwDataMyroom.OutParameter.RoomInfo.Goods> list = new List<NwDataMyroom.OutParameter.RoomInfo.Goods>(GetGoodsList(type, selectRoomIndex));
        return id == list[changeIndex].goods_id;
    }

    /// <summary>
    /// 現在表示中の部屋内のグッズの変更前のデータを取得
    /// </summary>
    /// <returns></returns>
    public NwDataMyroom.OutParameter.RoomInfo.Goods GetOriginalCurrentTypeData()
    {
        return GetOriginalGoodsData(listType.GetHashCode());
    }

    /// <summary>
    /// 現在表示中の部屋内のグッズの変更前のデータを取得
    /// </summary>
    /// <returns></returns>
    public NwDataMyroom.OutParameter.RoomInfo.Goods GetOriginalGoodsData(int type)
    {
        List<NwDataMyroom.OutParameter.RoomInfo.Goods> list = new List<NwDataMyroom.OutParameter.RoomInfo.Goods>(GetGoodsList(type, selectRoomIndex));
        // Returns the goods currently held at slot ChangeIndex of the selected room, which is the
        // value before the player's pending change.
        return list[changeIndex];
    }

    /// <summary>
    /// 現在表示中の部屋内のグッズの種類と、選択中のIDのグッズが変更されたかどうかを判定
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool ShowCurrentListGoods(int id)
    {
        return ShowListGoods(listType.GetHashCode(), id);
    }

    /// <summary>
    /// 指定のグッズの種類と、選択中のIDのグッズが変更されたかどうかを判定
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool ShowListGoods(int type, int id)
    {
        // choose counts how many slots of this type already hold id. max takes possession_count
        // from the first matching slot and stays -1 when nothing matches.
        int choose = 0;
        int max = -1;

        // 現在表示中の部屋にグッズがいくつ設定されているのか調べ、現在設定可能数最大数が何個なのか取得
        List<NwDataMyroom.OutParameter.RoomInfo.Goods> list = new List<NwDataMyroom.OutParameter.RoomInfo.Goods>(GetGoodsList(type, selectRoomIndex));
        // Example: if id fills two slots and possession_count is 2, choose equals max, so the
        // result is true only when slot ChangeIndex already holds id. With only one of two placed
        // the result is true, and with no match choose 0 differs from max -1, which is also true.
        foreach (NwDataMyroom.OutParameter.RoomInfo.Goods goods in list)
        {
            if (goods.goods_id == id)
            {
                choose++;
                if (max == -1)
                {
                    max = goods.possession_count;
                }
            }
        }
        // 選択可能最大数よりも今の選択数が少ない、または選択数が現在のIDで選択可能最大数になってるけどIDが元と変わってるなら変更する
        return (choose != max || CheckOriginalGoodsId(type, id));
    }

    /// <summary>
    /// 現在表示している部屋のデータを取得
    /// </summary>
    /// <returns></returns>
    public RoomData GetCurrentRoomData()
    {
        // Returns the RoomData struct by value, so its int fields are copies while its three lists
        // are the same instances as in the stored element.
        return roomDataList[selectRoomIndex];
    }

    /// <summary>
    /// 現在表示中のグッズの種類を返す
    /// </summary>
    /// <returns></returns>
    public List<NwDataMyroom.OutParameter.RoomInfo.Goods> GetCurrentTypeGoodsList()
    {
        // ListType reads the same field as listType, so this matches the other current-type
        // helpers.
        return GetGoodsList(ListType.GetHashCode(), selectRoomIndex);
    }

    /// <summary>
    /// 現在表示中のルームの指定のグッズの種類を返す
    /// </summary>
    /// <returns></returns>
    public List<NwDataMyroom.OutParameter.RoomInfo.Goods> GetCurrentRoomGoodsList(int type)
    {
        return GetGoodsList(type, selectRoomIndex);
    }

    /// <summary>
    /// 指定の部屋の指定のグッズの種類を返す
    /// </summary>
    /// <returns></returns>
    List<NwDataMyroom.OutParameter.RoomInfo.Goods> GetGoodsList(int type, int index)
    {
        switch ((Icon.IconType)type)
        {
            case Icon.IconType.Poster:
                return roomDataList[index].posterDataList;
            case Icon.IconType.Badge:
                return roomDataList[index].badgeDataList;
            case Icon.IconType.Doll:
                return roomDataList[index].dollDataList;
        }

        // Reached for any type other than Poster, Badge or Doll; callers that copy or iterate the
        // result need one of those three.
        return null;
    }

    /// <summary>
    /// 現在表示中の部屋に飾るグッズの表示中の種類のテクスチャをロード
    /// </summary>
    /// <param name="id"></param>
    /// <param name="finishedEvent"></param>
    /// <param name="errorEvent"></param>
    public void LoadCurrentTypeMyRoomTexture(int id, Action<Texture2D> finishedEvent, Action errorEvent)
    {
        // The three current-type loaders forward the browsed type, and the Goods loaders below
        // choose the format string per type.
        LoadGoodsMyRoomTexture(listType.GetHashCode(), id, finishedEvent, errorEvent);
    }

    /// <summary>
    /// 現在表示中のグッズの種類の一覧で表示するテクスチャをロード
    /// </summary>
    /// <param name="id"></param>
    /// <param name="finishedEvent"></param>
    /// <param name="errorEvent"></param>
    public void LoadCurrentTypeListTexture(int id, Action<Texture2D> finishedEvent, Action errorEvent)
    {
        LoadGoodsListTexture(listType.GetHashCode(), id, finishedEvent, errorEvent);
    }

    /// <summary>
    /// 現在表示中のグッズの種類の詳細画像で表示するテクスチャをロード
    /// </summary>
    /// <param name="id"></param>
    /// <param name="finishedEvent"></param>
    /// <param name="errorEvent"></param>
    public void LoadCurrentTypeDetailTexture(int id, Action<Texture2D> finishedEvent, Action errorEvent)
    {
        LoadGoodsDetailTexture(listType.GetHashCode(), id, finishedEvent, errorEvent);
    }

    /// <summary>
    /// 指定のグッズの種類の部屋に飾られる画像で表示するテクスチャをロード
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    /// <param name="finishedEvent"></param>
    /// <param name="errorEvent"></param>
    public void LoadGoodsMyRoomTexture(int type, int id, Action<Texture2D> finishedEvent, Action errorEvent)
    {
        switch ((Icon.IconType)type)
        {
            case Icon.IconType.Poster:
                // Posters use PosterListFormat here and also in the list and detail loaders, so
                // all three load the same poster texture. An unknown type loads nothing and calls
                // neither callback.
                LoadTexture(string.Format(GameMaster.GetData<AssetName>().PosterListFormat, id), finishedEvent, errorEvent);
                break;
            case Icon.IconType.Badge:
                LoadTexture(string.Format(GameMaster.GetData<AssetName>().BadgeMyroomFormat, id), finishedEvent, errorEvent);
                break;
            case Icon.IconType.Doll:
                LoadTexture(string.Format(GameMaster.GetData<AssetName>().DollMyroomFormat, id), finishedEvent, errorEvent);
                break;
        }
    }

    /// <summary>
    /// 指定のグッズの種類の一覧で表示するテクスチャをロード
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    /// <param name="finishedEvent"></param>
    /// <param name="errorEvent"></param>
    public void LoadGoodsListTexture(int type, int id, Action<Texture2D> finishedEvent, Action errorEvent)
    {
        switch ((Icon.IconType)type)
        {
            case Icon.IconType.Poster:
                LoadTexture(string.Format(GameMaster.GetData<AssetName>().PosterListFormat, id), finishedEvent, errorEvent);
                break;
            case Icon.IconType.Badge:
                LoadTexture(string.Format(GameMaster.GetData<AssetName>().BadgeListFormat, id), finishedEvent, errorEvent);
                break;
            case Icon.IconType.Doll:
                LoadTexture(string.Format(GameMaster.GetData<AssetName>().DollListFormat, id), finishedEvent, errorEvent);
                break;
        }
    }

    /// <summary>
    /// 指定のグッズの種類の詳細画像で表示するテクスチャをロード
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    /// <param name="finishedEvent"></param>
    /// <param name="errorEvent"></param>
    public void LoadGoodsDetailTexture(int type, int id, Action<Texture2D> finishedEvent, Action errorEvent)
    {
        switch ((Icon.IconType)type)
        {
            case Icon.IconType.Poster:
                LoadTexture(string.Format(GameMaster.GetData<AssetName>().PosterListFormat, id), finishedEvent, errorEvent);
                break;
            case Icon.IconType.Badge:
                LoadTexture(string.Format(GameMaster.GetData<AssetName>().BadgeDetailFormat, id), finishedEvent, errorEvent);
                break;
            case Icon.IconType.Doll:
                LoadTexture(string.Format(GameMaster.GetData<AssetName>().DollDetailFormat, id), finishedEvent, errorEvent);
                break;
        }
    }

    /// <summary>
    /// 部屋の背景画像のテクスチャをロード
    /// </summary>
    /// <param name="finishedEvent"></param>
    public void LoadBgTexture(Action<Texture2D> finishedEvent, Action errorEvent)
    {
        // The format always receives 1, so the same background is loaded whichever room is
        // selected; the board and shelf loaders do the same.
        string path = string.Format(GameMaster.GetData<AssetName>().RoomBgFormat, 1);
        Debug.Log("path: " + path);
        LoadTexture(path, finishedEvent, errorEvent);
    }

    /// <summary>
    /// 部屋の掲示板のテクスチャをロード
    /// </summary>
    /// <param name="finishedEvent"></param>
    public void LoadBoardTexture(Action<Texture2D> finishedEvent, Action errorEvent)
    {
        string path = string.Format(GameMaster.GetData<AssetName>().RoomBoardFormat, 1);
        LoadTexture(path, finishedEvent, errorEvent);
    }

    /// <summary>
    /// 部屋の棚のテクスチャをロード
    /// </summary>
    /// <param name="finishedEvent"></param>
    public void LoadShelfTexture(Action<Texture2D> finishedEvent, Action errorEvent)
    {
        string path = string.Format(GameMaster.GetData<AssetName>().RoomShelfFormat, 1);
        LoadTexture(path, finishedEvent, errorEvent);
    }

    /// <summary>
    /// テクスチャのパスが指定されたので読み込む処理をし取得後処理を実行する
    /// </summary>
    /// <param name="path"></param>
    /// <param name="finishedEvent"></param>
    public void LoadTexture(string path, Action<Texture2D> finishedEvent, Action errorEvent)
    {
        // Success is judged by the asset alone. A non-null texture goes to finishedEvent, which
        // must be non-null, and a null one goes to errorEvent only when errorEvent was supplied.
        LoaderManager.LoadData<Texture2D>(path, (assetName, asset) =>
        {
            if(asset != null)
            {
                finishedEvent(asset);
            }
            else
            {
                if(errorEvent != null)
                {
                    errorEvent();
                }
            }
        });
    }

    public enum GoodsRarity
    {
        /// <summary>
        /// These values are compared as ints; DownloadGoodsVoiceData checks rare against Gold's
        /// value 3.
        /// </summary>
        Bronze = 1,
        Silver = 2,
        Gold = 3,
    }

    public enum GoodsType
    {
        /// <summary>
        /// Only Poster and Badge get a voice path format in the voice methods below.
        /// </summary>
        Poster = 1,
        Badge = 2, // カード
        Doll = 3
    }
    
    /// <summary>
    /// 部屋に配置されたグッズ情報
    /// </summary>
    public struct RoomData
    {
        public int room_id;                                 // 部屋ID
        public int total_ap;                                // 部屋全体のAP
        public int bonus_ap;                                // 部屋での合計の同一シリーズボーナスAP

        public List<NwDataMyroom.OutParameter.RoomInfo.Goods> posterDataList;       // ポスターのデータリスト
        public List<NwDataMyroom.OutParameter.RoomInfo.Goods> badgeDataList;        // カードのデータリスト
        public List<NwDataMyroom.OutParameter.RoomInfo.Goods> dollDataList;         // ぬいぐるみのデータリスト
    }

    // ボイスのダウンロード
    // レア度がゴールドならダウンロードする
    public void DownloadGoodsVoiceData(int rare, string id, GoodsType type)
    {
        // A download is requested only for Gold goods that IsDownloadGoodsVoiceData does not
        // report as already loaded.
        if ( rare != GoodsRarity.Gold.GetHashCode() || IsDownloadGoodsVoiceData(id, type)) return;

        // The cue name is the literal prefix followed by id unchanged, so id "12" gives "pr-012".
        // The check and play methods build the same name, so all three resolve the same path.
        string voiceName = "pr-0" + id;
        string path = string.Empty;
        switch (type)
        {
            case GoodsType.Poster:
                // ボイスはpromotionのサウンドファイルの場所を読み込む。
                path = string.Format(GameMaster.GetData<AssetName>().PosterVoiceFormat, voiceName);
                break;
            case GoodsType.Badge:
                // ボイスはサウンドファイルの場所を読み込む
                path = string.Format(GameMaster.GetData<AssetName>().CardVoiceFormat, voiceName);
                break;
        }
        LoaderManager.DownloadCpkData(path);
    }

    public bool IsDownloadGoodsVoiceData(string id, GoodsType type)
    {
        string voiceName = "pr-0" + id;
        string path = string.Empty;
        switch (type)
        {
            case GoodsType.Poster:
                // ボイスはpromotionのサウンドファイルの場所を読み込む。
                path = string.Format(GameMaster.GetData<AssetName>().PosterVoiceFormat, voiceName);
                break;
            case GoodsType.Badge:
                // ボイスはサウンドファイルの場所を読み込む
                path = string.Format(GameMaster.GetData<AssetName>().CardVoiceFormat, voiceName);
                break;
        }
        // Builds the same path as the download, so this check matches what DownloadGoodsVoiceData
        // requested.
        return LoaderManager.IsLoadedCpkData(path);

    }

    public void PlayGoodsVoice(string id, GoodsType type)
    {
        string voiceName = "pr-0" + id;
        string path = string.Empty;
        switch (type)
        {
            case GoodsType.Poster:
                // ボイスはpromotionのサウンドファイルの場所を読み込む。
                path = string.Format(GameMaster.GetData<AssetName>().PosterVoiceFormat, voiceName);
                break;
            case GoodsType.Badge:
                // ボイスはサウンドファイルの場所を読み込む
                path = string.Format(GameMaster.GetData<AssetName>().CardVoiceFormat, voiceName);
                break;
        }

        // 既にサウンド再生されてたら一旦削除
        if (loadSource != null)
        {
            // Stopping and unbinding the previous cue sheet first keeps at most one goods voice
            // bound under BinderType.Menu, and loadSourceName is the name used to unbind it.
            loadSource.Stop();
            LoaderManager.UnbindCpkSafe(BinderType.Menu, loadSourceName);
            loadSource = null;
            loadSourceName = string.Empty;
        }

        LoaderManager.LoadCpkData(BinderType.Menu, path, voiceName,
            (isSucceeded) => 
            {
                // Plays the cue named voiceName under the VOICE category and sets its volume from
                // that category's current setting. The cue sheet name is stored so the next call
                // can unbind it.
                loadSource = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(
                SoundCategory.VOICE,
                voiceName,
                false
                );
                loadSource.volume = CriAtom.GetCategoryVolume(SoundCategory.VOICE.ToString());
                loadSourceName = loadSource.cueSheet;
            });
    }
}
