/*
 * Prepares one server API call that sends dress_battle_id, remind_battle_count and select_deck_id,
 * and interprets the reply. NwDataDressBattle holds those inputs, writes them onto the command
 * through the Add hooks, and afterwards stores the parsed output. Parse then yields null after
 * notifying SucceededEvent, or a NetworkError tagged with ApiNumber.
 */
using System;
using UnityEngine;

namespace VELBEVEX.Network
{
  public class NwCmdDressBattle : NwCmdBase
  {
    public Action<NwDataDressBattle.OutParameter> SucceededEvent = (a) => { };

    private NwDataDressBattle data;

    public NwCmdDressBattle()
    {
      this.data = new NwDataDressBattle();
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    /// <summary>
    /// The three ints go to the data constructor unchanged and in this order; no range checks
    /// happen here.
    /// </summary>
    public NwCmdDressBattle(
      int dress_battle_id,
      int remind_battle_count,
      int select_deck_id)
    {
      this.data = new NwDataDressBattle(dress_battle_id, remind_battle_count, select_deck_id);
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwCmdDressBattle(
      NwDataDressBattle data)
    {
      this.data = data;
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwDataDressBattle Data { get { return this.data; } }

    /// <summary>
    /// Assigns rather than appends, so any hkeys set earlier on this command are replaced by the
    /// data object's list.
    /// </summary>
    protected override void AddHkeys()
    {
      hkeys = data.HkeyNames;
    }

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
        // Catching Exception here also covers a handler that throws during Result, reporting it as
        // a ParseError for this ApiNumber.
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
      // Notifies without checking Error or OutParam, so handlers may receive null if the JSON
      // produced no output.
      SucceededEvent(data.OutParam);
    }
  }
}
