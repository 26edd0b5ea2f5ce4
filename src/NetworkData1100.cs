/*
 * Request and response holders for the endpoints /purchase/history/, /purchase/item_list/,
 * /purchase/play_gacha/, /purchase/play_item/ and /resume/. Each class derives from NwDataBase,
 * and its constructor runs Initialize, which creates a fresh InParameter and appends header key
 * names, before storing the caller's values. SetHeaderData and SetPostData then copy those values
 * onto a command object, with receipt as the only value sent in a post body. A response comes back
 * through SetOutParam, which parses a Result wrapper and splits it into OutParam and the inherited
 * error member, or through SetJsonData, which fills OutParam alone using Unity's JsonUtility.
 * OutParam stays null until one of those runs.
 */
using System;
using UnityEngine;

using VELBEVEX;


///////////////////////////////////////////////////////////////////////////////
/// /purchase/history/
///////////////////////////////////////////////////////////////////////////////
public class NwDataPurchaseHistory : NwDataBase
{
    /// <summary>
    /// Created by Initialize, so every constructor path has a non-null instance before any input
    /// field is assigned.
    /// </summary>
    private InParameter inParam;
    /// <summary>
    /// Null until SetOutParam or SetJsonData stores a parsed response, and replaced by each later
    /// call.
    /// </summary>
    private OutParameter outParam;
    /// <summary>
    /// The parameterless form leaves page_count at its initializer value of 0, and SetHeaderData
    /// later writes that 0 as the header.
    /// </summary>
    public NwDataPurchaseHistory() { Initialize(); }
    /// <summary>
    /// Example: new NwDataPurchaseHistory(2) runs Initialize and then stores 2, so SetHeaderData
    /// writes a page_count header of 2.
    /// </summary>
    public NwDataPurchaseHistory(int page_count)
    {
        // 初期化
        Initialize();

        // パラメータの設定
        inParam.page_count = page_count;
    }

    /// <summary>
    /// This class has no ApiNumber override, unlike the item_list, play_gacha and play_item classes
    /// in this file, so the inherited value applies.
    /// </summary>
    public override string ApiName { get { return "/purchase/history/"; } }
	
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    /// <summary>
    /// Replaces inParam with a new instance, so calling it again after construction discards the
    /// constructor's values. The name list is kept in step with SetHeaderData: page_count is
    /// written as a header and is also listed here, so a new header parameter needs an entry in
    /// both places.
    /// </summary>
    public void Initialize()
    {
        // 送信データの初期化
        inParam = new InParameter();
        // The names up to api_version repeat across most classes in this file; page_count is the
        // only entry tied to this request's own input.
        hkeyNames.Add("uid");
        hkeyNames.Add("cver");
        hkeyNames.Add("hkeys");
        hkeyNames.Add("atime");
        hkeyNames.Add("device");
        hkeyNames.Add("User-Agent");
        hkeyNames.Add("apstage");
        hkeyNames.Add("hash");
        hkeyNames.Add("sid");
        hkeyNames.Add("api_version");
        hkeyNames.Add("page_count");
    }
    
