/*
 * Moves a projectile each frame, after an optional delay, from its own position to a target found
 * by guid. The travel effect starts once the delay is over, and the projectile steps toward the
 * target at m_Speed units per second. On arrival it removes the travel effect, plays the hit
 * effect on the target and destroys itself. Only the tracking type follows a moving target; other
 * types fly to the position captured in Init.
 */
using UnityEngine;

public class MissileEffect : MonoBehaviour
{
    public enum MISSILE_TYPE
    {
        MISSILE_TYPE_TRACK = 0,
        MISSILE_TYPE_NOT_TRACK = 1,
        MISSILE_TYPE_CAST = 3,
    }

    private ulong m_CasterGuid;
    private ulong m_TargetGuid;
    private string m_Sfx;
    private string m_HitSfx;
    private float m_Speed;
    private MISSILE_TYPE m_Type;
    private float m_Delay;
    private Vector3 m_TargetPos;
    /// <summary>
    /// -1 marks that the travel effect has not started yet.
    /// </summary>
    private long m_EffectId = -1;

    public void Init(ulong casterGuid, ulong targetGuid, string sfx, string hitSfx, uint speed, MISSILE_TYPE type, float delay)
    {
        m_CasterGuid = casterGuid;
        m_TargetGuid = targetGuid;
        m_Sfx = sfx;
        m_HitSfx = hitSfx;
        m_Speed = speed;
        m_Type = type;
        m_Delay = delay;
        LocatableController target = AppGame.Instance.GetGameObject(targetGuid);
        // Without a live target the aim is the projectile's own spot, so it lands on its first
        // moving frame.
        m_TargetPos = target != null ? target.transform.position : transform.position;
    }

    void Update()
    {
        if (m_Delay > 0f)
        {
            // The frame that uses up the delay still returns, so movement starts on the next
            // frame.
            m_Delay -= Time.deltaTime;
            return;
        }
        LocatableController caster = AppGame.Instance.GetGameObject(m_CasterGuid);
        if (m_EffectId < 0 && m_Sfx != null && caster != null && EffectManager.Instance != null)
        {
            m_EffectId = EffectManager.Instance.PlayEffect(caster, m_Sfx, gameObject, true);
        }
        LocatableController target = AppGame.Instance.GetGameObject(m_TargetGuid);
        if (m_Type == MISSILE_TYPE.MISSILE_TYPE_TRACK && target != null)
        {
            m_TargetPos = target.transform.position;
        }
        Vector3 offset = m_TargetPos - transform.position;
        float step = m_Speed * Time.deltaTime;
        // Snaps to the target when the speed is zero or less or when the remaining distance fits
        // in one step. At speed 10 and 0.02 seconds a step is 0.2, so a gap of 0.15 closes at
        // once.
        transform.position = (m_Speed <= 0f || offset.magnitude <= step) ? m_TargetPos : transform.position + offset.normalized * step;
        // Arrival means being within 0.01 units, the square root of 0.0001.
        if ((transform.position - m_TargetPos).sqrMagnitude > 0.0001f)
        {
            return;
        }
        if (EffectManager.Instance != null)
        {
            if (m_EffectId >= 0)
            {
                EffectManager.Instance.RemoveEffect(m_EffectId);
            }
            if (m_HitSfx != null && target != null)
            {
                EffectManager.Instance.PlayEffect(target, m_HitSfx, target.gameObject, true);
            }
        }
        Destroy(gameObject);
    }
}
