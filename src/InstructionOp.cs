public class InstructionOp
{
	// FUNC
	public string m_funcName;
	public int m_argcNum;
	
	// FAST_FUNC
	public int m_funcId;
	
	// PARAM & STRING & CONSTANT
	public AutomatToken m_token;
	
	/// <summary>
	/// Operand bytes skipped after the opcode once the entry is cached.
	/// </summary>
	public int m_stride;
};
