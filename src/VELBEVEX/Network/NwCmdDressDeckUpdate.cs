/*
 * Prepares one server API call that sends a list of strings and interprets the reply.
 * NwDataDressDeckUpdate owns the list, turns it into hkeys, post data and headers through the Add
 * hooks, and later holds the parsed output. Parse and SetJsonData both end by notifying
 * SucceededEvent, but only Parse reports errors, returning a NetworkError with ApiNumber or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VELBEVEX.Network
{
  public class NwCmdDressDeckUpdate : NwCmdBase
  {
    /// <summary>
    /// Defaults to a no-op delegate; using = instead of += drops any handler attached earlier.
    /// </summary>
    public Action<NwDataDressDeckUpdate.OutParameter> SucceededEvent = (a) => { };

    private NwDataDressDeckUpdate data;

    public NwCmdDressDeckUpdate()
    {
      this.data = new NwDataDressDeckUpdate();
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    /// <summary>
    /// update_deck_list goes straight to the data constructor; this class never reads or changes
    /// it.
    /// </summary>
    public NwCmdDressDeckUpdate(
      List<string> update_deck_list)
    {
      this.data = new NwDataDressDeckUpdate(update_deck_list);
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwCmdDressDeckUpdate(
      NwDataDressDeckUpdate data)
    {
      this.data = data;
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwDataDressDeckUpdate Data { get { return this.data; } }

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
        // Any failure while reading the bytes or running a success handler becomes a ParseError
        // rather than propagating to the caller.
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
      // Handlers are invoked even when OutParam is null, since this path has no checks.
      SucceededEvent(data.OutParam);
    }
  }
}
