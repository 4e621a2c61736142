/*
 * Links a condition to a target state found by index into file.m_arrayStates, which must already
 * hold that state.
 */
using System.IO;

public class Transition
{
	public AutomatState	m_target;
	public Instruction	m_condition;

	public Transition()
	{
		this.m_condition = new Instruction();
	}
	
	public void Load( AutomatData file, MemoryStream memorystream )
	{
		int index;
		AutomatCommon.ReadInt32( memorystream, out index );
		m_target = file.m_arrayStates[ index ];
		m_condition.Load( memorystream );
	}
}
