using System;
using System.IO;
using UnityEngine;
using VELBEVEX;
using VELBEVEX.Network;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The network layer's data rules that need no connection: the credential encryption and the
	/// stored account.
	/// </summary>
	public class NetworkDataTests
	{
		[Fact]
		public void CredentialsDecryptOnlyWithTheirKey()
		{
			var rj = new NwEncryptRJ256();
			string cipher = rj.EncryptByToken("123456789", "user token");

			// A nine-byte plaintext still comes out as 32 bytes once padded.
			Assert.Equal(32, Convert.FromBase64String(cipher).Length);
			Assert.Equal("123456789", rj.DecryptByFixedIV(cipher, "user token"));
			// A wrong token gives different text rather than failing into the original.
			Assert.NotEqual("123456789", rj.DecryptByFixedIV(cipher, "other token"));
		}

		[Fact]
		public void TheStoredAccountLoadsBackAsNetworkManagerSavedIt()
		{
			EngineLoop.Reset();
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "nwdata-" + Guid.NewGuid().ToString("N"));
			var saved = new NetworkSaveData { UserId = "836877860", Password = "pw" };
			var json = Convert.ToBase64String(saved.Data);
			// The stored length goes under the same key that GetLoadByteData is given below.
			PlayerPrefs.SetInt("length", json.Length);

			var loaded = new NetworkSaveData();
			loaded.Data = Helper.GetLoadByteData(Encrypter.Encrypt(json), "length");

			Assert.Equal("836877860", loaded.UserId);
			Assert.Equal("pw", loaded.Password);
			// Resets again, so the changed persistentDataPath and prefs do not carry into other
			// tests.
			EngineLoop.Reset();
		}
	}
}
