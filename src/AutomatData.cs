using UnityEngine;

/// <summary>
/// Time advances by Speed × dt. For example, speed 2 and dt 0.5 add 1. Speed 0 pauses the timer, a
/// negative speed runs it backward, and nothing clamps.
/// </summary>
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
        m_fTime += m_fSpeed * dt;
    }
}

/// <summary>
/// A value type, so copies do not share changes. default(AutomatToken) and new AutomatToken() zero
/// every field, giving type OPERATOR, not INVALID.
/// </summary>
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
    /// Only a call with an explicit argument binds this constructor.
    /// </summary>
    public AutomatToken(Token t = Token.INVALID)
    {
        type = t;
        numValue = 0.0f;
        strValue = null;
        integer = 0;
    }

    /// <summary>
    /// The accessors below do not check type; they return whatever was last stored.
    /// </summary>
    public bool IsNumber() { return type == Token.NUMBER; }
    public bool IsString() { return type == Token.STRING; }
    public bool IsPTR() { return type == Token.PTR; }
    public bool IsInteger() { return type == Token.INTEGER; }
    public bool IsValid() { return type != Token.INVALID; }

    public float number { get { return numValue; } set { numValue = value; } }
    public string str { get { return strValue; } set { strValue = value; } }
    public int Integer { get { return integer; } set { integer = value; } }
}
