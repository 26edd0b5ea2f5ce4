// Stand-in for the msgpack-C# runtime (namespace MsgPack): a streaming MessagePack reader.
// It reads the old format and the newer str8/bin8/bin16/bin32 encodings (both as Raw).
using System;
using System.IO;

namespace MsgPack
{
	public class MsgPackReader
	{
		Stream _strm;
		byte[] _tmp = new byte[8];

		public MsgPackReader(Stream strm)
		{
			_strm = strm;
		}

		public MsgPackType Type { get; private set; }

		/// <summary>Byte count of a Raw, element count of an Array, pair count of a Map.</summary>
		public uint Length { get; private set; }

		public int ValueSigned { get; private set; }
		public uint ValueUnsigned { get; private set; }
		public long ValueSigned64 { get; private set; }
		public ulong ValueUnsigned64 { get; private set; }
		public float ValueFloat { get; private set; }
		public double ValueDouble { get; private set; }

		public bool IsBoolean() { return Type == MsgPackType.Boolean_True || Type == MsgPackType.Boolean_False; }
		public bool IsSigned() { return Type == MsgPackType.PositiveFixNum || Type == MsgPackType.NegativeFixNum || Type == MsgPackType.Int8 || Type == MsgPackType.Int16 || Type == MsgPackType.Int32; }
		public bool IsUnsigned() { return Type == MsgPackType.PositiveFixNum || Type == MsgPackType.UInt8 || Type == MsgPackType.UInt16 || Type == MsgPackType.UInt32; }
		public bool IsSigned64() { return IsSigned() || Type == MsgPackType.Int64; }
		public bool IsUnsigned64() { return IsUnsigned() || Type == MsgPackType.UInt64; }
		public bool IsRaw() { return Type == MsgPackType.Raw; }
		public bool IsArray() { return Type == MsgPackType.Array; }
		public bool IsMap() { return Type == MsgPackType.Map; }

		/// <summary>
		/// Reads the next value's header (and a scalar's value). False at the end of the stream.
		/// A Raw's bytes are then read with ReadValueRaw; array elements and map pairs follow as
		/// values of their own.
		/// </summary>
		public bool Read()
		{
			int x = _strm.ReadByte();
			if (x < 0) {
				return false;
			}
			if (x <= 0x7f) { SetInteger(MsgPackType.PositiveFixNum, x); }
			else if (x <= 0x8f) { SetLength(MsgPackType.Map, (uint)(x & 0x0f)); }
			else if (x <= 0x9f) { SetLength(MsgPackType.Array, (uint)(x & 0x0f)); }
			else if (x <= 0xbf) { SetLength(MsgPackType.Raw, (uint)(x & 0x1f)); }
			else if (x >= 0xe0) { SetInteger(MsgPackType.NegativeFixNum, (sbyte)x); }
			else {
				switch (x) {
				case 0xc0: Type = MsgPackType.Nil; break;
				case 0xc2: Type = MsgPackType.Boolean_False; break;
				case 0xc3: Type = MsgPackType.Boolean_True; break;
				case 0xc4: case 0xd9: SetLength(MsgPackType.Raw, ReadBig(1)); break;
				case 0xc5: case 0xda: SetLength(MsgPackType.Raw, ReadBig(2)); break;
				case 0xc6: case 0xdb: SetLength(MsgPackType.Raw, ReadBig(4)); break;
				case 0xca:
					Type = MsgPackType.Single;
					ValueFloat = BitConverter.Int32BitsToSingle((int)ReadTmp(4));
					break;
				case 0xcb:
					Type = MsgPackType.Double;
					ValueDouble = BitConverter.Int64BitsToDouble((long)ReadTmp(8));
					break;
				case 0xcc: SetInteger(MsgPackType.UInt8, (long)ReadBig(1)); break;
				case 0xcd: SetInteger(MsgPackType.UInt16, (long)ReadBig(2)); break;
				case 0xce: SetInteger(MsgPackType.UInt32, (long)ReadBig(4)); break;
				case 0xcf:
					Type = MsgPackType.UInt64;
					ValueUnsigned64 = ReadTmp(8);
					ValueSigned64 = (long)ValueUnsigned64;
					break;
				case 0xd0: SetInteger(MsgPackType.Int8, (sbyte)ReadBig(1)); break;
				case 0xd1: SetInteger(MsgPackType.Int16, (short)ReadBig(2)); break;
				case 0xd2: SetInteger(MsgPackType.Int32, (int)ReadBig(4)); break;
				case 0xd3: SetInteger(MsgPackType.Int64, (long)ReadTmp(8)); break;
				case 0xdc: SetLength(MsgPackType.Array, ReadBig(2)); break;
				case 0xdd: SetLength(MsgPackType.Array, ReadBig(4)); break;
				case 0xde: SetLength(MsgPackType.Map, ReadBig(2)); break;
				case 0xdf: SetLength(MsgPackType.Map, ReadBig(4)); break;
				default: throw new FormatException("Unsupported MessagePack type 0x" + x.ToString("x2"));
				}
			}
			return true;
		}

		/// <summary>Reads count bytes of the current Raw into buf at offset.</summary>
		public int ReadValueRaw(byte[] buf, int offset, int count)
		{
			_strm.ReadExactly(buf, offset, count);
			return count;
		}

		void SetLength(MsgPackType type, uint length)
		{
			Type = type;
			Length = length;
		}

		void SetInteger(MsgPackType type, long value)
		{
			Type = type;
			ValueSigned64 = value;
			ValueSigned = (int)value;
			ValueUnsigned = (uint)value;
			ValueUnsigned64 = (ulong)value;
		}

		uint ReadBig(int size)
		{
			return (uint)ReadTmp(size);
		}

		/// <summary>Reads a big-endian unsigned number of size bytes.</summary>
		ulong ReadTmp(int size)
		{
			_strm.ReadExactly(_tmp, 0, size);
			ulong v = 0;
			for (int i = 0; i < size; i++) {
				v = (v << 8) | _tmp[i];
			}
			return v;
		}
	}
}
