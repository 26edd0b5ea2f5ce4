/*
 * Command for the account creation API, built the same way as the boot command around a
 * NwDataUserEntry. Parse fills the data from bytes or text, and Result maps a server error, a
 * missing payload or a payload to an error, WWWError or a SucceededEvent call.
 * NetworkManager.ExecEntry sets the handler to decrypt and save the new credentials.
 */
using UnityEngine;
using System;

namespace VELBEVEX.Network
{
	/// <summary>
	/// ユーザアカウント作成取得メソッド
	/// </summary>
	public class NwCmdUserEntry : NwCmdBase
	{
		#region [vars]

		public Action<NwDataUserEntry.OutParameter> SucceededEvent;
		private NwDataUserEntry data = null;
		#endregion


		/// <summary>
		/// コンストラクタの初期化
		/// </summary>
		public NwCmdUserEntry()
		{
			// A no-op default lets Result invoke the handler safely before one is assigned.
			this.SucceededEvent = (_) => { };

			this.data = new NwDataUserEntry();
			this.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		/// <param name="data">Data.</param>
		public NwCmdUserEntry(NwDataUserEntry data)
		{
			this.SucceededEvent = (_) => { };

			this.data = data;
			this.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		#region [properties]
		public NwDataUserEntry Data { get { return this.data; } }
		#endregion


		
		/// <summary>
		/// ハッシュ値をつかう項目をセットするメソッド
		/// </summary>
		protected override void AddHkeys()
		{
			hkeys = data.HkeyNames;
		}

		/// <summary>
		/// コマンド取得メソッドをPost部へセットする
		/// </summary>
		protected override void AddPost()
		{
			this.data.SetPostData(this);
		}

		/// <summary>
		/// コマンド取得メソッドをHeader部へセットする
		/// </summary>
		protected override void AddHeader()
		{
			this.data.SetHeaderData(this);
		}




		/// <summary>
		/// パースするメソッド
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns></returns>
		public override NetworkError Parse(byte[] bytes)
		{
			NetworkError result = null;
			try
			{
				// The handler also runs inside this try, so its exceptions become ParseError with
				// this API's number.
				this.data.SetOutParam(Parser, bytes);
				result = Result();
			}
			catch(Exception)
			{
				result = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}
			return result;
		}

		/// <summary>
		/// パースするメソッド
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public override NetworkError Parse(string text)
		{
			NetworkError result = null;
			try
			{
				this.data.SetOutParam(Parser, text);
				result = Result();
			}
			catch
            {
                result = new NetworkError(NetworkError.ClientType.ParseError, data.ApiNumber);
			}
			return result;
		}

		/// <summary>
		/// A server error takes precedence; a missing payload without an error is reported as
		/// WWWError.
		/// </summary>
		private NetworkError Result()
		{
			NetworkError result = null;
			if (data.Error == null)
			{
				if (data.OutParam != null)
				{
					this.SucceededEvent(data.OutParam);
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

		/// <param name="json">Json.</param>
		public override void SetJsonData(string json)
		{
			data.SetJsonData(json);
			// Used by the tutorial path: the handler gets whatever payload the JSON produced, even
			// null.
			this.SucceededEvent(data.OutParam);
		}
	}
}
