/*
 * Prepares one parameterless server API call and interprets its reply. NwDataDressInfo supplies
 * the request parts through the Add hooks and stores the response when a Parse overload runs.
 * Result applies the shared rule: a server Error or a missing OutParam gives a NetworkError with
 * ApiNumber; otherwise SucceededEvent runs and null is returned.
 */
using System;
using UnityEngine;

namespace VELBEVEX.Network
{
  public class NwCmdDressInfo : NwCmdBase
  {
    public Action<NwDataDressInfo.OutParameter> SucceededEvent = (a) => { };

    private NwDataDressInfo data;

    public NwCmdDressInfo()
    {
      this.data = new NwDataDressInfo();
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwCmdDressInfo(
      NwDataDressInfo data)
    {
      // Shares the caller's object by reference, so request fields set on it beforehand are what
      // AddPost and AddHeader send.
      this.data = data;
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwDataDressInfo Data { get { return this.data; } }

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
        // The shared Parser is passed in so the data object can decode the raw bytes into its own
        // OutParam and Error.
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
      // Notifies directly with whatever OutParam SetJsonData produced; no NetworkError can come
      // from this path.
      SucceededEvent(data.OutParam);
    }
  }
}
