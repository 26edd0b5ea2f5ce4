// Stand-in for the msgpack-C# runtime (namespace MsgPack): the kinds of value MsgPackReader reports.
namespace MsgPack
{
	/// <summary>
	/// Kind of the value last read. Every string or binary encoding reads as Raw, every array
	/// encoding as Array and every map encoding as Map.
	/// </summary>
	public enum MsgPackType
	{
		Nil,
		Boolean_False,
		Boolean_True,
		PositiveFixNum,
		NegativeFixNum,
		UInt8,
		UInt16,
		UInt32,
		UInt64,
		Int8,
		Int16,
		Int32,
		Int64,
		Single,
		Double,
		Raw,
		Array,
		Map
	}
}
