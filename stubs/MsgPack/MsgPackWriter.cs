// Stand-in for the msgpack-C# runtime (namespace MsgPack): a streaming MessagePack writer.
// Strings are written in the old raw encoding (fixraw/raw16/raw32, no str8), integers of signed
// types in signed encodings and of unsigned types in unsigned ones.
using System;
using System.IO;
using System.Text;

namespace MsgPack
{
	public class MsgPackWriter
	{
		Stream _strm;
		byte[] _tmp = new byte[9];

		public MsgPackWriter(Stream strm)
		{
			_strm = strm;
		}

		public void WriteNil()
		{
			_strm.WriteByte(0xc0);
		}

		public void Write(bool x)
		{
			_strm.WriteByte((byte)(x ? 0xc3 : 0xc2));
		}

		public void Write(long x)
		{
			if (x >= 0 && x <= 0x7f) { _strm.WriteByte((byte)x); }
			else if (x < 0 && x >= -32) { _strm.WriteByte((byte)(sbyte)x); }
			else if (x >= sbyte.MinValue && x <= sbyte.MaxValue) { WriteBig(0xd0, (ulong)x, 1); }
			else if (x >= short.MinValue && x <= short.MaxValue) { WriteBig(0xd1, (ulong)x, 2); }
			else if (x >= int.MinValue && x <= int.MaxValue) { WriteBig(0xd2, (ulong)x, 4); }
			else { WriteBig(0xd3, (ulong)x, 8); }
		}

		public void Write(ulong x)
		{
			if (x <= 0x7f) { _strm.WriteByte((byte)x); }
			else if (x <= byte.MaxValue) { WriteBig(0xcc, x, 1); }
			else if (x <= ushort.MaxValue) { WriteBig(0xcd, x, 2); }
			else if (x <= uint.MaxValue) { WriteBig(0xce, x, 4); }
			else { WriteBig(0xcf, x, 8); }
		}

		public void Write(float x)
		{
			WriteBig(0xca, (uint)BitConverter.SingleToInt32Bits(x), 4);
		}

		public void Write(double x)
		{
			WriteBig(0xcb, (ulong)BitConverter.DoubleToInt64Bits(x), 8);
		}

		/// <summary>Writes the bytes as one raw value (header and bytes).</summary>
		public void Write(byte[] bytes)
		{
			WriteRawHeader(bytes.Length);
			_strm.Write(bytes, 0, bytes.Length);
		}

		public void Write(string s)
		{
			if (s == null) {
				WriteNil();
			} else {
				Write(Encoding.UTF8.GetBytes(s));
			}
		}

		public void WriteRawHeader(int len)
		{
			if (len < 32) { _strm.WriteByte((byte)(0xa0 | len)); }
			else if (len < 0x10000) { WriteBig(0xda, (ulong)len, 2); }
			else { WriteBig(0xdb, (ulong)len, 4); }
		}

		public void WriteArrayHeader(int len)
		{
			WriteHeader(0x90, 0xdc, len);
		}

		public void WriteMapHeader(int len)
		{
			WriteHeader(0x80, 0xde, len);
		}

		void WriteHeader(int fix, int code16, int len)
		{
			if (len < 16) { _strm.WriteByte((byte)(fix | len)); }
			else if (len < 0x10000) { WriteBig(code16, (ulong)len, 2); }
			else { WriteBig(code16 + 1, (ulong)len, 4); }
		}

		void WriteBig(int code, ulong v, int size)
		{
			_tmp[0] = (byte)code;
			for (int i = size; i > 0; i--) {
				_tmp[i] = (byte)v;
				v >>= 8;
			}
			_strm.Write(_tmp, 0, size + 1);
		}
	}
}
