/*
 * Fetches the materials the player holds, each with an id, name, count and description.
 * Initialize, called from the constructor, sets an empty input and the shared header names, and
 * SetHeaderData and SetPostData add nothing. SetOutParam puts the Result envelope's data into
 * OutParam and its error into the base field. SetJsonData parses a bare OutParameter into OutParam
 * only.
 */
using VELBEVEX.Network;
using UnityEngine;
public class NwDataMyroomMaterialList : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;

    public NwDataMyroomMaterialList()
    {
        Initialize();
    }

    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public override string ApiName
    {
        get
        {
            return "/myroom/material_list/";
        }
    }

    public override int ApiNumber
    {
        get
        {
            return 904;
        }
    }

    /// <summary>
    /// Calling this again makes a new empty inParam and adds each header name to hkeyNames once
    /// more.
    /// </summary>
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
    }

    public void SetPostData(NwCmdBase cmd)
    {
    }

    public void SetHeaderData(NwCmdBase cmd)
    {
    }

    public override void SetOutParam(NwParseBase parser, byte[] bytes)
    {
        NwParseBase.Result<OutParameter> retType = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
        outParam = retType.data;
        error = retType.error;
    }
    public override void SetOutParam(NwParseBase parser, string text)
    {
        NwParseBase.Result<OutParameter> retType = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
        outParam = retType.data;
        error = retType.error;
    }

    public void SetJsonData(string json)
    {
        outParam = JsonUtility.FromJson<OutParameter>(json);
    }

    public class InParameter
    {
    }
    [System.Serializable]
    public class OutParameter
    {
        // 所持素材一覧
        public Material[] material_list;
        /// <summary>
        /// Has the same shape as the item entries in the item list reply, with material_ names in
        /// place of item_ names.
        /// </summary>
        [System.Serializable]
        public class Material {
            // 素材ID
            public int material_id;
            // 素材名
            public string material_name;
            // 所持数
            public int material_count;
            // 説明
            public string description;
        }
    }
}
