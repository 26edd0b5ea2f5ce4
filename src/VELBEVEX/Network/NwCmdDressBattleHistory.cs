/*
 * Prepares one server API call keyed by dress_id and interprets its reply.
 * NwDataDressBattleHistory carries the request value, supplies hkeys, post fields and headers
 * through the overridden hooks, and then stores the parsed response. Parse reports the outcome:
 * null after SucceededEvent has run, otherwise a NetworkError naming ApiNumber.
 */
using System;
using UnityEngine;

namespace VELBEVEX.Network
{
  public class NwCmdDressBattleHistory : NwCmdBase
  {
    public Action<NwDataDressBattleHistory.OutParameter> SucceededEvent = (a) => { };

    private NwDataDressBattleHistory data;

    public NwCmdDressBattleHistory()
    {
      this.data = new NwDataDressBattleHistory();
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    /// <summary>
    /// dress_id is handed to the data constructor as is; the command keeps no copy of its own.
    /// </summary>
    public NwCmdDressBattleHistory(
      int dress_id)
    {
      this.data = new NwDataDressBattleHistory(dress_id);
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwCmdDressBattleHistory(
      NwDataDressBattleHistory data)
    {
      this.data = data;
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwDataDressBattleHistory Data { get { return this.data; } }

    protected override void AddHkeys()
    {
      hkeys = data.HkeyNames;
    }

    /// <summary>
    /// The data object writes the post fields onto this command itself, so the body layout is
    /// decided in NwDataDressBattleHistory.
    /// </summary>
    protected override void AddPost()
    {
      data.SetPostData(this);
    }

    protected override void AddHeader()
    {
      data.SetHeaderData(this);
    }


    public override NetworkError Parse(byte[] bytes)
    {
      NetworkError ret = null;
      try
      {
        data.SetOutParam(Parser, bytes);
        ret = Result();
      }
      catch(Exception)
      {
        ret = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
      }

      return ret;
    }

    public override NetworkError Parse(string text)
    {
      NetworkError ret = null;
      try
      {
        data.SetOutParam(Parser, text);
        ret = Result();
      }
      catch
      {
        ret = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
      }

      return ret;
    }

    NetworkError Result()
    {
      NetworkError err = null;
      if(data.Error == null)
      {
        if(data.OutParam != null)
        {
          SucceededEvent(data.OutParam);
        }
        else
        {
          err = new NetworkError(NetworkError.ClientType.WWWError, data.ApiNumber);
        }
      }
      else
      {
        err = new NetworkError(data.Error, data.ApiNumber);
      }
      return err;
    }

    public override void SetJsonData(string json)
    {
      data.SetJsonData(json);
      SucceededEvent(data.OutParam);
    }
  }
}
