/*
 * Carries the arguments of one script function call and dispatches it. HandleFunc puts positional
 * tokens in argcs, and keyword tokens in kwargcs with each name at the same index in kwargc_names.
 * Execute then looks up a handler by funcName in AutomatManager's map and passes it both the
 * component and this object. The getters let a handler read arguments by position or name, falling
 * back to 0, null or a given default when one is absent.
 */
using System.Collections.Generic;

public class CallFunc
{
	public string funcName;
	public int argc;
	public int kwargc;
	public List<AutomatToken> argcs = new List<AutomatToken>();
	/// <summary>
	/// Clear does not empty this array, but name lookups stop at kwargcs.Count, so names left from
	/// earlier calls are not matched.
	/// </summary>
	public string[] kwargc_names = new string[16];
	public List<AutomatToken> kwargcs = new List<AutomatToken>();

	public CallFunc()
	{
	}
	
	public bool GetToken( int idx, ref AutomatToken tok )
	{
		if( idx >= 0 && idx < argcs.Count )
		{
			tok = argcs[idx];
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// When a name repeats, the first match wins.
	/// </summary>
	public bool GetToken( string name, ref AutomatToken tok )
	{
		for( int i = 0 ; i < kwargcs.Count ; i ++ )
		{
			if( name == kwargc_names[ i ] )
			{
				tok = kwargcs[ i ];
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the number field whatever the token's type, so a string argument read here gives
	/// whatever that field holds.
	/// </summary>
	public float GetNumber( int idx )
	{
		AutomatToken tok = new AutomatToken( AutomatToken.Token.INVALID );
		if( GetToken( idx, ref tok ) )
		{
			return tok.number;
		}
		return 0;
	}
	
	public float GetNumber( string name )
	{
		AutomatToken tok = new AutomatToken( AutomatToken.Token.INVALID );
		if( GetToken( name, ref tok ) )
		{
			return tok.number;
		}
		return 0;
	}
	
	public float GetNumber( int idx, float defaultvalue )
	{
		AutomatToken tok = new AutomatToken( AutomatToken.Token.INVALID );
		if( GetToken( idx, ref tok ) )
		{
			return tok.number;
		}
		return defaultvalue;
	}
	
	public float GetNumber( string name, float defaultvalue )
	{
		AutomatToken tok = new AutomatToken( AutomatToken.Token.INVALID );
		if( GetToken( name, ref tok ) )
		{
			return tok.number;
		}
		return defaultvalue;
	}

	
	public string GetString( int idx )
	{
		AutomatToken tok = new AutomatToken( AutomatToken.Token.INVALID );
		if( GetToken( idx, ref tok ) )
		{
			return tok.str;
		}
		return null;
	}
	
	public string GetString( string name )
	{
		AutomatToken tok = new AutomatToken( AutomatToken.Token.INVALID );
		if( GetToken( name, ref tok ) )
		{
			return tok.str;
		}
		return null;
	}
	
	public string GetString( int idx, string defaultvalue )
	{
		AutomatToken tok = new AutomatToken( AutomatToken.Token.INVALID );
		if( GetToken( idx, ref tok ) )
		{
			return tok.str;
		}
		return defaultvalue;
	}
	
	public string GetString( string name, string defaultvalue )
	{
		AutomatToken tok = new AutomatToken( AutomatToken.Token.INVALID );
		if( GetToken( name, ref tok ) )
		{
			return tok.str;
		}
		return defaultvalue;
	}
	
	public void Clear()
	{
		this.funcName = string.Empty;
		this.argc = 0;
		this.kwargc = 0;
		
		this.kwargcs.Clear();
		this.argcs.Clear();
	}

	/// <summary>
	/// An unknown name logs and returns false. Otherwise the handler's own result is returned.
	/// </summary>
	public bool Execute( AutomatComponent automat )
	{
		AutomatManager.HandlerExeFunc handler = null;
		AutomatManager.Instance.handlerMap.TryGetValue( funcName, out handler );
		if( null != handler )
		{
			return handler( automat, this );
		}
		Debuger.Log( "Script function Not find" );

		return false;
	}
}
