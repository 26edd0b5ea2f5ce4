/*
 * Describes the request to the movie viewer info endpoint and holds its parsed reply, which is a
 * list of movies. The constructor runs Initialize, which creates an empty input object and
 * registers the header names the request carries. After the call returns, one of the SetOutParam
 * overloads unwraps the server's result envelope into OutParam and the inherited error field.
 * SetJsonData instead fills OutParam straight from a bare JSON object.
 */
using VELBEVEX.Network;
using UnityEngine;
public class NwDataMovieviewerInfo : NwDataBase
{
    private InParameter inParam;
    private OutParameter outParam;

    public NwDataMovieviewerInfo()
    {
        Initialize();
    }

    public InParameter InParam { get { return inParam; } }
    public OutParameter OutParam { get { return outParam; } }

    public override string ApiName
    {
        get
        {
            return "/movieviewer/info/";
        }
    }

    public override int ApiNumber
    {
        get
        {
            return 1800;
        }
    }

    public void Initialize()
    {
        inParam = new InParameter();

        // These are the header names registered for this request. The endpoint sends no parameters
        // of its own, so the list holds only the shared names.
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
        // The reply is a Result envelope: its data becomes OutParam and its error is stored on the
        // base class, replacing whatever an earlier call left in both.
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
        // Takes JSON shaped like OutParameter itself, without the envelope, and leaves error
        // unchanged.
        outParam = JsonUtility.FromJson<OutParameter>(json);
    }

    public class InParameter
    {
    }
    [System.Serializable]
    public class OutParameter
    {
        // 動画一覧
        public Movie[] movie_list;
        [System.Serializable]
        public class Movie {
            // 動画ID
            public int movie_id;
            // サムネイルのURL
            public string thumbnail_url;
            // サムネイルのハッシュ（変化したら、次回起動時に再取得）
            public string thumbnail_hash;
            // 動画タイトル
            public string title;
            // サブタイトル
            public string sub_title;
            // 配信終了日時
            public string end_date;
            // 新着判定（桜色背景をつける / その他の動画と区画わけしない。)
            public bool is_new;
        }
    }
}
