/*
 * Holds the inputs and the parsed reply of a request that sends dress_battle_id,
 * remind_battle_count and select_deck_id and receives a detailed result. Both constructors run
 * Initialize first, which creates inParam and registers header key names, including the three
 * inputs. SetHeaderData later copies the three inputs onto a command as integer header values
 * under those same names. The reply is parsed into OutParameter, a tree of unit entries in which
 * each unit holds user data and a deck card array.
 */
using System;
using UnityEngine;


public class NwDataDressBattle : NwDataBase
{
    public NwDataDressBattle()
    {
        Initialize();
    }

    /// <summary>
    /// For example, new NwDataDressBattle(12, 3, 2) leaves inParam at 12, 3 and 2. The
    /// parameterless constructor leaves all three at 0 until the caller edits them through InParam.
    /// Initialize must run before the assignments because it creates inParam.
    /// </summary>
    public NwDataDressBattle(int dress_battle_id, int remind_battle_count, int select_deck_id)
    {
        Initialize();
        inParam.dress_battle_id = dress_battle_id;
        inParam.remind_battle_count = remind_battle_count;
        inParam.select_deck_id = select_deck_id;
    }

    public override string ApiName
    {
        get { return "/dress/battle/"; }
    }

    public override int ApiNumber
    {
        get { return 1706; }
    }

    InParameter inParam;
    public InParameter InParam
    {
        get { return inParam; }
    }

    OutParameter outParam;
    public OutParameter OutParam
    {
        get { return outParam; }
    }


    //InParameter
    public class InParameter
    {
        public int dress_battle_id;
        public int remind_battle_count;
        public int select_deck_id;
    }

    
    //OutParameter
    [System.Serializable]
    public class OutParameter
    {
        public int style1_id;
        public int style2_id;
        public string secret_style_id_list;
        public int battle_result_id;
        public int get_coord_point;
        public UnitInfo[] unit_info_list;
        /// <summary>
        /// Nested types need [Serializable] so that JsonUtility in SetJsonData fills fields of
        /// their type. Without it, unit_info_list entries, user_data and deck_card_list would not
        /// be filled from JSON.
        /// </summary>
        [Serializable]
        public class UnitInfo
        {
            public int total_battle_point;
            public int default_battle_point;
            public UserData user_data;
            [Serializable]
            public class UserData
            {
                public string user_name;
                public int oshimen_id;
                public string icon_card_id;
                public int model_chara_id;
            }
            public DeckCard[] deck_card_list;
            [Serializable]
            public class DeckCard
            {
                public string card_id;
                public int costume_id;
                public int category;
                public int brand_id;
                public int rare;
                public string compatibility;
                public int evolution_type;
                public int style1_id;
                public int style2_id;
                public int theme_match_count;
                public bool is_match;
            }
            public int style1_match_bonus;
            public int style2_match_bonus;
            public int secret_style_match_bonus;
            public int theme_match_bonus;
            public int card_match_bonus;
        }
        public int series_comp_anime_id;
    }


    //Initialize
    public void Initialize()
    {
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
        // These three names match the header keys written in SetHeaderData.
        hkeyNames.Add("dress_battle_id");
        hkeyNames.Add("remind_battle_count");
        hkeyNames.Add("select_deck_id");
    }


    //SetPostData
    public void SetPostData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }


    //SetHeaderData
    public void SetHeaderData(VELBEVEX.Network.NwCmdBase cmd)
    {
        // Each input goes out as an integer header. This needs inParam to exist, which both
        // constructors ensure through Initialize.
        cmd.SetHeaderIntParam("dress_battle_id",inParam.dress_battle_id);
        cmd.SetHeaderIntParam("remind_battle_count",inParam.remind_battle_count);
        cmd.SetHeaderIntParam("select_deck_id",inParam.select_deck_id);
    }

    //SetOutParam 
    override public void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
    {
        // outParam and error are replaced together on every call, so a later reply overwrites the
        // earlier one.
        var res = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<OutParameter>>(bytes);

        outParam = res.data;
        error = res.error;

    }

    //SetOutParam 
    override public void SetOutParam(VELBEVEX.Network.NwParseBase parser, string text)
    {
        var res = parser.ToObject<VELBEVEX.Network.NwParseBase.Result<OutParameter>>(text);

        outParam = res.data;
        error = res.error;

    }


    //SetJsonData   
    public void SetJsonData(string json)
    {
        // The JSON is read as a bare OutParameter with no Result wrapper, and error keeps its
        // previous value.
        outParam = JsonUtility.FromJson<OutParameter>(json);
    }
}
