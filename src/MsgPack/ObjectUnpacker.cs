/*
 * Decodes MessagePack bytes into runtime objects by reflection. Unpack<T> wraps the bytes in a
 * MemoryStream and MsgPackReader, then the recursive Unpack(reader, Type) consumes one value per
 * call and branches on primitives, types registered in UnpackerMapping, arrays and map-encoded
 * objects whose string keys name fields. Every string payload is copied into the instance's shared
 * _buf, which CheckBufferSize grows and all nested calls reuse, so one instance must not decode on
 * two threads at once.
 */
using System.Collections.Generic;
using System;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
using System.Reflection;
using VELBEVEX.Network;

namespace MsgPack
{
	/**
	 * unpack runtime object
	 */
	public class ObjectUnpacker
	{
		/// <summary>
		/// Starts at 64 bytes and only ever grows; its contents are valid only right after the
		/// ReadValueRaw call that filled them.
		/// </summary>
		private byte[] _buf = new byte[64];
		private string indent = "  ";
		private string currIndent = string.Empty;
		
		private delegate object UnpackDelegate (ObjectUnpacker packer, MsgPackReader reader);
		
		/// <summary>
		/// Custom decoders, checked after primitives and before the array and object paths; the
		/// static constructor registers only string.
		/// </summary>
		private static Dictionary<Type, UnpackDelegate> UnpackerMapping;
		private static List<string> unpackLog = new List<string>();
		
		static ObjectUnpacker ()
		{
			UnpackerMapping = new Dictionary<Type, UnpackDelegate> ();
			UnpackerMapping.Add (typeof(string), new UnpackDelegate (StringUnpacker));
		}
		
		public T Unpack<T> (byte[] buf)
		{
			return Unpack<T> (buf, 0, buf.Length);
		}
		
		private T Unpack<T> (byte[] buf, int offset, int size)
		{
			T result;
			
			using (MemoryStream ms = new MemoryStream (buf, offset, size)) {
				result = Unpack<T> (ms);
			}
			
			return result;
		}
		
		private T Unpack<T> (Stream strm)
		{
			// Top-level primitives are refused, so T must be a string, an array or a type decoded
			// from a map.
			if (typeof(T).IsPrimitive) {
				throw new NotSupportedException ();
			}
			MsgPackReader reader = new MsgPackReader (strm);
			return (T)Unpack (reader, typeof(T));
		}
		
		/// <summary>
		/// paramName is used only in log messages, to name the field being decoded.
		/// </summary>
		private object Unpack (MsgPackReader reader, Type t, string paramName = null)
		{
			// primitive types
			if (t.IsPrimitive) {
				// Each primitive consumes exactly one MessagePack value; running out of input is a
				// FormatException.
				if (!reader.Read ()) {
					throw new FormatException ();
				}

				// int is lenient: it accepts signed and unsigned integers, numeric strings ("42"
				// gives 42, while a non-numeric string makes int.Parse throw) and doubles
				// truncated toward zero (3.9 gives 3); any other wire type, such as nil, yields 0.
				if(t.Equals(typeof(int))) {
					if (reader.IsSigned () ) {
						return reader.ValueSigned;
					} else if (reader.IsUnsigned ()) {
						return (int)reader.ValueUnsigned;
					}else if(reader.IsRaw()){
						CheckBufferSize((int)reader.Length);
						reader.ReadValueRaw (_buf, 0, (int)reader.Length);
						string msgpackStr = Encoding.UTF8.GetString (_buf, 0, (int)reader.Length);
						return int.Parse(msgpackStr);
					}else if(reader.Type == MsgPackType.Double){
						return (int)reader.ValueDouble;
					}
					return 0;
				} else if (t.Equals (typeof(uint)) && reader.IsUnsigned ()) {
					return reader.ValueUnsigned;
				}else if (t.Equals (typeof(double)) && reader.Type == MsgPackType.Double) {
					return reader.ValueDouble;
				}else if (t.Equals (typeof(float)) && reader.Type == MsgPackType.Single) {
					return reader.ValueFloat;
				} else if (t.Equals (typeof(long))) {
					// 64-bit signed values are taken first, then narrower signed values are
					// widened.
					if (reader.IsSigned64 ()) {
						return reader.ValueSigned64;
					} else if (reader.IsSigned ()) {
						return (long)reader.ValueSigned;
					}
				} else if (t.Equals (typeof(ulong))) {
					if (reader.IsUnsigned64 ()) {
						return reader.ValueUnsigned64;
					} else if (reader.IsUnsigned ()) {
						return (ulong)reader.ValueUnsigned;
					}
				} else {
					if (t.Equals (typeof(bool)) && reader.IsBoolean ()) {
						// Only the Boolean_True marker gives true.
						return reader.Type == MsgPackType.Boolean_True;
					} else if (t.Equals (typeof(byte)) && reader.IsUnsigned ()) {
						return (byte)reader.ValueUnsigned;
					} else if (t.Equals (typeof(sbyte)) && reader.IsSigned ()) {
						return (sbyte)reader.ValueSigned;
					} else if (t.Equals (typeof(short)) && reader.IsSigned ()) {
						return (short)reader.ValueSigned;
					} else if (t.Equals (typeof(ushort)) && reader.IsUnsigned ()) {
						return (ushort)reader.ValueUnsigned;
					} else if (t.Equals (typeof(char)) && reader.IsUnsigned ()) {
						return (char)reader.ValueUnsigned;
					}
					VELBEVEX.Network.NwLogger.AddLog(string.Format("Type not match: {0}<->{1}", t, reader.Type));
					throw new NotSupportedException ();
				}
			}
			// other types

