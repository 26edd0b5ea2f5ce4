/*
 * Prepares one server API call for a given dress_battle_id and interprets its reply. The request
 * side runs through the data object: hkeys, post data and headers are all supplied by
 * NwDataDressDeckInfo. After Parse stores the output there, Result checks it and either fires
 * SucceededEvent and returns null, or returns a NetworkError with ApiNumber.
 */
using System;
using UnityEngine;

namespace VELBEVEX.Network
{
  public class NwCmdDressDeckInfo : NwCmdBase
  {
    public Action<NwDataDressDeckInfo.OutParameter> SucceededEvent = (a) => { };

    private NwDataDressDeckInfo data;

    public NwCmdDressDeckInfo()
    {
      this.data = new NwDataDressDeckInfo();
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    /// <summary>
    /// dress_battle_id is passed to the data constructor, and the URL is then derived from that
    /// data's ApiName and ApiNumber.
    /// </summary>
    public NwCmdDressDeckInfo(
      int dress_battle_id)
    {
      this.data = new NwDataDressDeckInfo(dress_battle_id);
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwCmdDressDeckInfo(
      NwDataDressDeckInfo data)
    {
      this.data = data;
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwDataDressDeckInfo Data { get { return this.data; } }

    protected override void AddHkeys()
    {
      hkeys = data.HkeyNames;
    }

    protected override void AddPost()
    {
      data.SetPostData(this);
    }

    /// <summary>
    /// Headers come from the data object, which writes them onto this command.
    /// </summary>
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
          // No Error but a null OutParam is classed as a WWWError, so callers never see a silent
          // success without output.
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
      // Bypasses Result, so a server Error in this data does not stop SucceededEvent from firing.
      data.SetJsonData(json);
      SucceededEvent(data.OutParam);
    }
  }
}
