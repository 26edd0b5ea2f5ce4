/*
 * Asks "/movieviewer/get_url/" for the address of one movie: the movie id is sent as an integer
 * header, and the reply holds a single movie_url string. It follows the same sequence as the live
 * requests: Initialize creates InParam and lists header names before SetHeaderData runs, and a
 * parser fills OutParam.
 */
using VELBEVEX.Network;
using UnityEngine;

public class NwDataMovieviewerGetUrl : NwDataBase
{
	public override string ApiName { get { return "/movieviewer/get_url/"; } }
	public override int ApiNumber { get { return 1801; } }

	[System.Serializable]
	public class OutParameter
	{
		public string movie_url;
	}

	public class InParameter
	{
		/// <summary>
		/// Stays 0 under the parameterless constructor, and 0 is then what SetHeaderData sends.
		/// </summary>
		public int movie_id = 0;
	}

	private InParameter inParam;
	public InParameter InParam { get { return inParam; } }

	private OutParameter outParam;
	public OutParameter OutParam { get { return outParam; } }

	public NwDataMovieviewerGetUrl()
	{
		Initialize();
	}

	public NwDataMovieviewerGetUrl(int movie_id)
	{
		Initialize();
		inParam.movie_id = movie_id;
	}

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
		hkeyNames.Add("movie_id");
	}

	public void SetPostData(NwCmdBase cmd)
	{
	}

	public void SetHeaderData(NwCmdBase cmd)
	{
		cmd.SetHeaderIntParam("movie_id", inParam.movie_id);
	}

	public override void SetOutParam(NwParseBase parser, byte[] bytes)
	{
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(bytes);
		this.outParam = result.data;
		this.error = result.error;
	}

	public override void SetOutParam(NwParseBase parser, string text)
	{
		NwParseBase.Result<OutParameter> result = parser.ToObject<NwParseBase.Result<OutParameter>>(text);
		this.outParam = result.data;
		this.error = result.error;
	}

	public void SetJsonData(string json)
	{
		// Parses the bare object and leaves error unchanged.
		this.outParam = JsonUtility.FromJson<OutParameter>(json);
	}
}
