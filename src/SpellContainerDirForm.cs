/*
 * Drives an on-screen aiming indicator and turns its drag offset into the hero's spell hint.
 * BeginShowDir resets and places the indicator, then each ShowDir call adds a drag delta.
 */
using UnityEngine;
using ZalleVik;

public class SpellContainerDirForm : TableForm
{
    public GameObject spellDirObj;
    public Transform spellDirPoint;

    private Vector2 m_dirOffset = Vector2.zero;

    public void BeginShowDir(bool show, Vector3 position)
    {
        m_dirOffset = Vector2.zero;
        if (spellDirObj == null)
        {
            return;
        }
        spellDirObj.SetActive(show);
        if (show)
        {
            spellDirObj.transform.position = position;
        }
        if (spellDirPoint != null)
        {
            spellDirPoint.localPosition = Vector3.zero;
        }
    }

    public void ShowDir(Vector2 delta, int radius)
    {
        // The offset is clamped to the circle of the given radius: with radius 100, an offset of
        // (90,120) has magnitude 150 and becomes (60,80).
        m_dirOffset += delta;
        if (m_dirOffset.magnitude > radius)
        {
            m_dirOffset = m_dirOffset.normalized * radius;
        }
        if (spellDirPoint != null)
        {
            spellDirPoint.localPosition = new Vector3(m_dirOffset.x, m_dirOffset.y, 0);
        }
        // An untouched stick or a non-positive radius leaves the previous hint direction
        // unchanged.
        if (m_dirOffset == Vector2.zero || radius <= 0)
        {
            return;
        }

        // The drag is in screen space; it turns into a ground direction seen from the camera.
        float yaw = Camera.main != null ? Camera.main.transform.eulerAngles.y : 0f;
        Vector3 dir = Quaternion.Euler(0, yaw, 0) * new Vector3(m_dirOffset.x, 0, m_dirOffset.y).normalized;
        SpellHint hint = Hero.MyHero.Controller.m_SpellHint;
        hint.m_HintQuaternion = Quaternion.LookRotation(dir);
        if (hint.m_HintType == SpellHint.SPELL_HINT_TYPE.SHT_POSITION)
        {
            // The offset scales with the drag fraction: half the radius with range 10 puts the
            // target point 5 units along dir.
            hint.m_HintOffset = dir * hint.m_HintRange * (m_dirOffset.magnitude / radius);
        }
    }
}
