/*
 * Requests skill enhancement info for one card id. NwDataCardEnhanceSkillInfo owns the request
 * fields and the parsed reply, and this command passes them to NwCmdBase and turns the parse
 * result into SucceededEvent or a NetworkError.
 */
using System;

namespace VELBEVEX.Network
{
	public class NwCmdCardEnhanceSkillInfo : NwCmdBase
	{
		/// <summary>
		/// Handlers receive the parsed OutParameter; with the default empty lambda, nothing happens
		/// if none is set.
		/// </summary>
		public Action<NwDataCardEnhanceSkillInfo.OutParameter> SucceededEvent = (a) => {};

		private NwDataCardEnhanceSkillInfo data;
		
		public NwCmdCardEnhanceSkillInfo()
		{
			data = new NwDataCardEnhanceSkillInfo();
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardEnhanceSkillInfo(string card_id)
		{
			data = new NwDataCardEnhanceSkillInfo(card_id);
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardEnhanceSkillInfo(NwDataCardEnhanceSkillInfo data)
		{
			this.data = data;
			urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		
		public NwDataCardEnhanceSkillInfo Data
		{
			get
			{
				return data;
			}
		}

		protected override void AddHkeys()
		{
			// The hkey names come from the data object rather than being listed here.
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
			NetworkError error = null;

			try
			{
				// Result reads data.Error and data.OutParam, so it runs only after SetOutParam
				// returns without throwing.
				data.SetOutParam(Parser, bytes);
				error = Result();
			}
			catch (Exception)
			{
				error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}
			return error;
		}

		public override NetworkError Parse(string text)
		{
			NetworkError error = null;

			try
			{
				data.SetOutParam(Parser, text);
				error = Result();
			}
			catch
			{
				error = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}

			return error;
		}

		private NetworkError Result()
		{
			NetworkError error = null;
			
			// A NetworkError built from data.Error takes priority; WWWError covers a reply with
			// neither Error nor OutParam.
			if (data.Error == null)
			{
				if (data.OutParam != null)
				{
					SucceededEvent(data.OutParam);
				}
				else
				{
					error = new NetworkError(NetworkError.ClientType.WWWError, data.ApiNumber);
				}
			}
			else
			{
				error = new NetworkError(data.Error, data.ApiNumber);
			}

			return error;
		}

		public override void SetJsonData(string json)
		{
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
