namespace VELBEVEX.Network
{
	/// <summary>
	/// Base of the data encryption used between the client and the API server: the password
	/// header is encrypted with the current token, and the credentials the server hands out
	/// (token, uid, pwd, sid) are decrypted with the token or the fixed key.
	/// </summary>
	public abstract class NwEncryptBase
	{
		/// <summary>
		/// Encrypts text with key; the result is text that can go in a header.
		/// </summary>
		public abstract string EncryptByToken(string text, string key);

		/// <summary>
		/// Decrypts text made by EncryptByToken with the same key.
		/// </summary>
		public abstract string DecryptByFixedIV(string text, string key);
	}
}
