/*
 * Prepares one server API call that sends reward_shop_item_id, have_count and
 * reward_exchange_count, and interprets the reply. NwDataDressRewardExchange carries those values
 * into hkeys, post body and headers, and later holds the parsed result. Parse returns null once
 * SucceededEvent has run, or a NetworkError with ApiNumber when the server reports an error,
 * output is missing, or parsing throws.
 */
using System;
using UnityEngine;

namespace VELBEVEX.Network
{
  public class NwCmdDressRewardExchange : NwCmdBase
  {
    public Action<NwDataDressRewardExchange.OutParameter> SucceededEvent = (a) => { };

    private NwDataDressRewardExchange data;

    public NwCmdDressRewardExchange()
    {
      this.data = new NwDataDressRewardExchange();
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    /// <summary>
    /// The three counts and the id are forwarded in this order to the data constructor without any
    /// validation here.
    /// </summary>
    public NwCmdDressRewardExchange(
      int reward_shop_item_id,
      int have_count,
      int reward_exchange_count)
    {
      this.data = new NwDataDressRewardExchange(reward_shop_item_id, have_count, reward_exchange_count);
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwCmdDressRewardExchange(
      NwDataDressRewardExchange data)
    {
      this.data = data;
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    /// <summary>
    /// Exposes the same data instance the command uses, so after a successful Parse its OutParam
    /// holds the decoded reply.
    /// </summary>
    public NwDataDressRewardExchange Data { get { return this.data; } }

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
          // Missing output with no server Error is reported as a WWWError for this ApiNumber.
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
      // Unlike Parse, this path fires SucceededEvent even if OutParam is null or the data carries
      // an Error.
      SucceededEvent(data.OutParam);
    }
  }
}
