using System;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace VELBEVEX.Network
{
	/// <summary>
	/// Rijndael with a 256-bit block and key in CBC mode, as PHP mcrypt does it: the key is the
	/// UTF-8 bytes of the key text cut or zero-padded to 32 bytes, the IV is fixed (the key bytes
	/// themselves), the text is zero-padded to the block size, and the cipher text is Base64.
	/// Decryption drops the trailing zero padding.
	/// </summary>
	public class NwEncryptRJ256 : NwEncryptBase
	{
		private const int BlockBytes = 32;

		public override string EncryptByToken(string text, string key)
		{
			byte[] data = Process(true, Encoding.UTF8.GetBytes(text ?? string.Empty), key);
			return Convert.ToBase64String(data);
		}

		public override string DecryptByFixedIV(string text, string key)
		{
			byte[] data = Process(false, Convert.FromBase64String(text ?? string.Empty), key);
			return Encoding.UTF8.GetString(data);
		}

		private static byte[] Process(bool encrypt, byte[] input, string key)
		{
			byte[] keyBytes = new byte[BlockBytes];
			byte[] src = Encoding.UTF8.GetBytes(key ?? string.Empty);
			Array.Copy(src, keyBytes, Math.Min(src.Length, BlockBytes));

			var cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new RijndaelEngine(BlockBytes * 8)), new ZeroBytePadding());
			cipher.Init(encrypt, new ParametersWithIV(new KeyParameter(keyBytes), keyBytes));
			return cipher.DoFinal(input);
		}
	}
}
