/*
 * Builds one server API call and turns its reply into a result. The data object supplies the hkey
 * names, post body and headers through the overridden Add hooks. When a reply arrives, either
 * Parse overload has that same object store the output, and Result turns it into a null error plus
 * a SucceededEvent call, or into a NetworkError tagged with ApiNumber. Request and response state
 * therefore share one data instance.
 */
using System;
using UnityEngine;

namespace VELBEVEX.Network
{
  public class NwCmdDebugMusicOpenAll : NwCmdBase
  {
    /// <summary>
    /// Starts as a no-op so Result and SetJsonData can invoke it without a null check; assigning
    /// with = replaces that default handler.
    /// </summary>
    public Action<NwDataDebugMusicOpenAll.OutParameter> SucceededEvent = (a) => { };

    private NwDataDebugMusicOpenAll data;

    public NwCmdDebugMusicOpenAll()
    {
      this.data = new NwDataDebugMusicOpenAll();
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwCmdDebugMusicOpenAll(
      NwDataDebugMusicOpenAll data)
    {
      this.data = data;
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwDataDebugMusicOpenAll Data { get { return this.data; } }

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
        // Any exception from SetOutParam, and also one thrown by a SucceededEvent handler inside
        // Result, ends up here as a ParseError.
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