			UnpackDelegate del;
			// A registered decoder reads its own value from the reader, since nothing has been
			// consumed yet at this point.
			if (UnpackerMapping.TryGetValue (t, out del)) {
				return del (this, reader);
			} 
			// deferred type
			if (t.IsArray) {
				// An array target accepts a MessagePack array or nil; nil gives a null array, not
				// an empty one.
				if (!reader.Read () || (!reader.IsArray () && reader.Type != MsgPackType.Nil)) {
					VELBEVEX.Network.NwLogger.AddLog(string.Format("Invalid format: {0}", paramName));
					throw new FormatException ();
				}
				if (reader.Type == MsgPackType.Nil) {
					return null;
				}
				Type elementType = t.GetElementType ();
				// The header's Length is the element count, and each element is decoded
				// recursively from the same reader in order; a header of length 3 leads to three
				// nested Unpack calls.
				Array arr = Array.CreateInstance (elementType, (int)reader.Length);
				PushIndentLog ();
				for (int i = 0; i < arr.Length; i++) {
					object e = Unpack (reader, elementType, paramName);
					arr.SetValue (e, i);
				}
				PopIndentLog ();

				return arr;
			} else {
				// object
				if(!reader.Read()) {
					throw new FormatException ();
				}
				if (reader.Type == MsgPackType.Nil) {
					return null;
				}
				
				// An interface-typed value is read as a type-name string, resolved with
				// Type.GetType, which must be concrete and assignable to the declared interface,
				// followed by the map holding the object's fields.
				if (t.IsInterface) {
					if (reader.Type != MsgPackType.Array && reader.Length != 2) {
						throw new FormatException ();
					}
					if (!reader.Read () || !reader.IsRaw ()) {
						throw new FormatException ();
					}
					CheckBufferSize ((int)reader.Length);
					reader.ReadValueRaw (_buf, 0, (int)reader.Length);
					Type declaredType = t;
					t = Type.GetType (Encoding.UTF8.GetString (_buf, 0, (int)reader.Length));
					if (t == null || t.IsAbstract || !declaredType.IsAssignableFrom (t)) {
						throw new FormatException ();
					}
					if (!reader.Read () || reader.Type == MsgPackType.Nil) {
						throw new FormatException ();
					}
				}
				if (!reader.IsMap ()) {
					VELBEVEX.Network.NwLogger.AddLog(string.Format("Invalid format: {0}", paramName));
					throw new FormatException ();
				}
				
				// GetUninitializedObject runs no constructor or field initializers, so fields
				// missing from the map keep their zero or null defaults.
				object result = FormatterServices.GetUninitializedObject (t);
				ReflectionCacheEntry entry = ReflectionCache.Lookup (t);
				
				// A map's Length counts key/value pairs, so each iteration reads one key and then
				// its value.
				int memberCount = (int)reader.Length;
				
				PushIndentLog();
				
				for (int i = 0; i < memberCount; i++) {
					// A key that is not a string is logged and skipped without reading its value,
					// except a map in key position, which aborts with FormatException.
					if (!reader.Read () || !reader.IsRaw ()) {
						if(reader.IsMap()){
							throw new FormatException();
						}
						VELBEVEX.Network.NwLogger.WriteLog(string.Format("Error parse: ({0})", i));
						continue;
					}
					CheckBufferSize ((int)reader.Length);
					reader.ReadValueRaw (_buf, 0, (int)reader.Length);
					string memberName = Encoding.UTF8.GetString (_buf, 0, (int)reader.Length);

					FieldInfo fi;
					if (!entry.FieldMap.TryGetValue (memberName, out fi)) {
						// For an unknown member name the value is read and discarded.
						SkipValue (reader);
						continue;
					}
					
					// Field values are decoded recursively with the field's declared type;
					// FieldMap is looked up by the member name as written in the data.
					object memberValue = Unpack (reader, fi.FieldType, memberName);
					fi.SetValue(result, memberValue);
				}
				
				// Types implementing IDeserializationCallback get a hook after all fields are set,
				// with this unpacker passed as the sender.
				IDeserializationCallback idc = result as IDeserializationCallback;
				if (idc != null) {
					idc.OnDeserialization (this);
				}
				
				PopIndentLog();
				
				return result;
			}
		}
		
