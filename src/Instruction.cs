/*
 * One compiled instruction: a length, that many bytes of bytecode, and a length-prefixed byte
 * block. insopMap caches decoded operands per offset across runs.
 */
using System.Collections.Generic;
using System.IO;

public class Instruction
{
	public int m_nInstructionLength;
	public byte[] m_strData;
	public byte[] m_strInstruction;
	
	public Dictionary<int, InstructionOp> insopMap = new Dictionary<int, InstructionOp>();
	
	public Instruction()
	{
	}
	
	public void Load( MemoryStream memorystream )
	{
		AutomatCommon.ReadInt32( memorystream, out m_nInstructionLength );
		AutomatCommon.ReadString( memorystream, out m_strData, m_nInstructionLength );
		AutomatCommon.ReadString( memorystream, out m_strInstruction );
	}
}
