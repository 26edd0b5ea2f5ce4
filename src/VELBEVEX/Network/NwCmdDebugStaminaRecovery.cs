/*
 * Prepares one parameterless server API call and interprets its reply. The command delegates every
 * request detail (hkeys, post body, headers) to its NwDataDebugStaminaRecovery instance, which
 * also receives the parsed response. Both Parse overloads share Result, so byte and text replies
 * reach the same success and error rules.
 */
using System;
using UnityEngine;

namespace VELBEVEX.Network
{
  public class NwCmdDebugStaminaRecovery : NwCmdBase
  {
    /// <summary>
    /// Handlers receive the parsed OutParameter; they run inside Parse's try block, so a throwing
    /// handler changes Parse's result to a ParseError.
    /// </summary>
    public Action<NwDataDebugStaminaRecovery.OutParameter> SucceededEvent = (a) => { };

    private NwDataDebugStaminaRecovery data;

    public NwCmdDebugStaminaRecovery()
    {
      this.data = new NwDataDebugStaminaRecovery();
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwCmdDebugStaminaRecovery(
      NwDataDebugStaminaRecovery data)
    {
      this.data = data;
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwDataDebugStaminaRecovery Data { get { return this.data; } }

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
        ret = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
      }

      return ret;
    }

    /// <summary>
    /// Mirrors the byte overload for a text reply; the bare catch turns any failure in parsing or
    /// in a success handler into a ParseError.
    /// </summary>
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
        // Wraps the server-supplied Error in a NetworkError, carrying ApiNumber alongside it.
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
