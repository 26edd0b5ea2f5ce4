/*
 * Parses JSON responses: Parse hands the body text to the command's own Parse, and ToObject
 * converts JSON text into a T with Unity's JsonUtility.
 */
using UnityEngine;
using System;

namespace Json
{
	public class NwParse :VELBEVEX.Network.NwParseBase
	{
		public NwParse () :base()
		{
		
		}
		
		public override VELBEVEX.Network.NetworkError Parse (VELBEVEX.Network.NwCmdBase cmd, VELBEVEX.Network.HttpResponse response)
		{
			VELBEVEX.Network.NwLogger.WriteLog("---- Json.Parse...");
			VELBEVEX.Network.NetworkError error = cmd.Parse (response.Text);
			return error;
		}
		
		public override T ToObject<T> (string text)
		{
			T result = default(T);
			
			try {
				result = global::UnityEngine.JsonUtility.FromJson<T> (text);
			} catch (Exception e) {
				// Exceptions are logged and swallowed, so malformed JSON yields default(T), for
				// example null for a class.
				VELBEVEX.Network.NwLogger.WriteLog ("Exception: ToObject()" + e.ToString ());
			}
			
			return result;
		}
	}
}
