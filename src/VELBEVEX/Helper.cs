using System;
using System.Security.Cryptography;
using UnityEngine;

namespace VELBEVEX
{
	/// <summary>
	/// Small helpers for data kept on the device.
	/// </summary>
	public static class Helper
	{
		/// <summary>
		/// Reverses NetworkManager's save: decrypts the text, keeps the length stored under
		/// lengthPrefsKey and decodes that Base64 text.
		/// </summary>
		public static byte[] GetLoadByteData(string encrypted, string lengthPrefsKey)
		{
			string text = Encrypter.Decrypt(encrypted);
			int length = PlayerPrefs.GetInt(lengthPrefsKey, text.Length);
			return Convert.FromBase64String(text.Substring(0, Math.Min(length, text.Length)));
		}

		/// <summary>
		/// SHA-256 of the bytes as 64 lower-case hex digits.
		/// </summary>
		public static string Sha256(byte[] bytes)
		{
			return Convert.ToHexString(SHA256.HashData(bytes)).ToLowerInvariant();
		}
	}
}
