/*
 * Prepares one parameterless server API call and interprets its reply. NwDataDebugScenarioOpenAll
 * supplies the hkey names, post fields and headers through the Add hooks, and later receives the
 * parsed output. Parse returns null after firing SucceededEvent, or a NetworkError carrying
 * ApiNumber. SetJsonData offers a second route that fills the data from JSON and notifies
 * directly.
 */
using System;
using UnityEngine;

namespace VELBEVEX.Network
{
  public class NwCmdDebugScenarioOpenAll : NwCmdBase
  {
    public Action<NwDataDebugScenarioOpenAll.OutParameter> SucceededEvent = (a) => { };

    private NwDataDebugScenarioOpenAll data;

    public NwCmdDebugScenarioOpenAll()
    {
      this.data = new NwDataDebugScenarioOpenAll();
      // urlData is computed once here, so it reflects the ApiName and ApiNumber the data has at
      // construction.
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwCmdDebugScenarioOpenAll(
      NwDataDebugScenarioOpenAll data)
    {
      this.data = data;
      this.urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
    }

    public NwDataDebugScenarioOpenAll Data { get { return this.data; } }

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

    /// <summary>
    /// Returns null on success; a server-reported Error is checked first, then a missing OutParam,
    /// and SucceededEvent fires only when both checks pass.
    /// </summary>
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

    /// <summary>
    /// Skips the checks in Result: whatever SetJsonData leaves in OutParam, even null, is passed
    /// straight to SucceededEvent, and no error is returned.
    /// </summary>
    public override void SetJsonData(string json)
    {
      data.SetJsonData(json);
      SucceededEvent(data.OutParam);
    }
  }
}
