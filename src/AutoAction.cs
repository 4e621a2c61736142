/*
 * Holds the state of one automatic action: its kind, its current step, the target quest, creature,
 * guid or position, the search and attack radii, and timing values. Clean returns every field to
 * its initial value.
 */
using UnityEngine;

// One automatic task of the hero (quest, idle fighting, map target), run by PlayerAIController.
public class AutoAction
{
    /// <summary>
    /// Default search radius; combatFindRadius starts at this value and is reset to it.
    /// </summary>
    public const float WildCombatFindRadius = 15.0f;

    public enum Auto_Action_Type
    {
        EXE_NONE = 0,
        EXE_QUEST,
        EXE_KILL_CREATURE,
        EXE_AUTO_INSTACNE,
        EXE_FOLLOW_LEADER_COMBAT,
        EXE_GUAJI,
        EXE_MAPTARGET,
    }

    public enum Auto_Action_Step
    {
        Step_None = 0,
        Step_Find_Way,
        Step_Spell,
        Step_Spell_Wait,
    }

    public Auto_Action_Type autoActionType = Auto_Action_Type.EXE_NONE;
    public Auto_Action_Step m_autoActionStep = Auto_Action_Step.Step_None;
    public QuestPrototype questProto;
    public int targetProtoId;
    public ulong targetGuid;
    public Vector3 targetPosition = Vector3.zero;
    public Vector3 m_AutoActionBeginPos = Vector3.zero;
    public ulong m_EnemyGuid;
    public float combatFindRadius = WildCombatFindRadius;
    public float combatAttackRadius = PlayerController.DEFAULT_COMBAT_RADIUS;
    public float m_UpdateTime;
    public float lastCastTime;

    /// <summary>
    /// Resets every field to exactly its initializer, so a reused object acts like a new one. A
    /// field added to the class needs a matching line here too.
    /// </summary>
    public void Clean()
    {
        autoActionType = Auto_Action_Type.EXE_NONE;
        m_autoActionStep = Auto_Action_Step.Step_None;
        questProto = null;
        targetProtoId = 0;
        targetGuid = 0;
        targetPosition = Vector3.zero;
        m_AutoActionBeginPos = Vector3.zero;
        m_EnemyGuid = 0;
        combatFindRadius = WildCombatFindRadius;
        combatAttackRadius = PlayerController.DEFAULT_COMBAT_RADIUS;
        m_UpdateTime = 0f;
        lastCastTime = 0f;
    }
}
