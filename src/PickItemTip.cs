/*
 * Floats a pooled text tip from where Begin finds it to a given point while fading it out, driven
 * each frame by Update from the time Begin was called.
 */
using UnityEngine;
using ZalleVik;

public class PickItemTip : Form
{
    public UILabel m_TextMesh;
    public Color m_color = Color.white;

    private Vector3 m_from;
    private Vector3 m_to;
    private float m_alphaTime;
    private float m_posTime;
    private float m_startTime;
    private bool m_bBegin = false;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_HEADTIP;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    // Rises from the current position to endPos over posTime while fading out over alphaTime;
    // the tip returns to the pool once both are done.
    public void Begin(Vector3 endPos, float alphaTime, float posTime)
    {
        m_from = transform.position;
        m_to = endPos;
        m_alphaTime = alphaTime;
        m_posTime = posTime;
        m_startTime = Time.time;
        m_TextMesh.color = m_color;
        m_TextMesh.alpha = 1f;
        m_bBegin = true;
    }

    protected override void Update()
    {
        base.Update();
        if (!m_bBegin)
        {
            return;
        }
        float passed = Time.time - m_startTime;
        // A time of 0 or less jumps straight to the end, and Lerp clamps, so the tip stays at
        // endPos after posTime. Example: with posTime 1 and alphaTime 0.5, at 0.25 s the tip is a
        // quarter of the way along with alpha 0.5.
        transform.position = Vector3.Lerp(m_from, m_to, m_posTime > 0 ? passed / m_posTime : 1f);
        m_TextMesh.alpha = 1f - Mathf.Clamp01(m_alphaTime > 0 ? passed / m_alphaTime : 1f);
        if (passed >= m_posTime && passed >= m_alphaTime)
        {
            m_bBegin = false;
            HintUILayer.Instance._ObjectPickItemTip.FreeObj(this);
        }
    }
}
