/*
 * Request command around a NwDataCardCollectionList. Constructors create or accept the data object
 * and derive urlData from its API name and number, and the overridden hooks copy hkeys, post and
 * header data from it. Parse fills the output from bytes or text and returns null on success,
 * after SucceededEvent has received the output. SetJsonData fills the output from JSON and raises
 * SucceededEvent directly.
 */
using System;

namespace VELBEVEX.Network
{
	public class NwCmdCardCollectionList : NwCmdBase
	{
		private NwDataCardCollectionList data;

		public Action<NwDataCardCollectionList.OutParameter> SucceededEvent;

		public NwDataCardCollectionList Data => data;

		public NwCmdCardCollectionList()
		{
			// The field has no initializer, so it is always null here. The no-op delegate lets
			// Result and SetJsonData invoke it without a null check.
			if (SucceededEvent == null)
			{
				SucceededEvent = delegate
				{
				};
			}
			data = new NwDataCardCollectionList();
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardCollectionList(int page_count, int sort_id, bool is_asc, int genre_filter_id, int idle_filter_id, int category_filter_id, int brand_filter_id)
		{
			if (SucceededEvent == null)
			{
				SucceededEvent = delegate
				{
				};
			}
			data = new NwDataCardCollectionList(page_count, sort_id, is_asc, genre_filter_id, idle_filter_id, category_filter_id, brand_filter_id);
			urlData = new UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardCollectionList(NwDataCardCollectionList data)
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
		/// Result runs inside the try, so an exception thrown by a SucceededEvent handler is also
		/// reported as ParseError.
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
		/// A server error becomes a NetworkError carrying data.Error. A missing output with no
		/// error becomes WWWError. Only a present output calls SucceededEvent and returns null.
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
			// Unlike Result, this raises SucceededEvent without checking Error or a null OutParam.
			SucceededEvent(data.OutParam);
		}
	}
}
