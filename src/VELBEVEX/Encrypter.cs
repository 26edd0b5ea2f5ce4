using System;
using System.Security.Cryptography;
using System.Text;

namespace VELBEVEX
{
	/// <summary>
	/// Encryption of data kept on the device (PlayerPrefs): AES with a key of the application,
	/// Base64 text in and out.
	/// </summary>
	public static class Encrypter
	{
		private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("VELBEVEX.Encrypter.Key"));
		private static readonly byte[] IV = MD5.HashData(Encoding.UTF8.GetBytes("VELBEVEX.Encrypter.IV"));

		public static string Encrypt(string text)
		{
			using (var aes = Aes.Create()) {
				aes.Key = Key;
				return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), IV));
			}
		}

		/// <summary>
		/// Throws on text that Encrypt did not make.
		/// </summary>
		public static string Decrypt(string text)
		{
			using (var aes = Aes.Create()) {
				aes.Key = Key;
				return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), IV));
			}
		}
	}
}
