/*
 * Sends a skill enhancement request built from a card id and an int skill level.
 * NwDataCardEnhanceSkillPlay supplies the request pieces NwCmdBase asks for and holds the parsed
 * reply that Parse reports through SucceededEvent or a NetworkError.
 */
using System;

namespace VELBEVEX.Network
{
	public class NwCmdCardEnhanceSkillPlay : NwCmdBase
	{
		public Action<NwDataCardEnhanceSkillPlay.OutParameter> SucceededEvent = (a) => {};

		private NwDataCardEnhanceSkillPlay data;

		public NwCmdCardEnhanceSkillPlay()
		{
			data = new NwDataCardEnhanceSkillPlay();
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		public NwCmdCardEnhanceSkillPlay(string enhance_card_id, int enhance_card_skill_level)
		{
			data = new NwDataCardEnhanceSkillPlay(enhance_card_id, enhance_card_skill_level);
			urlData = new NwCmdBase.UrlData(data.ApiName, data.ApiNumber);
		}

		/// <summary>
		/// Reuses a caller-built data object, so the caller can read the same parsed result through
		/// Data afterwards.
		/// </summary>
		public NwCmdCardEnhanceSkillPlay(NwDataCardEnhanceSkillPlay data)
		{
			this.data = data;
			urlData = new NwCmdBase.UrlData(this.data.ApiName, this.data.ApiNumber);
		}
		
		public NwDataCardEnhanceSkillPlay Data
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
				// A handler that throws during Result is caught here too, so the caller gets
				// ParseError even though parsing itself succeeded.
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
			
			// data.Error is checked first, then OutParam; only the case with no Error and a
			// non-null OutParam returns null.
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
			// There is no Error check here, and SucceededEvent fires with OutParam as it stands,
			// null or not.
			data.SetJsonData(json);
			SucceededEvent(data.OutParam);
		}
	}
}
