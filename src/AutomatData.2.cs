using System.Collections.Generic;
using System.IO;
using System;

 

public class AutomatData 
{
	private uint m_nFileID;
	private byte[] m_strFileName;
	private int m_nNumStates;

	public List<AutomatState> m_arrayStates;

	public AutomatData()
	{
		this.m_arrayStates = new List<AutomatState>();
	}	
	
	public uint FileID 
	{
		get { return this.m_nFileID; }
	}	

	public void Load( MemoryStream memorystream, uint fileid )
	{
		this.m_nFileID = fileid;
		
		int m_nMajorVersion;
		int m_nMinorVersion;

        AutomatCommon.ReadInt32( memorystream, out m_nMajorVersion );
        AutomatCommon.ReadInt32( memorystream, out m_nMinorVersion );
        AutomatCommon.ReadString( memorystream, out m_strFileName );
        AutomatCommon.ReadInt32( memorystream, out m_nNumStates );
		
		// All states are created first so transitions can refer to any state by index while
		// loading.
		for( int i = 0; i < this.m_nNumStates; i++ )
		{
			AutomatState state = new AutomatState();
			this.m_arrayStates.Add( state );
		}
		
		for( int i = 0 ; i < this.m_nNumStates ; i++ )
		{
			this.m_arrayStates[ i ].Load( this, memorystream );
		}
	}

	public AutomatState GetEntryState()
	{
		// The entry state is matched by name, ignoring case; with no such state this returns null.
		string stateName = "Entry" ;

		for( int i = 0 ; i < this.m_nNumStates ; i++ )
		{
			if( String.Compare( stateName, this.m_arrayStates[i].m_strName, true) == 0  )
			{
				return this.m_arrayStates[ i ];
			}
		}
		return null;
	}
}
