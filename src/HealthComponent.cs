/*
 * Applies the combat log of a hit. It writes the final HP into the unit and broadcasts the change,
 * then either kills the unit or plays the hurt effect and animation. Die also stops any path
 * movement.
 */
using UnityEngine;

// Shows what the server reports of damage to a unit: the new HP, the hit and the death.
public class HealthComponent : MonoBehaviour
{
    private UnitController m_unit;

    void Awake()
    {
        // The controller is looked up once. Without a UnitController on the same object, both
        // methods do nothing.
        m_unit = GetComponent<UnitController>();
    }

    public void OnNetDamage(LocatableController attacker, CombatLog combatLog, string hurtSfx, bool showFyEffects, bool forceShow)
    {
        if (m_unit == null)
        {
            return;
        }
        Unit unit = m_unit.GetLocatable<Unit>();
        if (unit != null)
        {
            // A negative final HP is stored as 0, so -30 is stored as 0.
            unit.SetI32Value((int)ObjectDef.UnitField.OBJ_UINT_CURRENT_HP, Mathf.Max(0, combatLog.m_finalHP));
            unit.BoardCastAttrDataChanged((uint)ObjectDef.UnitField.OBJ_UINT_CURRENT_HP, true);
        }
        // The death check uses the unclamped value, so any final HP at or below 0 kills the unit.
        if (combatLog.m_finalHP <= 0)
        {
            Die();
            return;
        }
        // The hurt effect and animation play only when the damage value is negative.
        if (combatLog.m_damage < 0)
        {
            if (showFyEffects && !string.IsNullOrEmpty(hurtSfx))
            {
                EffectManager.Instance.PlayEffect(m_unit, hurtSfx, gameObject, false);
            }
            // The hurt animation is skipped while the unit is casting, or when the animation
            // component refuses the change.
            if (m_unit.m_AnimationComponent != null && !m_unit.IsCastingSpell(true) && m_unit.m_AnimationComponent.CanTransAnimToHurt())
            {
                m_unit.m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_HURT);
            }
        }
    }

    public void Die()
    {
        if (m_unit == null)
        {
            return;
        }
        // The unit is marked dead first, then its movement is interrupted and it enters the dying
        // animation.
        m_unit.SetDead(true);
        if (m_unit.m_PathMoveComponent != null)
        {
            m_unit.m_PathMoveComponent.InterruptPathMove(false);
        }
        if (m_unit.m_AnimationComponent != null)
        {
            m_unit.m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_DYING);
        }
    }
}
