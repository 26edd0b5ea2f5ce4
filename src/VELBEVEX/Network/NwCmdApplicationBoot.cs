/*
 * Command for the boot API, wrapping a NwDataApplicationBoot that supplies the API name, number,
 * hash key names, post data and header data. Parse feeds the response bytes or text into the data
 * object, then Result turns a server error into a NetworkError, a missing payload into WWWError,
 * or a payload into a SucceededEvent call. SetJsonData fills the data from JSON with no network
 * call and runs the handler directly.
 */
using UnityEngine;
using System;

namespace VELBEVEX.Network
{
	/// <summary>
	/// 起動時通信取得メソッド
	/// </summary>
	public class NwCmdApplicationBoot : NwCmdBase
	{
		#region [vars]
		public Action<NwDataApplicationBoot.OutParameter> SucceededEvent;
		private NwDataApplicationBoot data = null;
		#endregion
		
		/// <summary>
        /// コンストラクタの初期化
		/// </summary>
		public NwCmdApplicationBoot()
		{
			// A no-op default lets Result invoke the handler even when none has been assigned.
			this.SucceededEvent = (_) => { };

			this.data = new NwDataApplicationBoot();
			this.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}

		/// <param name="data">Data.</param>
		public NwCmdApplicationBoot(NwDataApplicationBoot data)
		{
			this.SucceededEvent = (_) => { };

			this.data = data;
			this.urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		
		#region [properties]
		public NwDataApplicationBoot Data { get { return this.data; } }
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
				// Result runs inside the try, so an exception thrown by SucceededEvent is also
				// reported as ParseError.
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
		/// Returns null only when the data has no error and has a payload, after the handler has
		/// run.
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
				// The server error's code is split into type and id by NetworkError.
				result = new NetworkError(data.Error, data.ApiNumber);
			}
			return result;
		}

		/// <param name="json">Json.</param>
		public override void SetJsonData(string json)
		{
            data.SetJsonData(json);
			// The handler runs without checking Error or a null OutParam.
			this.SucceededEvent(data.OutParam);
        }
	}
}
