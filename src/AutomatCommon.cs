/*
 * Shared helpers for a bytecode state machine. The opcode enum groups its codes into numbered
 * ranges, and the interpreter classifies a code by testing it against each range's first and last
 * markers. A cached endianness check decides whether 4-byte ints and floats have their bytes
 * reversed. Read helpers take fixed-size and length-prefixed fields from a MemoryStream and
 * convert them with BitConverter in the machine's native order.
 */
using System;
using System.IO;

public class AutomatCommon
{
	public enum EInstr
	{
		// operators
		OP_FIRST_OP = 0,
		/// <summary>
		/// OP_ADD through OP_USUB take the consecutive values 0 to 12, so the range test
		/// OP_FIRST_OP..OP_LAST_OP covers all thirteen operators.
		/// </summary>
		OP_ADD = OP_FIRST_OP,
		OP_SUB,
		OP_MUL,
		OP_DIV,
		OP_MOD,
		OP_NOT,
		OP_AND,
		OP_OR,
		OP_BITAND,
		OP_BITOR,
		OP_BITXOR,
		OP_UADD,
		OP_USUB,
		OP_LAST_OP = OP_USUB,

		// compares
		CMP_FIRST_CMP = 20,
		/// <summary>
		/// CMP_EQ through CMP_GTE take the values 20 to 25, which is the range the interpreter
		/// sends to HandleCmp.
		/// </summary>
		CMP_EQ = CMP_FIRST_CMP,
		CMP_NEQ,
		CMP_LT,
		CMP_GT,
		CMP_LTE,
		CMP_GTE,
		CMP_LAST_CMP = CMP_GTE,

		// functions
		FUNC = 30,
		FAST_FUNC,
		
		// constants
		CONSTANT = 40,
		STRING = 50,
		PARAM = 60
	};
	
	public enum UpdateMode
	{
		STATE_UPDATE = 0,
		STATE_CTOR,
		STATE_DTOR
	};
	
	/// <summary>
	/// Cache flag for IsBigEndian. s_bIsBigEndian defaults to false, so a little-endian result
	/// needs no assignment.
	/// </summary>
	static bool s_bEndianInit = false;
	static bool s_bIsBigEndian;

	// This method checks the endianness of the processor
	public static bool IsBigEndian()
	{
		if( s_bEndianInit )
		{
			return s_bIsBigEndian;
		}

		// On a little-endian machine GetBytes(1) gives {1,0,0,0}, so byte 0 is zero only when the
		// most significant byte comes first.
		uint testValue = 1;
		byte[] testByte = BitConverter.GetBytes(testValue);
		if( testByte[0] == 0 )
		{
			s_bIsBigEndian = true; // Big endian machine
		}
		s_bEndianInit = true;
		
		return s_bIsBigEndian;
	}

	// This method swaps the byte order of an integer
	public static int Swap( int value, bool doSwap )
	{
		if( doSwap == false )
			return value;

		int returnValue = value;
		byte[] val = BitConverter.GetBytes( value );

		// Reverses all four bytes, so 0x01020304 becomes 0x04030201.
		byte tmp = val[0];
		val[0] = val[3];
		val[3] = tmp;
		tmp = val[1];
		val[1] = val[2];
		val[2] = tmp;
		returnValue = BitConverter.ToInt32(val, 0);
		
		return returnValue;
	}
	
	public static int RandomInt( int minValue, int maxValue )
	{
		// Random.Next excludes maxValue, so RandomInt(0, 3) yields 0, 1 or 2. It throws when
		// minValue is greater than maxValue.
		System.Random rd = new System.Random();
		return rd.Next( minValue, maxValue );
	}
	
	// This method swaps the byte order of a float
	public static float Swap( float value, bool doSwap )
	{
		if( doSwap == false )
			return value;

		float returnValue = value;
		byte[] val = BitConverter.GetBytes( value );
	
		byte tmp = val[0];
		val[0] = val[3];
		val[3] = tmp;
		tmp = val[1];
		val[1] = val[2];
		val[2] = tmp;
		returnValue = BitConverter.ToSingle(val, 0);

		return returnValue;
	}

	public static void ReadInt32( MemoryStream memorystream, out int value )
	{
		byte[] buffer = new byte[4];
		memorystream.Read( buffer, 0, 4 );
		value = BitConverter.ToInt32( buffer, 0 );
	}

	public static void ReadUInt32( MemoryStream memorystream, out uint value )
	{
		byte[] buffer = new byte[4];
		memorystream.Read( buffer, 0, 4 );
		value = BitConverter.ToUInt32( buffer, 0 );
	}

	/// <summary>
	/// Reads a 4-byte native-order length, then exactly that many bytes.
	/// </summary>
	public static void ReadString( MemoryStream memorystream, out byte[] value )
	{
		int length;
		ReadInt32( memorystream, out length );
		value = new byte[length];
		memorystream.Read( value, 0, length );
	}

	/// <summary>
	/// Reads a fixed-size block that has no length prefix.
	/// </summary>
	public static void ReadString( MemoryStream memorystream, out byte[] value, int size )
	{
		value = new byte[size];
		memorystream.Read( value, 0, size );
	}
}
