using System;

namespace MsgPack
{
	/*
	 Format name        first byte (in binary)
	positive FixNum    "0∗∗∗∗∗∗∗"  *: 0x00 - 0x7f
	negative FixNum    "111∗∗∗∗∗"  *: 0xe0 - 0xff
	nil      "11000000"  (0xc0)
	(never used)    "11000001"  (0xc1)
	false    "11000010"  (0xc2)
	true    "11000011"  (0xc3)
	float    "11001010"  (0xca)
	double    "11001011"  (0xcb)
	uint  8    "11001100"  (0xcc)
	uint 16    "11001101"  (0xcd)
	uint 32    "11001110"  (0xce)
	uint 64    "11001111"  (0xcf)
	 int  8    "11010000"  (0xd0)
	 int 16    "11010001"  (0xd1)
	 int 32    "11010010"  (0xd2)
	 int 64    "11010011"  (0xd3)
	raw  16    "11011010"  (0xda)
	raw  32    "11011011"  (0xdb)
	array  16    "11011100"  (0xdc)
	array  32    "11011101"  (0xdd)
	map  16    "11011110"  (0xde)
	map  32    "11011111"  (0xdf)
	FixRaw    "101?????"  (a: byte length) [a/32]
	FixArray    "1001????"  (a: array size) [a/16]
	FixMap    "1000????"  (a: map size) [a/16]
 
	 */
	public enum TypePrefixes : byte
	{
		/// <summary>
		/// Values 0x00 to 0x7f are the number itself, so this marker is a range start rather than a
		/// single tag.
		/// </summary>
		PositiveFixNum 		= 0x00,

		/// <summary>
		/// Bytes 0xe0 to 0xff encode -32 to -1 directly.
		/// </summary>
		NegativeFixNum 		= 0xe0,

		Nil 				= 0xc0,

		False 				= 0xc2,

		True 				= 0xc3,

		Float 				= 0xca,

		Double 				= 0xcb,

		UInt8 				= 0xcc,

		UInt16 				= 0xcd,
		
		UInt32 				= 0xce,

		UInt64 				= 0xcf,

		Int8 				= 0xd0,

		Int16 				= 0xd1,

		Int32 				= 0xd2,

		Int64 				= 0xd3,

		Raw16 				= 0xda,

		Raw32 				= 0xdb,

		Array16 			= 0xdc,

		Array32 			= 0xdd,

		Map16 				= 0xde,

		Map32 				= 0xdf,

		/// <summary>
		/// Low five bits carry the byte length, up to 31; FixArray and FixMap use the low four
		/// bits, up to 15 entries.
		/// </summary>
		FixRaw 				= 0xa0,

		FixArray 			= 0x90,

		FixMap 				= 0x80
	}
}
