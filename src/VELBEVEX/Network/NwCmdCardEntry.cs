/*
 * Submits a list of code strings through NwDataCardEntry, which supplies the URL parts, hkeys and
 * request fields to NwCmdBase. The parsed reply is handed to SucceededEvent or turned into a
 * NetworkError.
 */
using System;
using System.Collections.Generic;

namespace VELBEVEX.Network
{
	public class NwCmdCardEntry : NwCmdBase
	{
		public Action<NwDataCardEntry.OutParameter> SucceededEvent = (a) => {};

		private NwDataCardEntry data;

		public NwCmdCardEntry()
		{
			data = new NwDataCardEntry();
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardEntry(List<string> codes)
		{
			// The code list goes to the data object, and urlData is derived afterwards from that
			// object.
			data = new NwDataCardEntry(codes);
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardEntry(NwDataCardEntry data)
		{
			this.data = data;
			urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		
		public NwDataCardEntry Data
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
				// Both Parse overloads share Result and differ only in feeding bytes or text to
				// SetOutParam with Parser.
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
			
			// With no Error, a null OutParam still counts as failure and returns WWWError rather
			// than calling the handler.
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
			// Skips the checks in Result, so SucceededEvent receives OutParam directly.
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
