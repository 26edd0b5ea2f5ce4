using System;
using System.Collections.Generic;
using System.IO;
using MsgPack;
using UnityEngine;
using VELBEVEX;
using VELBEVEX.Network;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The network layer's data rules that need no connection: the reply decoding, the credential
	/// encryption and the stored account.
	/// </summary>
	public class NetworkDataTests
	{
		public class Reply
		{
			public Error error;
			public Out data;
		}

		public class Error
		{
			public int code;
		}

		public class Out
		{
			public int count;
			public long total;
			public float rate;
			public double ratio;
			public bool is_new;
			public string name;
			public Item[] items;
		}

		public class Item
		{
			public string item_id;
			public int item_count;
		}

		[Fact]
		public void TheServerEncodingDecodesIntoTheReplyFields()
		{
			var data = new Out { count = -300, total = 5000000000L, rate = 1.5f, ratio = 0.25, is_new = true, name = "アイドル", items = new[] { new Item { item_id = "c1", item_count = 2 } } };
			byte[] bytes = new ObjectPacker().Pack(new Dictionary<string, object> { { "error", null }, { "data", data } });

			Reply reply = new ObjectUnpacker().Unpack<Reply>(bytes);

			Assert.Null(reply.error);
			Assert.Equal(-300, reply.data.count);
			Assert.Equal(5000000000L, reply.data.total);
			Assert.Equal(1.5f, reply.data.rate);
			Assert.Equal(0.25, reply.data.ratio);
			Assert.True(reply.data.is_new);
			Assert.Equal("アイドル", reply.data.name);
			Assert.Equal("c1", reply.data.items[0].item_id);
			Assert.Equal(2, reply.data.items[0].item_count);
		}

		[Fact]
		public void NewSpecStringsAndNumericStringsAreRead()
		{
			// {"name": str8 "ab", "count": "12"}
			byte[] bytes = { 0x82, 0xa4, (byte)'n', (byte)'a', (byte)'m', (byte)'e', 0xd9, 0x02, (byte)'a', (byte)'b', 0xa5, (byte)'c', (byte)'o', (byte)'u', (byte)'n', (byte)'t', 0xa2, (byte)'1', (byte)'2' };

			Out data = new ObjectUnpacker().Unpack<Out>(bytes);

			Assert.Equal("ab", data.name);
			Assert.Equal(12, data.count);
		}

		[Fact]
		public void CredentialsDecryptOnlyWithTheirKey()
		{
			var rj = new NwEncryptRJ256();
			string cipher = rj.EncryptByToken("123456789", "user token");

			Assert.Equal(32, Convert.FromBase64String(cipher).Length);
			Assert.Equal("123456789", rj.DecryptByFixedIV(cipher, "user token"));
			Assert.NotEqual("123456789", rj.DecryptByFixedIV(cipher, "other token"));
		}

		[Fact]
		public void TheStoredAccountLoadsBackAsNetworkManagerSavedIt()
		{
			EngineLoop.Reset();
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "nwdata-" + Guid.NewGuid().ToString("N"));
			var saved = new NetworkSaveData { UserId = "836877860", Password = "pw" };
			var json = Convert.ToBase64String(saved.Data);
			PlayerPrefs.SetInt("length", json.Length);

			var loaded = new NetworkSaveData();
			loaded.Data = Helper.GetLoadByteData(Encrypter.Encrypt(json), "length");

			Assert.Equal("836877860", loaded.UserId);
			Assert.Equal("pw", loaded.Password);
			EngineLoop.Reset();
		}
	}
}
