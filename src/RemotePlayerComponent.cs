/*
 * Each server update reaches PredictMove, which sets a target, speed and facing and starts the run
 * animation. Update then steps the unit toward the target every frame at that speed, snapping onto
 * it once within one step. Depending on stopTag, arrival either ends in idle through StopMove or
 * just halts with the run animation left as is.
 */
using UnityEngine;

// Moves another player toward the positions the server reports for it.
public class RemotePlayerComponent : MonoBehaviour
{
    public const float DEFAULT_SPEED = 5f;

    private UnitController m_unit;
    private Vector3 m_target;
    private float m_speed = DEFAULT_SPEED;
    private bool m_moving;
    private bool m_stopAtTarget;

    void Awake()
    {
        m_unit = GetComponent<UnitController>();
    }

    // stopTag: the player stops at the reported position instead of running on.
    public void PredictMove(NetworkTransform nt, bool stopTag)
    {
        m_target = nt.Position;
        // The reported speed is used only when above 0; otherwise the unit's own speed, or
        // DEFAULT_SPEED when there is no UnitController.
        m_speed = nt.Speed > 0f ? nt.Speed : (m_unit != null ? m_unit.GetRealSpeed() : DEFAULT_SPEED);
        m_stopAtTarget = stopTag;
        m_moving = true;
        transform.rotation = nt.Rotation;
        // While a spell is being cast its animation is kept; run is only entered otherwise.
        if (m_unit != null && m_unit.m_AnimationComponent != null && !m_unit.IsCastingSpell(true))
        {
            m_unit.m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_RUN);
        }
    }

    public void StopMove(bool enterIdle)
    {
        m_moving = false;
        if (enterIdle && m_unit != null && m_unit.m_AnimationComponent != null && !m_unit.IsCastingSpell(true) && !m_unit.IsDead())
        {
            m_unit.m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
        }
    }

    void Update()
    {
        if (!m_moving)
        {
            return;
        }
        Vector3 offset = m_target - transform.position;
        float step = m_speed * Time.deltaTime;
        // Snapping when the remaining distance fits in this frame's step prevents overshoot: at
        // speed 5 and 0.02 s per frame the step is 0.1, so a target 0.08 away is reached exactly.
        if (offset.magnitude <= step)
        {
            // m_unit is used here without a null check, so moving needs a UnitController on the
            // object.
            m_unit.PositionReal = m_target;
            if (m_stopAtTarget)
            {
                StopMove(true);
            }
            else
            {
                // Without stopTag the animation stays in run, ready for the next reported
                // position.
                m_moving = false;
            }
        }
        else
        {
            m_unit.PositionReal += offset.normalized * step;
        }
    }
}
