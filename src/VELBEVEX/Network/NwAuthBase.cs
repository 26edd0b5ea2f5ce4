using System.Runtime.InteropServices;

namespace VELBEVEX.Network
{
	/// <summary>
	/// Credentials and session of the user: the account (user id, password, terminal and
	/// transfer ids) kept across starts, and the token and session id of this run.
	/// </summary>
	public class NwAuthBase
	{
		private string userId = string.Empty;
		private string userPassword = string.Empty;
		private string terminalId = string.Empty;
		private string transferId = string.Empty;
		private string sessionId = string.Empty;
		private string token = string.Empty;

		public NwAuthBase()
		{
			Clear();
		}

		public string UserId { get { return userId; } set { userId = value ?? string.Empty; } }
		public string UserPassword { get { return userPassword; } set { userPassword = value ?? string.Empty; } }
		public string TerminalId { get { return terminalId; } set { terminalId = value ?? string.Empty; } }
		public string TransferId { get { return transferId; } set { transferId = value ?? string.Empty; } }
		public string SessionId { get { return sessionId; } set { sessionId = value ?? string.Empty; } }

		/// <summary>
		/// Key of the request hash, the response check and the credential encryption. Without a
		/// token of the user's own it is the fixed key of NwConfig, the one the server also knows.
		/// </summary>
		public string Token { get { return token; } set { token = value ?? string.Empty; } }

		/// <summary>
		/// API version given by the login reply; 0 before login.
		/// </summary>
		public int ApiVersion { get; set; }

		public string DeviceName { get { return "PC " + RuntimeInformation.OSArchitecture; } }
		public string OSVersion { get { return RuntimeInformation.OSDescription; } }
		public string UserAgent { get { return "UnityPlayer (" + RuntimeInformation.OSDescription + ")"; } }

		/// <summary>
		/// A session is open (the login reply gave a session id).
		/// </summary>
		public bool IsLogin
		{
			get { return !string.IsNullOrEmpty(sessionId); }
		}

		/// <summary>
		/// An account is known, so login can be attempted.
		/// </summary>
		public bool IsLoginEnabled
		{
			get { return !string.IsNullOrEmpty(userId) && !string.IsNullOrEmpty(userPassword); }
		}

		/// <summary>
		/// Forgets the account and the session.
		/// </summary>
		public void Clear()
		{
			userId = string.Empty;
			userPassword = string.Empty;
			terminalId = string.Empty;
			transferId = string.Empty;
			Refresh();
		}

		/// <summary>
		/// Ends the session and goes back to the fixed key; the account is kept.
		/// </summary>
		public void Refresh()
		{
			sessionId = string.Empty;
			ApiVersion = 0;
			token = NetworkSetting.Config != null ? NetworkSetting.Config.FixedHashKey : string.Empty;
		}
	}
}
