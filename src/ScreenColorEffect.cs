using UnityEngine;

// A colour that fades over the screen: m_Amount runs from where it is to 1 (BeginEffect) or back to 0
// (EndEffect) in the given time, then calls back. ScreenMulColorEffect (the main camera's) and
// ScreenToColorEffect (the UI camera's) are this effect.
public class ScreenColorEffect : MonoBehaviour
{
    public delegate void CallBack();

    public Color m_Color = Color.black;
    public float m_Amount = 0f;

    private float m_LerpTime = 0f;
    private float m_From = 0f;
    private float m_To = 0f;
    private float m_Time = 0f;
    private CallBack m_CallBack;

    public float Lerptime
    {
        get { return m_LerpTime; }
    }

    public bool IsFinished
    {
        get { return m_Time >= m_LerpTime; }
    }

    public void BeginEffect(Color color, float lerpTime, CallBack callBack)
    {
        m_Color = color;
        Lerp(1f, lerpTime, callBack);
    }

    public void EndEffect(CallBack callBack)
    {
        Lerp(0f, m_LerpTime, callBack);
    }

    private void Lerp(float to, float lerpTime, CallBack callBack)
    {
        enabled = true;
        m_From = m_Amount;
        m_To = to;
        m_LerpTime = lerpTime;
        m_Time = 0f;
        m_CallBack = callBack;
    }

    void Update()
    {
        if (m_Amount == m_To && m_CallBack == null)
        {
            return;
        }
        m_Time += Time.deltaTime;
        m_Amount = m_LerpTime > 0f ? Mathf.Lerp(m_From, m_To, m_Time / m_LerpTime) : m_To;
        if (m_Time >= m_LerpTime)
        {
            m_Amount = m_To;
            CallBack callBack = m_CallBack;
            m_CallBack = null;
            if (callBack != null)
            {
                callBack();
            }
        }
    }
}
