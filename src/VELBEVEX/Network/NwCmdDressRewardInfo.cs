/*
 * Prepares one server API call that sends reward_shop_type and page_count, and interprets the
 * reply. The request parameters live in NwDataDressRewardInfo, which also writes hkeys, post data
 * and headers onto the command and stores the decoded response. Both Parse overloads funnel into
 * Result, so the outcome is always null after SucceededEvent or a NetworkError tagged with
 * ApiNumber.
 */
using System;
using UnityEngine;

namespace VELBEVEX.Network
{
  public class NwCmdDressRewardInfo : NwCmdBase
  {
    public Action<NwDataDressRewardInfo.OutParameter> SucceededEvent = (a) => { };

    private NwDataDressRewardInfo data;

    public NwCmdDressRewardInfo()
    {
      this.data = new NwDataDressRewardInfo();
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    /// <summary>
    /// reward_shop_type and page_count are forwarded to the data constructor unchanged; the URL
    /// follows from that data's ApiName and ApiNumber.
    /// </summary>
    public NwCmdDressRewardInfo(
      int reward_shop_type,
      int page_count)
    {
      this.data = new NwDataDressRewardInfo(reward_shop_type, page_count);
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwCmdDressRewardInfo(
      NwDataDressRewardInfo data)
    {
      this.data = data;
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwDataDressRewardInfo Data { get { return this.data; } }

    /// <summary>
    /// The hkey list is taken from the data object and replaces whatever hkeys held before.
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
        // A throw from SetOutParam or from a SucceededEvent handler lands here and is returned as
        // a ParseError.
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
      // Skips Result's checks, so handlers must cope with a null OutParam if the JSON gave no
      // output.
      SucceededEvent(data.OutParam);
    }
  }
}
