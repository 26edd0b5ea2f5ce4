// Stand-in for the msgpack-C# runtime (namespace MsgPack): packs objects into MessagePack and back.
// Objects become maps of their fields by name (ReflectionCache), arrays and lists arrays,
// dictionaries maps; reading accepts every integer encoding for any numeric field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

namespace MsgPack
{
	public class ObjectPacker
	{
		public byte[] Pack(object o)
		{
			using (var ms = new MemoryStream()) {
				Pack(new MsgPackWriter(ms), o);
				return ms.ToArray();
			}
		}

		public T Unpack<T>(byte[] buf)
		{
			using (var ms = new MemoryStream(buf)) {
				var reader = new MsgPackReader(ms);
				if (!reader.Read()) {
					throw new FormatException();
				}
				return (T)ReadValue(reader, typeof(T));
			}
		}

		void Pack(MsgPackWriter writer, object o)
		{
			switch (o) {
			case null: writer.WriteNil(); return;
			case bool b: writer.Write(b); return;
			case float f: writer.Write(f); return;
			case double d: writer.Write(d); return;
			case string s: writer.Write(s); return;
			case byte[] bytes: writer.Write(bytes); return;
			case byte or ushort or uint or ulong or char: writer.Write(System.Convert.ToUInt64(o)); return;
			case sbyte or short or int or long: writer.Write(System.Convert.ToInt64(o)); return;
			case Enum: writer.Write(System.Convert.ToInt64(o)); return;
			case IDictionary dict:
				writer.WriteMapHeader(dict.Count);
				foreach (DictionaryEntry e in dict) {
					writer.Write(System.Convert.ToString(e.Key));
					Pack(writer, e.Value);
				}
				return;
			case IList list:
				writer.WriteArrayHeader(list.Count);
				foreach (object e in list) {
					Pack(writer, e);
				}
				return;
			}
			var fields = ReflectionCache.Lookup(o.GetType()).FieldMap;
			writer.WriteMapHeader(fields.Count);
			foreach (var pair in fields) {
				writer.Write(pair.Key);
				Pack(writer, pair.Value.GetValue(o));
			}
		}

		/// <summary>
		/// Converts the value just read to t. typeof(object) takes the natural form
		/// (long/ulong, string, object[], Dictionary&lt;string, object&gt;).
		/// </summary>
		object ReadValue(MsgPackReader reader, Type t)
		{
			Type nullable = Nullable.GetUnderlyingType(t);
			if (nullable != null) {
				t = nullable;
			}
			switch (reader.Type) {
			case MsgPackType.Nil:
				return t.IsValueType && nullable == null ? Activator.CreateInstance(t) : null;
			case MsgPackType.Boolean_True:
			case MsgPackType.Boolean_False:
				return ConvertTo(reader.Type == MsgPackType.Boolean_True, t);
			case MsgPackType.Single:
				return ConvertTo(reader.ValueFloat, t);
			case MsgPackType.Double:
				return ConvertTo(reader.ValueDouble, t);
			case MsgPackType.UInt64:
				return ConvertTo(reader.ValueUnsigned64, t);
			case MsgPackType.Raw:
				var raw = new byte[reader.Length];
				reader.ReadValueRaw(raw, 0, raw.Length);
				return t == typeof(byte[]) ? raw : ConvertTo(Encoding.UTF8.GetString(raw), t);
			case MsgPackType.Array:
				return ReadArray(reader, t);
			case MsgPackType.Map:
				return ReadMap(reader, t);
			default:
				return ConvertTo(reader.ValueSigned64, t);
			}
		}

		static object ConvertTo(object v, Type t)
		{
			if (t == typeof(object) || t.IsInstanceOfType(v)) {
				return v;
			}
			if (t.IsEnum) {
				return Enum.ToObject(t, v);
			}
			return System.Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
		}

		object ReadArray(MsgPackReader reader, Type t)
		{
			int count = (int)reader.Length;
			Type elementType = t.IsArray ? t.GetElementType()
				: t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
			Array arr = Array.CreateInstance(elementType, count);
			for (int i = 0; i < count; i++) {
				Next(reader);
				arr.SetValue(ReadValue(reader, elementType), i);
			}
			if (t.IsArray || t == typeof(object)) {
				return arr;
			}
			var list = (IList)Activator.CreateInstance(t);
			foreach (object e in arr) {
				list.Add(e);
			}
			return list;
		}

		object ReadMap(MsgPackReader reader, Type t)
		{
			int count = (int)reader.Length;
			if (t == typeof(object) || typeof(IDictionary).IsAssignableFrom(t)) {
				var dict = t == typeof(object) ? new Dictionary<string, object>() : (IDictionary)Activator.CreateInstance(t);
				Type valueType = t.IsGenericType ? t.GetGenericArguments()[1] : typeof(object);
				for (int i = 0; i < count; i++) {
					Next(reader);
					string key = System.Convert.ToString(ReadValue(reader, typeof(object)));
					Next(reader);
					dict[key] = ReadValue(reader, valueType);
				}
				return dict;
			}
			object result = FormatterServices.GetUninitializedObject(t);
			var fields = ReflectionCache.Lookup(t).FieldMap;
			for (int i = 0; i < count; i++) {
				Next(reader);
				string key = System.Convert.ToString(ReadValue(reader, typeof(object)));
				Next(reader);
				FieldInfo fi;
				if (fields.TryGetValue(key, out fi)) {
					fi.SetValue(result, ReadValue(reader, fi.FieldType));
				} else {
					ReadValue(reader, typeof(object));
				}
			}
			return result;
		}

		static void Next(MsgPackReader reader)
		{
			if (!reader.Read()) {
				throw new FormatException();
			}
		}
	}
}
