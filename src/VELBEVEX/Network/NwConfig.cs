using UnityEngine;

namespace VELBEVEX.Network
{
	/// <summary>
	/// Settings of the API connection, loaded by NetworkSetting with Resources.Load("NwConfig").
	/// </summary>
	public class NwConfig : ScriptableObject
	{
		/// <summary>
		/// Address of the API server until the boot reply names one, without a trailing "/"
		/// (API names start with "/").
		/// </summary>
		public string BaseURL = string.Empty;

		/// <summary>
		/// Stage name sent in the apstage header until the boot reply names one.
		/// </summary>
		public string ApStageName = string.Empty;

		/// <summary>
		/// Key known to both sides: signs and encrypts everything before the user has a token.
		/// </summary>
		public string FixedHashKey = string.Empty;

		/// <summary>
		/// File the network log is written to; empty writes no file.
		/// </summary>
		public string LogFileName = string.Empty;

		/// <summary>
		/// Reads stored replies from streaming assets instead of connecting.
		/// </summary>
		public bool IsLocalConnect;

		/// <summary>
		/// Stores each reply for the local-connection mode.
		/// </summary>
		public bool IsLocalSave;

		/// <summary>
		/// False fails every request as Unavailable.
		/// </summary>
		public bool IsAvailable = true;

		/// <summary>
		/// How many times a request is sent again after it timed out.
		/// </summary>
		public int RetryCount;

		/// <summary>
		/// Seconds a sent request may take before it times out.
		/// </summary>
		public float TimeoutSeconds = 30f;

		/// <summary>
		/// Seconds to wait for the network to be reachable before sending.
		/// </summary>
		public float WaitConnectSeconds = 10f;
	}
}
