/*
 * Requests a page of the card-release list, with sort order and genre, idle, category and brand
 * filters, and handles the reply through a NwDataCardReleaseList. That object builds the URL,
 * hkeys, post body and headers, then holds the decoded output and error that Result checks before
 * firing SucceededEvent.
 */
using MsgPack;

namespace VELBEVEX.Network
{
	public class NwCmdCardReleaseList : NwCmdBase
	{
		public System.Action<NwDataCardReleaseList.OutParameter> SucceededEvent;
		
		private NwDataCardReleaseList data;
		public NwDataCardReleaseList Data{ get { return data; } }

		public NwCmdCardReleaseList()
		{
			SucceededEvent = (a) =>
			{};
			data = new NwDataCardReleaseList();
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}

		/// <summary>
		/// All seven arguments are forwarded unchanged to NwDataCardReleaseList; no range checks
		/// happen here.
		/// </summary>
		public NwCmdCardReleaseList(int page_count, int sort_id, bool is_asc, int genre_filter_id, int idle_filter_id, int category_filter_id, int brand_filter_id)
		{
			SucceededEvent = (a) =>
			{};
			data = new NwDataCardReleaseList(page_count, sort_id, is_asc, genre_filter_id, idle_filter_id, category_filter_id, brand_filter_id);
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}
		
		public NwCmdCardReleaseList(NwDataCardReleaseList data)
		{
			SucceededEvent = (a) =>
			{};
			this.data = data;
			urlData = new UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		protected override void AddHkeys()
		{
			// Takes the hkey names straight from the data object.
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
            NetworkError workErr = null;
            try
            {
			    data.SetOutParam(Parser, bytes);
			    workErr = Result();
            }
            catch (System.Exception e)
            {
				workErr = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
            }
			return workErr;
		}

		public override NetworkError Parse(string text)
		{
            NetworkError workErr = null;
            try
            {
			    // Text replies go through the same Parser and Result path as byte replies; any
			    // failure becomes a ParseError.
			    data.SetOutParam(Parser, text);
			    workErr = Result();
            }
            catch
            {
				workErr = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
            }
			return workErr;
		}

		private NetworkError Result()
		{
			NetworkError workErr = null;
			// Three outcomes: a server error gives a NetworkError wrapping data.Error, missing
			// output gives a WWWError, otherwise the handler runs and null is returned.
			if (data.Error == null)
			{
				if (data.OutParam != null)
				{
					SucceededEvent(data.OutParam);
				}
				else
				{
					// 必要なデータが無かった....
					workErr = new NetworkError(NetworkError.ClientType.WWWError,
						                       data.ApiNumber);
				}
			}
			else
			{
				// エラーだった
				    workErr = new NetworkError(data.Error,
				                               data.ApiNumber);
			}
			return workErr;
		}
		
		public override void SetJsonData(string json) 
		{
			data.SetJsonData(json);
			// May pass a null OutParam, since neither Error nor OutParam is checked first.
			SucceededEvent(data.OutParam);
		}
	}
}
