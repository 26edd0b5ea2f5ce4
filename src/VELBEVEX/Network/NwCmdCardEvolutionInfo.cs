/*
 * Requests evolution info for one card id. NwDataCardEvolutionInfo carries the API name and
 * number, hkeys and request fields, and after Parse stores the reply, Result decides between
 * SucceededEvent and a NetworkError.
 */
using System;

namespace VELBEVEX.Network
{
	public class NwCmdCardEvolutionInfo : NwCmdBase
	{
		/// <summary>
		/// Assign a handler before Parse or SetJsonData, since the empty default discards the
		/// result.
		/// </summary>
		public Action<NwDataCardEvolutionInfo.OutParameter> SucceededEvent = (a) => { };

		private NwDataCardEvolutionInfo data;

		public NwCmdCardEvolutionInfo()
		{
			data = new NwDataCardEvolutionInfo();
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardEvolutionInfo(string card_id)
		{
			data = new NwDataCardEvolutionInfo(card_id);
			// data is set before urlData because the URL parts are read from it.
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardEvolutionInfo(NwDataCardEvolutionInfo data)
		{
			this.data = data;
			urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		public NwDataCardEvolutionInfo Data
		{
			get
			{
				return data;
			}
		}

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
			NetworkError error = null;

			try
			{
				data.SetOutParam(Parser, bytes);
				error = Result();
			}
			catch (Exception)
			{
				// The ParseError carries data.ApiNumber, so the error identifies this API.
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

			// A null return means SucceededEvent ran; the two NetworkError cases, a reply Error or
			// a missing OutParam, skip it.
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
			// Fires SucceededEvent without Result's checks.
			SucceededEvent(data.OutParam);
		}
	}
}
