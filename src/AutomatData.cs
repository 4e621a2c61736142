/*
 * Holds one parsed state-machine file as a list of AutomatState objects read from a binary stream,
 * plus two standalone value types: a speed-scaled timer and a tagged token. Load reads the header
 * and then the states, and GetEntryState finds the state where execution begins.
 */
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;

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

        // Header order is major version, minor version, file name bytes, state count; the two
        // versions are read only to advance the stream.
        AutomatCommon.ReadInt32( memorystream, out m_nMajorVersion );
        AutomatCommon.ReadInt32( memorystream, out m_nMinorVersion );
        AutomatCommon.ReadString( memorystream, out m_strFileName );
        AutomatCommon.ReadInt32( memorystream, out m_nNumStates );
		
		// Every state object exists before any of them loads, so while state i reads its data
		// m_arrayStates already holds all m_nNumStates entries.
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
		string stateName = "Entry" ;

		for( int i = 0 ; i < this.m_nNumStates ; i++ )
		{
			// The match ignores case and the first hit wins; null is returned when no state has
			// that name.
			if( String.Compare( stateName, this.m_arrayStates[i].m_strName, true) == 0  )
			{
				return this.m_arrayStates[ i ];
			}
		}
		return null;
	}
}

public class ScriptTimer
{
    public enum ScriptTimerType
    {
        ST_SINGLE = 0,
        ST_TOTAL,
        ST_END
    };

    private float m_fSpeed;
    private float m_fTime;

    public ScriptTimer()
    {
        m_fTime = 0;
        m_fSpeed = 1;
    }
    
    public float Speed { get { return m_fSpeed; } set { m_fSpeed = value; } }
    public float Time { get { return m_fTime; } set { m_fTime = value; } }
    public void Update(float dt)
    {
        // Example: Speed 2 and dt 0.5 add 1 to Time.
        m_fTime += m_fSpeed * dt;
    }
}

public struct AutomatToken
{
    public enum Token
    {
        OPERATOR = 0,
        COMPARATOR,
        FUNCTION,
        NUMBER,
        STRING,
        PARAM,
        PTR,
        CHANGE_ANSWER,
        INVALID,
        INTEGER
    }

    public Token type;

    private float numValue;
    private string strValue;
    private int integer;


    /// <summary>
    /// A zero-filled token such as default(AutomatToken) has type OPERATOR, since that member is 0;
    /// this constructor defaults to INVALID.
    /// </summary>
    public AutomatToken(Token t = Token.INVALID)
    {
        type = t;
        numValue = 0.0f;
        strValue = null;
        integer = 0;
    }

    public bool IsNumber() { return type == Token.NUMBER; }
    public bool IsString() { return type == Token.STRING; }
    public bool IsPTR() { return type == Token.PTR; }
    public bool IsInteger() { return type == Token.INTEGER; }
    public bool IsValid() { return type != Token.INVALID; }

    /// <summary>
    /// These accessors read and write the payload fields without checking type.
    /// </summary>
    public float number { get { return numValue; } set { numValue = value; } }
    public string str { get { return strValue; } set { strValue = value; } }
    public int Integer { get { return integer; } set { integer = value; } }
}
