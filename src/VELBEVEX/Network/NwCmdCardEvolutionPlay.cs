/*
 * Sends an evolution request made from a card id and an int rank. NwDataCardEvolutionPlay provides
 * what NwCmdBase needs to build it, and Parse decodes the reply, raising SucceededEvent on success
 * or returning a NetworkError.
 */
using System;

namespace VELBEVEX.Network
{
	public class NwCmdCardEvolutionPlay : NwCmdBase
	{
		public Action<NwDataCardEvolutionPlay.OutParameter> SucceededEvent = (a) => {};

		private NwDataCardEvolutionPlay data;

		public NwCmdCardEvolutionPlay()
		{
			data = new NwDataCardEvolutionPlay();
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardEvolutionPlay(string evolution_card_id, int evolution_rank)
		{
			// The card id and rank go to the data object unchanged.
			data = new NwDataCardEvolutionPlay(evolution_card_id, evolution_rank);
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardEvolutionPlay(NwDataCardEvolutionPlay data)
		{
			this.data = data;
			urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		
		public NwDataCardEvolutionPlay Data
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
			// The data object writes its post fields onto this command, as it does for headers in
			// AddHeader below.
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
				// Catches every exception, including those from SucceededEvent handlers, and
				// reports a ParseError for this ApiNumber.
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
			
			// For example, a reply with an Error returns NetworkError(data.Error, ApiNumber),
			// while no Error with OutParam set calls the handler and returns null.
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
			// Called without Result's Error and null checks.
			SucceededEvent(data.OutParam);
		}
	}
}
