/*
 * A Unity component that keeps a stack of loaded automats and, each frame, advances only the
 * topmost one. A pending next state is entered by running that state's instructions. A state named
 * "exit" pops the automat, and otherwise the state's transitions choose the next state.
 * Instructions and transition conditions are byte strings interpreted by Execute over a shared
 * token stack. Operators, comparisons and function calls pop their operands from that stack and
 * push their results, and the stack is cleared after every instruction. Decoded operands are
 * cached per instruction in insopMap, keyed by byte offset, so later runs skip re-parsing.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class AutomatComponent : MonoBehaviour
{
	// uint id of automat data
	public uint m_nScriptID;

	// called by routines that enable 'update', or called by automat.update
	[HideInInspector]
	private bool m_bUpdateable;
	
	// ------------------------------------------------
	// count number of tokens pushed onto stack
	
	[HideInInspector]
	public int nCountNum;
	
	/// <summary>
	/// While bEnableCount is set, PushToken increments nCountNum for every pushed token.
	/// EnableCount and DisableCount both reset the count to zero.
	/// </summary>
	[HideInInspector]
	public bool bEnableCount;
	
	public void EnableCount()
	{
		bEnableCount = true;
		nCountNum = 0;
	}
	
	public void DisableCount()
	{
		bEnableCount = false;
		nCountNum = 0;
	}
	
	public int CountNum()
	{
		return nCountNum;
	}
	// ------------------------------------------------
	
	[HideInInspector]
	private List<Automat> m_auAutomatData = new List<Automat>();
		
	[HideInInspector]
	private List<AutomatToken> paramStack = new List<AutomatToken>();
	
	/// <summary>
	/// One CallFunc is reused for every call: HandleFunc clears and refills it. A handler that
	/// keeps a reference to it sees that data overwritten by the next call.
	/// </summary>
	private CallFunc _callFunc = new CallFunc();

	public static void Bind_All_Func()
	{
	}
	
	/// <summary>
	/// Removes automats from the end of the list. With saveFirst the bottom entry survives: with
	/// three loaded and saveFirst true, two are removed.
	/// </summary>
	public void UnloadAutomat(bool saveFirst)
	{
		int count = 0;
		if( saveFirst )
		{
			count = 1;
		}
		while( m_auAutomatData.Count > count)
		{
			m_auAutomatData.RemoveAt( m_auAutomatData.Count - 1 );
		}
	}
	
	public void UnloadAutomat()
	{
		UnloadAutomat(false);
	}
	
	public void LoadAutomat(uint nScriptId, bool unload, bool saveFirst)
	{
		// A script id of 0 returns before any unloading, so the current automats stay as they are.
		if (nScriptId == 0) 
		{
			return;
		}
		if(unload)
			UnloadAutomat(saveFirst);
		Automat automat = new Automat(this);
		automat.Load( nScriptId );
		// Appending makes the new automat the top of the stack, which is the one Update runs.
		m_auAutomatData.Add( automat );
	}
	
	public void LoadAutomat(uint nScriptId)
	{
		// Keeps the bottom automat and replaces everything above it with the new one, so the list
		// ends with at most two entries.
		LoadAutomat(nScriptId, true, true);
	}
	
	public void Awake()
	{
		// preliminary start
		m_bUpdateable = true;

		// Loads the inspector-set script only when its id is non-zero.
		if (m_nScriptID != 0) 
		{
			LoadAutomat(m_nScriptID);
		}
	}
	
	public void ResetEnterLeave()
	{
	}
	
	public void Update()
	{
		float fTimeDelta = RealTime.time;
		
		if (m_bUpdateable && m_auAutomatData.Count > 0) 
		{
			// A return of 0 ends the frame. A return of 1 removes the finished automat, and the
			// one beneath it runs in the same frame, so consecutive exits unwind until one stays
			// or the list is empty.
			while (m_auAutomatData.Count > 0 ) 
			{
				int ret = RunAutomat ( m_auAutomatData[m_auAutomatData.Count - 1] );
				if (ret == 0) 
				{
					break;
				}
				else if( ret == -1 )
				{
					// next run time
				}
				else if( ret == 1 )
				{
					m_auAutomatData.RemoveAt(m_auAutomatData.Count - 1);
				}
			}
		}
		
		ResetEnterLeave();
	}
	
	/// <summary>
	/// Run the automat.
	/// </summary>
	/// <returns>the state of the run: 0 stays in its state, -1 not the active automat, 1 reached exit</returns>
	/// <param name="automat">The automat class</param>
	public int RunAutomat( Automat automat )
	{
		// the work flow of the state machine
		if( automat.m_pNextState != null)
		{
			// Order matters. The old state gets its DTOR pass, then the new state's instructions
			// run, then the pointers switch, then the CTOR pass. m_pNextState is cleared before
			// the CTOR pass.
			UpdateState( automat.m_pState, AutomatCommon.UpdateMode.STATE_DTOR );
			ExecuteInstructions( automat.m_pNextState );
			automat.m_pState = automat.m_pNextState;
			automat.m_pNextState = null;
			UpdateState( automat.m_pState, AutomatCommon.UpdateMode.STATE_CTOR );
		}
	
		// The name is compared case-insensitively, so "Exit" also ends the automat.
		if( automat.m_pState != null && string.Compare( automat.m_pState.m_strName, "exit", true ) == 0 )
		{
			return 1;
		}
		
		// Only the last automat in the list is advanced. Any other automat gets -1 without being
		// updated.
		if( automat != m_auAutomatData[m_auAutomatData.Count - 1] )
		{
			return -1;
		}
		UpdateState( automat.m_pState, AutomatCommon.UpdateMode.STATE_UPDATE );
		// The found target is stored as the pending state, and the recursive call enters it at
		// once. A transition back to the current state is not entered now but stays pending, so
		// the next Update re-enters it with DTOR, instructions and CTOR.
		AutomatState foundState = automat.m_pNextState = CheckTransitions( automat.m_pState );
		if( foundState != null && foundState != automat.m_pState )
		{
			return RunAutomat( automat );
		}
		return 0;
	}
	
	public float GetTimer( int type )
	{
		return 0;
	}
	
	public void UpdateState( AutomatState state, AutomatCommon.UpdateMode mode )
	{
	}
	
	/// <summary>
	/// Runs the instructions in order and returns only the last one's result, or an INVALID token
	/// when there are none. Each Execute clears the stack, so instructions cannot pass values to
	/// each other through it.
	/// </summary>
	private AutomatToken ExecuteInstructions( AutomatState state )
	{
		AutomatToken token = new AutomatToken( AutomatToken.Token.INVALID );
		for( int i = 0 ; i < state.m_nNumInstructions ; i++ )
		{
			token = Execute( state.m_arrayInstructions[i] );
		}
		return token;
	}
	
	/// <summary>
	/// The condition holds for a non-zero Integer or for a number that rounds to non-zero under
	/// Convert.ToInt32. So 0.4 counts as false and 0.6 as true.
	/// </summary>
	public AutomatState CheckTransitions( Transition t )
	{
		AutomatToken token = Execute( t.m_condition );
		if( token.IsNumber() && Convert.ToInt32( token.number ) != 0 ) 
		{
			return t.m_target;
		}
		else if( token.IsInteger() && token.Integer != 0 ) 
		{
			return t.m_target;
		}
		return null;
	}
	
	/// <summary>
	/// A decision state runs its own instructions to get a selector and takes the first transition
	/// whose condition value equals it. Any other state takes the first transition whose condition
	/// is non-zero. Junction and decision targets are resolved recursively, so any returned state
	/// is itself neither. If resolution yields null, the search moves on to the next transition.
	/// </summary>
	public AutomatState CheckTransitions( AutomatState state )
	{
		if( null == state )
		{
			return null;
		}
		if( state.m_bDecisionState )
		{
			AutomatToken result = ExecuteInstructions( state );
			// A numeric selector is truncated by the cast, so 2.9 selects 2. An invalid result
			// gives -1, while an invalid condition below gives 0, so an empty condition never
			// matches an invalid selector.
			int resintval = ( result.IsValid() ) ? ( result.IsNumber() ? (int)result.number : result.Integer ) : -1;
			
			for( int i = 0 ; i < state.m_nNumTransitions ; i++ )
			{
				Transition t = state.m_arrayTransitions[ i ];

				AutomatToken token = Execute( t.m_condition );
				AutomatState targetState = null;
				
				int intval = ( token.IsValid() ) ? ( token.IsNumber() ? (int)token.number : token.Integer ) : 0;
				
				if ( resintval == intval )
				{
					targetState = t.m_target;
					if( targetState.m_bJunctionState || targetState.m_bDecisionState )
					{
						targetState = this.CheckTransitions( targetState );
					}
				}
				
				if( targetState != null )
				{
					return targetState;
				}
			}
		}
		else
		{
			for( int i = 0 ; i < state.m_nNumTransitions ; i++ )
			{
				AutomatState foundState = CheckTransitions( state.m_arrayTransitions[ i ] );
				if( foundState != null )
				{
					if( foundState.m_bJunctionState || foundState.m_bDecisionState )
					{
						foundState = this.CheckTransitions( foundState );
						if( foundState != null )
						{
							return foundState;
						}
					}
					else
					{
						return foundState;
					}
				}
			}
		}
		return null;
	}					

	/// <summary>
	/// Unary ops pop one value. Binary ops pop lhs first, so lhs is the value pushed last: with 10
	/// pushed and then 3, OP_SUB gives 3 - 10 = -7.
	/// </summary>
	public void HandleOp( int op )
	{
		float lhs = PopNumber();
		float val = 0;
		
		if( op == (int)AutomatCommon.EInstr.OP_UADD )
		{
			val = lhs;
		}
		else if( op == (int)AutomatCommon.EInstr.OP_USUB )
		{
			val = - lhs; 
		}
		else if( op == (int)AutomatCommon.EInstr.OP_NOT )
		{
			// NOT rounds before testing, so 0.4 gives 1.
			val = ( 0 == Convert.ToInt32( lhs ) ) ? 1 : 0;
		}
		else
		{
			float rhs = PopNumber();
			switch( op )
			{
			case (int)AutomatCommon.EInstr.OP_ADD:
				val = lhs + rhs;
				break;
			case (int)AutomatCommon.EInstr.OP_SUB:
				val = lhs - rhs;
				break;
			case (int)AutomatCommon.EInstr.OP_MUL:
				val = lhs * rhs;
				break;
			case (int)AutomatCommon.EInstr.OP_DIV:
				val = lhs / rhs;
				break;
			case (int)AutomatCommon.EInstr.OP_MOD:
				// MOD rounds both operands to int first: 7.6 % 2.2 becomes 8 % 2 = 0. An rhs that
				// rounds to 0 throws DivideByZeroException, while OP_DIV by 0 gives infinity.
				val = Convert.ToInt32( lhs ) % Convert.ToInt32( rhs );
				break;
			case (int)AutomatCommon.EInstr.OP_AND:
				// Convert.ToBoolean is true for any non-zero float, so 0.4 counts as true here
				// although NOT treats it as 0.
				val = ( Convert.ToBoolean( lhs ) && Convert.ToBoolean( rhs ) ) ? 1 : 0;
				break;
			case (int)AutomatCommon.EInstr.OP_OR:
				val = ( Convert.ToBoolean( lhs ) || Convert.ToBoolean( rhs ) ) ? 1 : 0;
				break;
			case (int)AutomatCommon.EInstr.OP_BITAND:
				val = Convert.ToInt32( lhs ) & Convert.ToInt32( rhs );
				break;
			case (int)AutomatCommon.EInstr.OP_BITOR:
				val = Convert.ToInt32( lhs ) | Convert.ToInt32( rhs );
				break;
			case (int)AutomatCommon.EInstr.OP_BITXOR:
				val = Convert.ToInt32( lhs ) ^ Convert.ToInt32( rhs );
				break;
			}
		}
		PushNumber( val );
	}
	
	/// <summary>
	/// Pops allargc arguments. A PARAM token names a keyword argument, and the token beneath it is
	/// the value, so one argument consumes two stack entries. Positional arguments are collected in
	/// pop order, so argcs[0] is the last one pushed. kwargc_names holds 16 names, so a seventeenth
	/// keyword argument throws IndexOutOfRangeException.
	/// </summary>
	public void HandleFunc(string funcName, int allargc, int fnIdx )
	{
		_callFunc.Clear();
		_callFunc.funcName = funcName;

		while(allargc != 0)
		{
			// An empty stack yields INVALID tokens rather than an exception, so missing arguments
			// arrive as INVALID.
			AutomatToken t = PopToken();
			if(t.type == AutomatToken.Token.PARAM)
			{
				AutomatToken n = PopToken();

				_callFunc.kwargc_names[_callFunc.kwargc] = t.str;
				_callFunc.kwargcs.Add( n );
				
				_callFunc.kwargc ++;
			}
			else
			{
				_callFunc.argcs.Add( t );
				_callFunc.argc ++;
			}
			allargc--;
		}

		_callFunc.Execute( this );
	}
	
	/// <summary>
	/// lhs is the top of the stack. Two numbers compare numerically, and two strings compare with
	/// culture-sensitive string.Compare. Any other pairing leaves 0, so even NEQ is false for a
	/// number against a string.
	/// </summary>
	public void HandleCmp( int cmp )
	{
		AutomatToken lhs = PopToken();
		AutomatToken rhs = PopToken();
		float val = 0;
		if( lhs.type == AutomatToken.Token.NUMBER && rhs.type == AutomatToken.Token.NUMBER )
		{
			float lnumber = lhs.number;
			float rnumber = rhs.number;
			switch( cmp )
			{
			case (int)AutomatCommon.EInstr.CMP_EQ:
				val = lnumber == rnumber ? 1 : 0;
				break;
			case (int)AutomatCommon.EInstr.CMP_NEQ:
				val = lnumber != rnumber ? 1 : 0;
				break;
			case (int)AutomatCommon.EInstr.CMP_LT:
				val = lnumber < rnumber ? 1 : 0;
				break;
			case (int)AutomatCommon.EInstr.CMP_LTE:
				val = lnumber <= rnumber ? 1 : 0;
				break;
			case (int)AutomatCommon.EInstr.CMP_GT:
				val = lnumber > rnumber ? 1 : 0;
				break;
			case (int)AutomatCommon.EInstr.CMP_GTE:
				val = lnumber >= rnumber ? 1 : 0;
				break;
			}
		}
		else if( lhs.type == AutomatToken.Token.STRING && rhs.type == AutomatToken.Token.STRING )
		{
			int comparison = string.Compare( lhs.str, rhs.str );
			
			switch( cmp )
			{
			case (int)AutomatCommon.EInstr.CMP_EQ:
				val = comparison == 0 ? 1 : 0;
				break;
			case (int)AutomatCommon.EInstr.CMP_NEQ:
				val = comparison != 0 ? 1 : 0;
				break;
			case (int)AutomatCommon.EInstr.CMP_LT:
				val = comparison < 0 ? 1 : 0;
				break;
			case (int)AutomatCommon.EInstr.CMP_LTE:
				val = comparison <= 0 ? 1 : 0;
				break;
			case (int)AutomatCommon.EInstr.CMP_GT:
				val = comparison > 0 ? 1 : 0;
				break;
			case (int)AutomatCommon.EInstr.CMP_GTE:
				val = comparison >= 0 ? 1 : 0;
				break;
			}
		}
		PushNumber( val );
	}

	/// <summary>
	/// Uses the number field whatever the token's type.
	/// </summary>
	public float PopNumber()
	{
		AutomatToken token = PopToken();
		return token.number;
	}
	
	public void PushToken( AutomatToken tok )
	{
		// count pushed tokens
		if(bEnableCount)
			++nCountNum;
		
		paramStack.Add( tok );
	}
	/// <summary>
	/// Returns an INVALID token on an empty stack instead of throwing.
	/// </summary>
	public AutomatToken PopToken()
	{
		AutomatToken token = new AutomatToken( AutomatToken.Token.INVALID );
		if( paramStack.Count > 0 )
		{
			token = paramStack[paramStack.Count - 1];
			paramStack.RemoveAt( paramStack.Count - 1 );
		}
		return token;
	}
	
	/// <summary>
	/// The push helpers return the token so Execute can cache it in insopMap and push it again on
	/// later runs.
	/// </summary>
	public AutomatToken PushString( string val )
	{
		AutomatToken token = new AutomatToken( AutomatToken.Token.INVALID );
		token.type = AutomatToken.Token.STRING;
		token.str = val;
		this.PushToken( token );
		return token;
	}
	
	public AutomatToken PushParam( string val )
	{
		AutomatToken token = new AutomatToken( AutomatToken.Token.INVALID );
		token.type = AutomatToken.Token.PARAM;
		token.str = val;
		this.PushToken( token );
		return token;
	}
	
	public AutomatToken PushNumber( float val )
	{
		AutomatToken token = new AutomatToken( AutomatToken.Token.INVALID );
		token.type = AutomatToken.Token.NUMBER;
		token.number = val;
		this.PushToken( token );
		return token;
	}
	
	/// <summary>
	/// Walks the byte string as a sequence of 4-byte opcodes, each optionally followed by operands.
	/// Operands are parsed on the first run and cached with m_stride, the number of bytes they
	/// span. Later runs push the cached token or reuse the cached name and argument count, skipping
	/// the bytes by stride. When the walk ends, the top token is the result and the rest of the
	/// stack is discarded.
	/// </summary>
	private AutomatToken Execute( Instruction ins, byte[] valueByte, int length )
	{
		bool bIsBigEndian = AutomatCommon.IsBigEndian();
		int pos = 0;
		while( pos < valueByte.Length )
		{
			int intCode = BitConverter.ToInt32( valueByte, pos );
			int valCode = AutomatCommon.Swap( intCode, bIsBigEndian );
			pos += 4;
			
			InstructionOp insop = null;
			// The cache key is the offset just after the opcode, which is the same value each
			// branch below uses when adding its entry.
			ins.insopMap.TryGetValue( pos, out insop );
			// A code that matches no branch consumes only its own 4 bytes.
			if( valCode >= (int)AutomatCommon.EInstr.OP_FIRST_OP && valCode <= (int)AutomatCommon.EInstr.OP_LAST_OP )
			{
				HandleOp( valCode );
			}
			else if( valCode >= (int)AutomatCommon.EInstr.CMP_FIRST_CMP && valCode <= (int)AutomatCommon.EInstr.CMP_LAST_CMP )
			{
				HandleCmp( valCode );
			}
			else if( valCode == (int)AutomatCommon.EInstr.FUNC ) 
			{
				if( insop == null )
				{
					insop = new InstructionOp();
					int initpos = pos;
					// FUNC skips a 4-byte field, then reads the argument count and the name
					// length. A leading '_' is dropped and trailing NULs are trimmed. With a name
					// length of 8 the stride is 4+4+4+8 = 20, with or without the underscore.
					pos += 4;
					insop.m_argcNum = AutomatCommon.Swap( BitConverter.ToInt32( valueByte, pos ), bIsBigEndian );
					pos += 4;
					int funcnamelength = AutomatCommon.Swap( BitConverter.ToInt32( valueByte, pos ), bIsBigEndian );
					pos += 4;
					if( funcnamelength > 0 && valueByte[pos] == '_' )
					{
						funcnamelength --;
						pos ++;
					}
					byte[] funcname = new byte[funcnamelength];
					Array.Copy( valueByte, pos, funcname, 0, funcnamelength );
					insop.m_funcName = System.Text.Encoding.ASCII.GetString( funcname ).TrimEnd('\x0');
					pos += funcnamelength;
					
					insop.m_stride = pos - initpos;
					ins.insopMap.Add( initpos, insop );
				}
				else
				{
					pos += insop.m_stride;
				}
				HandleFunc( insop.m_funcName, insop.m_argcNum, -1 );
			}
			else if( valCode == (int)AutomatCommon.EInstr.FAST_FUNC )
			{
				if( insop == null )
				{
					insop = new InstructionOp();
					int initpos = pos;
					// FAST_FUNC has the same layout as FUNC except that its first field is kept as
					// the function id.
					insop.m_funcId = BitConverter.ToInt32( valueByte, pos );
					pos += 4;
					insop.m_argcNum = AutomatCommon.Swap( BitConverter.ToInt32( valueByte, pos ), bIsBigEndian ); 
					pos += 4;
					int funcnamelength = AutomatCommon.Swap( BitConverter.ToInt32( valueByte, pos ), bIsBigEndian );
					pos += 4;
					if( funcnamelength > 0 && valueByte[pos] == '_' )
					{
						funcnamelength --;
						pos ++;
					}
					byte[] funcname = new byte[funcnamelength];
					Array.Copy( valueByte, pos, funcname, 0, funcnamelength );
					pos += funcnamelength;
					insop.m_funcName = System.Text.Encoding.ASCII.GetString( funcname ).TrimEnd('\x0');
					insop.m_stride = pos - initpos;
					ins.insopMap.Add( initpos, insop );
				}
				else
				{
					pos += insop.m_stride;
				}
				HandleFunc( insop.m_funcName, insop.m_argcNum, insop.m_funcId );
			}
			else if( valCode == (int)AutomatCommon.EInstr.CONSTANT )
			{
				if( insop != null )
				{
					PushToken( insop.m_token );
				}
				else
				{
					insop = new InstructionOp();
					// A constant is one 4-byte float, so its stride is 4. pos advances after both
					// the cached and the first-run path.
					insop.m_token = PushNumber( AutomatCommon.Swap( BitConverter.ToSingle( valueByte, pos ), bIsBigEndian ) );
					insop.m_stride = 4;
					ins.insopMap.Add( pos, insop );
				}
				pos += insop.m_stride;
			}
			else if( valCode == (int)AutomatCommon.EInstr.PARAM )
			{
				if( insop == null )
				{
					insop = new InstructionOp();
					// PARAM and STRING share a layout: a 4-byte length, then that many name bytes.
					// A length of 6 gives a stride of 10.
					ins.insopMap.Add( pos, insop );
					int spellen = AutomatCommon.Swap( BitConverter.ToInt32( valueByte, pos ), bIsBigEndian );
					pos += 4;

					byte[] spel = new byte[spellen];
					Array.Copy( valueByte, pos, spel, 0, spellen );
					pos += spellen;
					insop.m_token = PushParam( System.Text.Encoding.ASCII.GetString( spel ).TrimEnd('\x0') );
					insop.m_stride = 4 + spellen;
				}
				else
				{
					PushToken( insop.m_token );
					pos += insop.m_stride;
				}
			}
			else if( valCode == (int)AutomatCommon.EInstr.STRING )
			{
				if( insop == null )
				{
					insop = new InstructionOp();
					ins.insopMap.Add( pos, insop );
					int spellen = AutomatCommon.Swap( BitConverter.ToInt32( valueByte, pos ), bIsBigEndian );
					pos += 4;

					byte[] spel = new byte[spellen];
					Array.Copy( valueByte, pos, spel, 0, spellen );
					pos += spellen;
					insop.m_token = PushString( System.Text.Encoding.ASCII.GetString( spel ).TrimEnd('\x0') );
					insop.m_stride = 4 + spellen;
				}
				else
				{
					PushToken( insop.m_token );
					pos += insop.m_stride;
				}
			}
		}
		AutomatToken result = new AutomatToken( AutomatToken.Token.INVALID );
		if( paramStack.Count > 0 )
		{
			result = PopToken();
		}
		// Clearing here is what makes every instruction start with an empty stack.
		paramStack.Clear();
		return result;
	}
	private AutomatToken Execute( Instruction ins )
	{
		return Execute( ins, ins.m_strData, ins.m_nInstructionLength );
	}
}
