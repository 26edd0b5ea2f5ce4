/*
 * Parses MessagePack responses: Parse hands the raw body bytes to the command, and ToObject
 * decodes bytes into a T through a new ObjectUnpacker.
 */
using UnityEngine;
using System;
using MsgPack;

namespace MsgPack
{
	public class NwParse : VELBEVEX.Network.NwParseBase
	{
		public NwParse () :base()
		{
		
		}
		
		public override VELBEVEX.Network.NetworkError Parse (VELBEVEX.Network.NwCmdBase cmd, VELBEVEX.Network.HttpResponse response)
		{
			VELBEVEX.Network.NwLogger.WriteLog("---- MsgPack.Parse...");
			VELBEVEX.Network.NetworkError error = cmd.Parse (response.Bytes);
			return error;
		}
		
		public override T ToObject<T> (byte[] bytes)
		{
			T result = default(T);
			ObjectUnpacker unpacker = new ObjectUnpacker();
			
			try {
				result = unpacker.Unpack<T>(bytes);
			} catch (Exception e) {
				// Decoding failures are logged and swallowed, so the caller gets default(T)
				// instead of an exception.
				VELBEVEX.Network.NwLogger.WriteLog ("Exception: ToObject()" + e.ToString ());
			}
			
			return result;
		}
	}
}
