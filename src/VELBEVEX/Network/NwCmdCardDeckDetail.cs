/*
 * Request command around a NwDataCardDeckDetail, built from card ids and a selected master id or
 * from a ready data object. urlData comes from the data's API name and number, and hkeys, post and
 * header data are delegated to it. Parse fills the output and turns the outcome into a
 * NetworkError, null on success after SucceededEvent has run.
 */
using System;

namespace VELBEVEX.Network
{
	public class NwCmdCardDeckDetail : NwCmdBase
	{
		private NwDataCardDeckDetail data;

		public Action<NwDataCardDeckDetail.OutParameter> SucceededEvent;

		public NwDataCardDeckDetail Data => data;

		public NwCmdCardDeckDetail()
		{
			// Always null at this point, so the no-op delegate lets invocation skip null checks.
			if (SucceededEvent == null)
			{
				SucceededEvent = delegate
				{
				};
			}
			data = new NwDataCardDeckDetail();
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardDeckDetail(string card_ids, int select_master_id)
		{
			if (SucceededEvent == null)
			{
				SucceededEvent = delegate
				{
				};
			}
			data = new NwDataCardDeckDetail(card_ids, select_master_id);
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardDeckDetail(NwDataCardDeckDetail data)
		{
			if (SucceededEvent == null)
			{
				SucceededEvent = delegate
				{
				};
			}
			this.data = data;
			urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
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

		/// <summary>
		/// Any exception, including one from a SucceededEvent handler inside Result, becomes a
		/// ParseError tagged with the API number.
		/// </summary>
		public override NetworkError Parse(byte[] bytes)
		{
			try
			{
				data.SetOutParam(Parser, bytes);
				return Result();
			}
			catch (Exception)
			{
				return new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}
		}

		public override NetworkError Parse(string text)
		{
			try
			{
				data.SetOutParam(Parser, text);
				return Result();
			}
			catch
			{
				return new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}
		}

		/// <summary>
		/// Returns an error from data.Error when set, and WWWError when the output is missing.
		/// Otherwise it calls SucceededEvent and returns null.
		/// </summary>
		private NetworkError Result()
		{
			NetworkError result = null;
			if (data.Error == null)
			{
				if (data.OutParam != null)
				{
					SucceededEvent(data.OutParam);
				}
				else
				{
					result = new NetworkError(NetworkError.ClientType.WWWError, data.ApiNumber);
				}
			}
			else
			{
				result = new NetworkError(data.Error, data.ApiNumber);
			}
			return result;
		}

		public override void SetJsonData(string json)
		{
			data.SetJsonData(json);
			// Raised without checking Error or OutParam.
			SucceededEvent(data.OutParam);
		}
	}
}