		/// <summary>
		/// Consumes exactly one value of any kind: an array of n elements skips n values, a map of
		/// n pairs skips 2n, raw bytes are read into _buf to advance the stream, and other scalars
		/// are consumed by Read alone.
		/// </summary>
		private void SkipValue (MsgPackReader reader)
		{
			if (!reader.Read ()) {
				throw new FormatException ();
			}
			if (reader.IsRaw ()) {
				CheckBufferSize ((int)reader.Length);
				reader.ReadValueRaw (_buf, 0, (int)reader.Length);
			} else if (reader.IsArray ()) {
				int n = (int)reader.Length;
				for (int i = 0; i < n; i++) {
					SkipValue (reader);
				}
			} else if (reader.IsMap ()) {
				int n = (int)reader.Length;
				for (int i = 0; i < n * 2; i++) {
					SkipValue (reader);
				}
			}
		}
		
		/// <summary>
		/// Grows _buf to exactly size when it is too small and never shrinks it; a 100-byte string
		/// enlarges the 64-byte buffer to 100.
		/// </summary>
		private void CheckBufferSize (int size)
		{
			if (_buf.Length < size) {
				Array.Resize (ref _buf, size);
			}
		}
		
		private static void StringPacker (ObjectPacker packer, MsgPackWriter writer, object o)
		{
			writer.Write (Encoding.UTF8.GetBytes ((string)o));
		}
		
		/// <summary>
		/// Decoder registered for string: nil maps to null, a value that is not raw is a
		/// FormatException, and the bytes are decoded as UTF-8 through the caller's shared _buf.
		/// </summary>
		private static object StringUnpacker (ObjectUnpacker packer, MsgPackReader reader)
		{
			if (!reader.Read ()) {
				throw new FormatException ();
			}
			if (reader.Type == MsgPackType.Nil) {
				return null;
			}
			if (!reader.IsRaw ()) {
				throw new FormatException ();
			}
			packer.CheckBufferSize ((int)reader.Length);
			reader.ReadValueRaw (packer._buf, 0, (int)reader.Length);
			return Encoding.UTF8.GetString (packer._buf, 0, (int)reader.Length);
		}

		/// <summary>
		/// Conditional("UNITY_EDITOR") removes calls to these log helpers where that symbol is not
		/// defined; unpackLog is static, so every instance shares one list.
		/// </summary>
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		private void ClearLog()
		{
			unpackLog.Clear();
		}
		
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		private void AddLog(string buf)
		{
			unpackLog.Add(buf);
		}
		
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		public void WriteLog()
		{
			foreach(string str in unpackLog){
				VELBEVEX.Network.NwLogger.AddLog(str);
			}
			VELBEVEX.Network.NwLogger.WriteLog(null);
		}
		
		private void PushIndentLog()
		{
			currIndent += indent;
		}
		
		private void PopIndentLog()
		{
			// Must pair with an earlier PushIndentLog; with currIndent empty, Substring gets a
			// negative length and throws ArgumentOutOfRangeException.
			currIndent = currIndent.Substring(0, currIndent.Length - indent.Length);
		}
	}
}
