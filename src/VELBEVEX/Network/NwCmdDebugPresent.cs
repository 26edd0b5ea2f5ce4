/*
 * Prepares one server API call and turns its reply into a result, with the request carrying
 * item_type, item_id and item_count. NwDataDebugPresent holds both the request fields and the
 * parsed reply. The Add hooks pull hkeys, post data and headers from it, and Parse fills its
 * output before Result decides between success and a NetworkError. A null return from Parse means
 * SucceededEvent has already run.
 */
using System;
using UnityEngine;

namespace VELBEVEX.Network
{
  public class NwCmdDebugPresent : NwCmdBase
  {
    public Action<NwDataDebugPresent.OutParameter> SucceededEvent = (a) => { };

    private NwDataDebugPresent data;

    public NwCmdDebugPresent()
    {
      this.data = new NwDataDebugPresent();
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    /// <summary>
    /// Forwards item_type, item_id and item_count in that order to the data constructor; the URL is
    /// then built from the resulting data's ApiName and ApiNumber.
    /// </summary>
    public NwCmdDebugPresent(
      int item_type,
      string item_id,
      int item_count)
    {
      this.data = new NwDataDebugPresent(item_type, item_id, item_count);
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwCmdDebugPresent(
      NwDataDebugPresent data)
    {
      // Keeps the caller's instance by reference, so the caller sees whatever Parse later stores
      // in it through SetOutParam.
      this.data = data;
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwDataDebugPresent Data { get { return this.data; } }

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
          // A reply with no server error but no parsed output is reported as a WWWError rather
          // than treated as success.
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