    /// <summary>
    /// Writes nothing, because this request carries its single input as a header.
    /// </summary>
    public void SetPostData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }
    public void SetHeaderData(VELBEVEX.Network.NwCmdBase cmd)
    {
        // Sent as an integer header under the same name registered in Initialize.
        cmd.SetHeaderIntParam("page_count", inParam.page_count);
    }

    /// <summary>
    /// 受信した生データをNwパラメータのセット
    /// </summary>
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
    {
        // Parses the raw bytes into a Result wrapper, then copies its data into outParam and its
        // error into the inherited error member. Both are overwritten, so nothing from an earlier
        // response is kept.
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataPurchaseHistory.OutParameter>>(
            bytes
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    /// <summary>
    /// Same split as the byte overload, starting from text that is already decoded.
    /// </summary>
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, string text)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataPurchaseHistory.OutParameter>>(
            text
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    
    public void SetJsonData(string json)
    {
        // Fills only outParam and leaves error as it was. JsonUtility matches keys to field names
        // exactly, so the snake_case names in OutParameter must stay identical to the response
        // keys.
        outParam = UnityEngine.JsonUtility.FromJson<NwDataPurchaseHistory.OutParameter>(json);
    }

    /// <summary>
    /// 送信するパラメータ
    /// </summary>
    public class InParameter
    {
        public int page_count = default(int);
    }

    /// <summary>
    /// 受信する生データのパーサー
    /// </summary>
    [Serializable()]
    public class OutParameter
    {
        /// <summary>
        /// show_count and history_count arrive as separate integers; nothing here derives either
        /// one from the length of purchase_history_list.
        /// </summary>
        public int show_count = default(int);
        public int history_count = default(int);
        public OutParameter.PurchaseHistory[] purchase_history_list = default(OutParameter.PurchaseHistory[]);
        /// <summary>
        /// The [Serializable] attribute lets JsonUtility fill the elements of
        /// purchase_history_list; without it, SetJsonData would leave the array unfilled.
        /// </summary>
        [Serializable()]
        public class PurchaseHistory
        {
            public int product_count = default(int);
            /// <summary>
            /// Kept as the raw response string; any date parsing is left to the caller.
            /// </summary>
            public string purchase_at = default(string);
        }
    }
}
///////////////////////////////////////////////////////////////////////////////
/// /purchase/item_list/
///////////////////////////////////////////////////////////////////////////////
public class NwDataPurchaseItemList : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;
    /// <summary>
    /// InParameter has no fields, so there is nothing to pass and only the shared header keys go
    /// out.
    /// </summary>
    public NwDataPurchaseItemList()
    {
        // 初期化
        Initialize();
    }

    public override string ApiName { get { return "/purchase/item_list/"; } }
    public override int ApiNumber { get { return 1104; } }
	
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    /// <summary>
    /// Registers only the shared header names, because SetHeaderData and SetPostData write nothing
    /// for this request.
    /// </summary>
    public void Initialize()
    {
        // 送信データの初期化
        inParam = new InParameter();
        hkeyNames.Add("uid");
        hkeyNames.Add("cver");
        hkeyNames.Add("hkeys");
        hkeyNames.Add("atime");
        hkeyNames.Add("device");
        hkeyNames.Add("User-Agent");
        hkeyNames.Add("apstage");
        hkeyNames.Add("hash");
        hkeyNames.Add("sid");
        hkeyNames.Add("api_version");
    }
    
    public void SetPostData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }
    public void SetHeaderData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }

    /// <summary>
    /// 受信した生データをNwパラメータのセット
    /// </summary>
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataPurchaseItemList.OutParameter>>(
            bytes
            );
        // As in every SetOutParam here, both outParam and error are replaced with the parsed
        // result.
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, string text)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataPurchaseItemList.OutParameter>>(
            text
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    
    public void SetJsonData(string json)
    {
        // Leaves error untouched, unlike SetOutParam.
        outParam = UnityEngine.JsonUtility.FromJson<NwDataPurchaseItemList.OutParameter>(json);
    }

    /// <summary>
    /// 送信するパラメータ
    /// </summary>
    public class InParameter
    {
    }

    /// <summary>
    /// 受信する生データのパーサー
    /// </summary>
    [Serializable()]
    public class OutParameter
    {
        /// <summary>
        /// user_data is a single nested object, while item_list is an array of Item. Both nested
        /// types carry [Serializable] so that JsonUtility can fill them.
        /// </summary>
        public OutParameter.UserData user_data = default(OutParameter.UserData);
        public int limit_product_count = default(int);
        public OutParameter.Item[] item_list = default(OutParameter.Item[]);
        [Serializable()]
        public class UserData
        {
            public int product_rank = default(int);
        }
        [Serializable()]
        public class Item
        {
            public int item_id = default(int);
            public int item_count = default(int);
            /// <summary>
            /// product_id is a string, while item_id and item_count are integers.
            /// </summary>
            public string product_id = default(string);
        }
    }
}
///////////////////////////////////////////////////////////////////////////////
/// /purchase/play_gacha/
///////////////////////////////////////////////////////////////////////////////
public class NwDataPurchasePlayGacha : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;
    public NwDataPurchasePlayGacha() { Initialize(); }
    /// <summary>
    /// Stores all five inputs. SetHeaderData sends gacha_id, pack_id, product_id and price as
    /// headers, and SetPostData sends receipt in the post body.
    /// </summary>
    public NwDataPurchasePlayGacha(int gacha_id, int pack_id, string product_id, string receipt, int price)
    {
        // 初期化
        Initialize();

        // パラメータの設定
        inParam.gacha_id = gacha_id;
        inParam.pack_id = pack_id;
        inParam.product_id = product_id;
        inParam.receipt = receipt;
        inParam.price = price;
    }

    public override string ApiName { get { return "/purchase/play_gacha/"; } }
    public override int ApiNumber { get { return 1102; } }
	
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    /// <summary>
    /// Unlike most classes in this file, this list has no api_version entry; it ends with the four
    /// names that SetHeaderData writes.
    /// </summary>
    public void Initialize()
    {
        // 送信データの初期化
        inParam = new InParameter();
        hkeyNames.Add("uid");
        hkeyNames.Add("cver");
        hkeyNames.Add("hkeys");
        hkeyNames.Add("atime");
        hkeyNames.Add("device");
        hkeyNames.Add("User-Agent");
        hkeyNames.Add("apstage");
        hkeyNames.Add("hash");
        hkeyNames.Add("sid");
        hkeyNames.Add("gacha_id");
        hkeyNames.Add("pack_id");
        hkeyNames.Add("product_id");
        hkeyNames.Add("price");
    }
    
    public void SetPostData(VELBEVEX.Network.NwCmdBase cmd)
    {
        // receipt is the only value this class sends as post data, and it is the one input with no
        // entry in hkeyNames.
        cmd.SetPostStrParam("receipt", inParam.receipt);
    }
    public void SetHeaderData(VELBEVEX.Network.NwCmdBase cmd)
    {
        // Integer fields go through SetHeaderIntParam and product_id through SetHeaderStrParam,
        // matching the field types in InParameter.
        cmd.SetHeaderIntParam("gacha_id", inParam.gacha_id);
        cmd.SetHeaderIntParam("pack_id", inParam.pack_id);
        cmd.SetHeaderStrParam("product_id", inParam.product_id);
        cmd.SetHeaderIntParam("price", inParam.price);
    }

    /// <summary>
    /// 受信した生データをNwパラメータのセット
    /// </summary>
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataPurchasePlayGacha.OutParameter>>(
            bytes
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, string text)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataPurchasePlayGacha.OutParameter>>(
            text
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    
    public void SetJsonData(string json)
    {
        outParam = UnityEngine.JsonUtility.FromJson<NwDataPurchasePlayGacha.OutParameter>(json);
    }

    /// <summary>
    /// 送信するパラメータ
    /// </summary>
    public class InParameter
    {
        public int gacha_id = default(int);
        public int pack_id = default(int);
        /// <summary>
        /// product_id and receipt start as string.Empty rather than null, so the parameterless
        /// constructor passes empty strings to the command.
        /// </summary>
        public string product_id = string.Empty;
        public string receipt = string.Empty;
        public int price = default(int);
    }

    /// <summary>
    /// 受信する生データのパーサー
    /// </summary>
    [Serializable()]
    public class OutParameter
    {
        /// <summary>
        /// The response holds counters in user_data plus two card arrays, update_card_list and
        /// get_card_list, each built from its own nested types.
        /// </summary>
        public OutParameter.UserData user_data = default(OutParameter.UserData);
        public OutParameter.UpdateCard[] update_card_list = default(OutParameter.UpdateCard[]);
        public OutParameter.GetCard[] get_card_list = default(OutParameter.GetCard[]);
        [Serializable()]
        public class UserData
        {
            public int card_count = default(int);
            public int carddass_ticket = default(int);
            public int premium_ticket = default(int);
        }
        [Serializable()]
        public class UpdateCard
        {
            /// <summary>
            /// UpdateCard and GetCard each declare their own SkillData with different fields, so
            /// the two nested types cannot stand in for each other.
            /// </summary>
            public string card_id = default(string);
            public int version = default(int);
            public int category = default(int);
            public int genre = default(int);
            public int brand_id = default(int);
            public int rare = default(int);
            public int ap = default(int);
            public string compatibility = default(string);
            public int level = default(int);
            public int max_level = default(int);
            public int series_id = default(int);
            /// <summary>
            /// create_at stays a raw string, in the same way as purchase_at in the history
            /// response.
            /// </summary>
            public string create_at = default(string);
            public int pile_count = default(int);
            public int costume_id = default(int);
            public string illust_chara_id = default(string);
            public int evolution_type = default(int);
            public OutParameter.UpdateCard.SkillData skill_data = default(OutParameter.UpdateCard.SkillData);
            public int bp = default(int);
            public OutParameter.UpdateCard.DressData dress_data = default(OutParameter.UpdateCard.DressData);
            [Serializable()]
            public class SkillData
            {
                public int skill_id = default(int);
                public int skill_level = default(int);
                public int max_skill_level = default(int);
            }
            [Serializable()]
            public class DressData
            {
                public int style1_id = default(int);
                public int style2_id = default(int);
                public string theme1_name = default(string);
                public string theme2_name = default(string);
            }
        }
        [Serializable()]
        public class GetCard
        {
            public string card_id = default(string);
            public string card_name = default(string);
            public int category = default(int);
            public int genre = default(int);
            public int brand_id = default(int);
            public int rare = default(int);
            public int ap = default(int);
            public int max_level = default(int);
            public string compatibility = default(string);
            public OutParameter.GetCard.SkillData skill_data = default(OutParameter.GetCard.SkillData);
            public string illust_chara_id = default(string);
            public int evolution_type = default(int);
            public OutParameter.GetCard.EvolutionData evolution_data = default(OutParameter.GetCard.EvolutionData);
            /// <summary>
            /// has_voice and is_new are plain bools with false as their initializer value.
            /// </summary>
            public bool has_voice = default(bool);
            public bool is_new = default(bool);
            [Serializable()]
            public class SkillData
            {
                public int skill_id = default(int);
                public int skill_level = default(int);
                public string skill_name = default(string);
                public string skill_description = default(string);
            }
            [Serializable()]
            public class EvolutionData
            {
                public int next_evolution_type = default(int);
                /// <summary>
                /// Each evolution_data holds its own array of Material entries. possession_count
                /// and need_count are separate server values, and nothing in this class compares
                /// them.
                /// </summary>
                public OutParameter.GetCard.EvolutionData.Material[] material_list = default(OutParameter.GetCard.EvolutionData.Material[]);
                [Serializable()]
                public class Material
                {
                    public int material_id = default(int);
                    public string material_name = default(string);
                    public int possession_count = default(int);
                    public int need_count = default(int);
                }
            }
        }
    }
}
///////////////////////////////////////////////////////////////////////////////
/// /purchase/play_item/
///////////////////////////////////////////////////////////////////////////////
public class NwDataPurchasePlayItem : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;
    public NwDataPurchasePlayItem() { Initialize(); }
    /// <summary>
    /// Takes the same inputs as the play_gacha request minus gacha_id and pack_id: product_id and
    /// price go out as headers, and receipt goes in the post body.
    /// </summary>
    public NwDataPurchasePlayItem(string product_id, string receipt, int price)
    {
        // 初期化
        Initialize();

        // パラメータの設定
        inParam.product_id = product_id;
        inParam.receipt = receipt;
        inParam.price = price;
    }

    public override string ApiName { get { return "/purchase/play_item/"; } }
    public override int ApiNumber { get { return 1105; } }
	
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    /// <summary>
    /// Keeps api_version, unlike the play_gacha list, and adds product_id and price for the headers
    /// that SetHeaderData writes.
    /// </summary>
    public void Initialize()
    {
        // 送信データの初期化
        inParam = new InParameter();
        hkeyNames.Add("uid");
        hkeyNames.Add("cver");
        hkeyNames.Add("hkeys");
        hkeyNames.Add("atime");
        hkeyNames.Add("device");
        hkeyNames.Add("User-Agent");
        hkeyNames.Add("apstage");
        hkeyNames.Add("hash");
        hkeyNames.Add("sid");
        hkeyNames.Add("api_version");
        hkeyNames.Add("product_id");
        hkeyNames.Add("price");
    }
    
    public void SetPostData(VELBEVEX.Network.NwCmdBase cmd)
    {
        // receipt is again the only post value and has no entry in hkeyNames.
        cmd.SetPostStrParam("receipt", inParam.receipt);
    }
    public void SetHeaderData(VELBEVEX.Network.NwCmdBase cmd)
    {
        cmd.SetHeaderStrParam("product_id", inParam.product_id);
        cmd.SetHeaderIntParam("price", inParam.price);
    }

    /// <summary>
    /// 受信した生データをNwパラメータのセット
    /// </summary>
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataPurchasePlayItem.OutParameter>>(
            bytes
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, string text)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataPurchasePlayItem.OutParameter>>(
            text
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    
    public void SetJsonData(string json)
    {
        outParam = UnityEngine.JsonUtility.FromJson<NwDataPurchasePlayItem.OutParameter>(json);
    }

    /// <summary>
    /// 送信するパラメータ
    /// </summary>
    public class InParameter
    {
        public string product_id = string.Empty;
        public string receipt = string.Empty;
        public int price = default(int);
    }

    /// <summary>
    /// 受信する生データのパーサー
    /// </summary>
    [Serializable()]
    public class OutParameter
    {
        /// <summary>
        /// The whole response is this single flag, which starts as false.
        /// </summary>
        public bool is_succeeded = default(bool);
    }
}
///////////////////////////////////////////////////////////////////////////////
/// /resume/
///////////////////////////////////////////////////////////////////////////////
public class NwDataResume : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;
    /// <summary>
    /// Takes no inputs, so the request carries only the shared header keys.
    /// </summary>
    public NwDataResume()
    {
        // 初期化
        Initialize();
    }

    /// <summary>
    /// Like the history class, this one has no ApiNumber override.
    /// </summary>
    public override string ApiName { get { return "/resume/"; } }
	
    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public void Initialize()
    {
        // 送信データの初期化
        inParam = new InParameter();
        hkeyNames.Add("uid");
        hkeyNames.Add("cver");
        hkeyNames.Add("hkeys");
        hkeyNames.Add("atime");
        hkeyNames.Add("device");
        hkeyNames.Add("User-Agent");
        hkeyNames.Add("apstage");
        hkeyNames.Add("hash");
        hkeyNames.Add("sid");
        hkeyNames.Add("api_version");
    }
    
    /// <summary>
    /// Both writers are empty because InParameter has no fields.
    /// </summary>
    public void SetPostData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }
    public void SetHeaderData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }

    /// <summary>
    /// 受信した生データをNwパラメータのセット
    /// </summary>
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataResume.OutParameter>>(
            bytes
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    public override void SetOutParam(VELBEVEX.Network.NwParseBase parser, string text)
    {
        var tmpParam = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<NwDataResume.OutParameter>>(
            text
            );
        outParam = tmpParam.data;
        error = tmpParam.error;
    }
    
    public void SetJsonData(string json)
    {
        outParam = UnityEngine.JsonUtility.FromJson<NwDataResume.OutParameter>(json);
    }

    /// <summary>
    /// 送信するパラメータ
    /// </summary>
    public class InParameter
    {
    }

    /// <summary>
    /// 受信する生データのパーサー
    /// </summary>
    public class OutParameter
    {
        /// <summary>
        /// server_date and ticket_recovery_date stay raw strings, and ticket_recovery_seconds is
        /// taken as sent rather than computed from the two dates.
        /// </summary>
        public string server_date = default(string);
        public OutParameter.UserData user_data = default(OutParameter.UserData);
        /// <summary>
        /// UserData is marked [Serializable] so that JsonUtility can fill the nested user_data
        /// object in SetJsonData.
        /// </summary>
        [Serializable()]
        public class UserData
        {
            public int ticket = default(int);
            public string ticket_recovery_date = default(string);
            public int ticket_recovery_seconds = default(int);
        }
    }
}
