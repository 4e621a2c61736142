/*
 * Holds one state of a loaded automat and reads it from a stream in a fixed order: the
 * length-prefixed name, a kind code, the instruction count followed by the instructions, then the
 * transition count followed by the transitions. A kind of 1 marks a junction, 2 a decision state,
 * and any other value a plain state.
 */
using System.Collections.Generic;
using System.IO;
using System;

public class AutomatState
{
	public uint		m_nFileID;
	public string	m_strName;
	public bool		m_bJunctionState;
	public bool		m_bDecisionState;
	public int		m_nNumInstructions;
	public int		m_nNumTransitions;

	public List<Instruction> m_arrayInstructions;
	public List<Transition> m_arrayTransitions;
	
	public AutomatState()
	{
		this.m_arrayInstructions = new List<Instruction>();
		this.m_arrayTransitions = new List<Transition>();
	}
	
	public void Load( AutomatData file, MemoryStream memorystream )
	{
		this.m_nFileID = file.FileID;
		byte[] name;

		AutomatCommon.ReadString( memorystream, out name );
		int state;
		AutomatCommon.ReadInt32( memorystream, out state );
		this.m_bJunctionState = ( state == 1 );
		this.m_bDecisionState = ( state == 2 );
		AutomatCommon.ReadInt32( memorystream, out this.m_nNumInstructions );

		// Each list receives exactly its count of entries, which are the bounds that
		// ExecuteInstructions and CheckTransitions loop over.
		for( int i = 0; i < this.m_nNumInstructions; i++ )
		{
			Instruction tmpInstruction = new Instruction();
			tmpInstruction.Load( memorystream );
			this.m_arrayInstructions.Add( tmpInstruction );
		}

		AutomatCommon.ReadInt32( memorystream, out this.m_nNumTransitions );

		for( int i = 0; i < this.m_nNumTransitions; i++ )
		{
			Transition t = new Transition();
			t.Load( file, memorystream );
			this.m_arrayTransitions.Add( t );
		}
		
		// The name is decoded as ASCII and its NUL padding is trimmed, so comparisons such as the
		// one against "exit" see the bare name.
		m_strName = System.Text.Encoding.ASCII.GetString( name );
		// trim ending zeros
		m_strName = m_strName.TrimEnd('\x0');
	}
}
