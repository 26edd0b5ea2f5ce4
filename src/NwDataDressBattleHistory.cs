/*
 * Holds the input and the parsed reply of a request that sends one dress_id and receives a history
 * list. Each history entry holds a rank, the player's score, and the opponent's name, icon card,
 * character and score. Either constructor runs Initialize to create inParam and register header
 * key names. SetHeaderData then writes dress_id as an integer header, and SetOutParam or
 * SetJsonData fills OutParam.
 */
using UnityEngine;


public class NwDataDressBattleHistory : NwDataBase
{
    public NwDataDressBattleHistory()
    {
        Initialize();
    }

    /// <summary>
    /// For example, new NwDataDressBattleHistory(7) makes SetHeaderData send dress_id 7. The
    /// parameterless form sends 0 unless InParam.dress_id is set first.
    /// </summary>
    public NwDataDressBattleHistory(int dress_id)
    {
        Initialize();
        inParam.dress_id = dress_id;
    }

    public override string ApiName
    {
        get { return "/dress/battle_history/"; }
    }

    public override int ApiNumber
    {
        get { return 1701; }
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
        public int dress_id;
    }

    
    //OutParameter
    [System.Serializable]
    public class OutParameter
    {
        public History[] history_list;
        [System.Serializable]
        public class History
        {
            public int battle_result_rank;
            public int my_score;
            public OpponentData opponent_data;
            [System.Serializable]
            public class OpponentData
            {
                public string name;
                public string icon_card_id;
                public int chara_id;
                public int score;
            }
        }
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
        // The added dress_id key matches the header name written in SetHeaderData.
        hkeyNames.Add("dress_id");
    }


    //SetPostData
    public void SetPostData(VELBEVEX.Network.NwCmdBase cmd)
    {
    }


    //SetHeaderData
    public void SetHeaderData(VELBEVEX.Network.NwCmdBase cmd)
    {
        cmd.SetHeaderIntParam("dress_id",inParam.dress_id);
    }

    //SetOutParam 
    override public void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
    {
        // Both overloads overwrite outParam and error together, so after either call the fields
        // reflect that parsed reply.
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
        // This parses a bare OutParameter and leaves error as it was, so reading error afterwards
        // gives the value from any earlier SetOutParam call.
        outParam = JsonUtility.FromJson<OutParameter>(json);
    }
}
