/*
 * Scene-side controller for a unit, built on LocatableController. It tracks the target and the
 * combat, attack, death and casting flags, drives the animation state machine and moves the unit
 * along paths through PathMoveComponent. Normal moves through MovePath and MoveByMoveInfo end in
 * OnFinishedMove. Spell-forced moves and aura offsets use their own finish handlers, which set
 * m_eMoveType back to MT_IN_CONTROL. Each aura from a packet plays its spell effect, and becomes
 * an m_buffData entry when its effect has an icon; these timers advance every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

// A unit in the scene (player or creature): its movement, animation state, target, combat state
// and auras.
public class UnitController : LocatableController
{
    public const uint OBJECT_FLAG_PLAYER_REMOTE = (uint)ObjectDef.OBJECT_TYPE.TYPE_PLAYER;
    /// <summary>
    /// Fallback move speed when the unit's own speed is zero or negative.
    /// </summary>
    public const float DEFAULT_SPEED = 5f;

    /// <summary>
    /// Says who moves the unit: MT_IN_CONTROL when no scripted move runs, MT_IN_PATH during a path
    /// move, and MT_IN_SPELL during a spell-forced or aura-offset move.
    /// </summary>
    public enum MoveType
    {
        MT_IN_CONTROL = 0,
        MT_IN_PATH,
        MT_IN_SPELL,
    }

    // The auras shown on a unit, one entry per aura spell, in the order they came.
    public class BuffData
    {
        /// <summary>
        /// Spell ids in arrival order, kept alongside m_items so that getItemVec lists auras in
        /// that order; both collections always hold the same ids.
        /// </summary>
        private List<uint> m_order = new List<uint>();
        private Dictionary<uint, ItemData> m_items = new Dictionary<uint, ItemData>();

        public void addItem(uint spellId, ItemData item)
        {
            // Re-adding a spell replaces its data but keeps its position: adding 7, then 9, then 7
            // again still lists 7 before 9.
            if (!m_items.ContainsKey(spellId))
            {
                m_order.Add(spellId);
            }
            m_items[spellId] = item;
        }

        public void removeItem(uint spellId)
        {
            m_items.Remove(spellId);
            m_order.Remove(spellId);
        }

        public ItemData getItem(uint spellId)
        {
            ItemData item;
            return m_items.TryGetValue(spellId, out item) ? item : null;
        }

        public void clear()
        {
            m_items.Clear();
            m_order.Clear();
        }

        public List<UIItemData> getItemVec()
        {
            List<UIItemData> items = new List<UIItemData>();
            for (int i = 0; i < m_order.Count; ++i)
            {
                items.Add(m_items[m_order[i]]);
            }
            return items;
        }

        /// <summary>
        /// Adds the elapsed milliseconds to every aura's deltaTime; AddBuff and
        /// UpdateSpellAuraDuration start it at 0.
        /// </summary>
        public void Tick(int milliseconds)
        {
            foreach (ItemData item in m_items.Values)
            {
                item.deltaTime += milliseconds;
            }
        }
    }

    public AnimationComponent m_AnimationComponent;
    public PathMoveComponent m_PathMoveComponent;
    public MoveType m_eMoveType = MoveType.MT_IN_CONTROL;
    public bool isInHurt;
    public bool m_bIsDirUnAltered;
    /// <summary>
    /// True from the start of a path move until OnFinishedMove; forced moves and aura offsets leave
    /// it unchanged.
    /// </summary>
    public bool m_bIsRuning;

    protected ulong m_targetGuid;
    protected bool m_bInCombat;
    protected bool m_bAttacking;
    protected bool m_bDead;
    protected bool m_bCastingSpell;
    protected BuffData m_buffData = new BuffData();

    /// <summary>
    /// Adds the path and animation components when the object lacks them, then copies the combat
    /// and death state from the attached Unit.
    /// </summary>
    protected override void OnLocatableSet()
    {
        if (m_PathMoveComponent == null)
        {
            m_PathMoveComponent = gameObject.AddComponent<PathMoveComponent>();
        }
        if (m_AnimationComponent == null)
        {
            m_AnimationComponent = gameObject.AddComponent<AnimationComponent>();
        }
        Unit unit = GetLocatable<Unit>();
        if (unit != null)
        {
            m_bInCombat = unit.inCombat;
            // A unit whose MaxHP is 0 is not treated as dead, even when its HP is 0.
            m_bDead = unit.MaxHP > 0 && unit.HP == 0;
        }
    }

    protected virtual void Update()
    {
        // Frame time is truncated to whole milliseconds, so 0.0167 s adds 16.
        m_buffData.Tick((int)(Time.deltaTime * 1000f));
    }

    public BuffData getBuffData()
    {
        return m_buffData;
    }

    /// <summary>
    /// Either source is enough, so a unit whose animation is already dying counts as dead before
    /// SetDead is called.
    /// </summary>
    public override bool IsDead()
    {
        if (m_bDead)
        {
            return true;
        }
        if (m_AnimationComponent != null)
        {
            STATE_ID state = m_AnimationComponent.GetCurState();
            return state == STATE_ID.ACTION_STATE_DEAD || state == STATE_ID.ACTION_STATE_DYING;
        }
        return false;
    }

    public void SetDead(bool dead)
    {
        m_bDead = dead;
    }

    public bool IsInCombat()
    {
        return m_bInCombat;
    }

    public void SetInCombat(bool inCombat)
    {
        // The flag is also written back to the Unit so that both copies agree.
        m_bInCombat = inCombat;
        Unit unit = GetLocatable<Unit>();
        if (unit != null)
        {
            unit.inCombat = inCombat;
        }
    }

    /// <summary>
    /// A true m_bCastingSpell answers at once. Otherwise the animation state decides, and the chant
    /// phase counts only when includeChant is true.
    /// </summary>
    public bool IsCastingSpell(bool includeChant = false)
    {
        if (m_bCastingSpell)
        {
            return true;
        }
        if (m_AnimationComponent == null)
        {
            return false;
        }
        STATE_ID state = m_AnimationComponent.GetCurState();
        return state == STATE_ID.ACTION_STATE_SPELL_GO || state == STATE_ID.ACTION_STATE_SPELL_COMBO
            || (includeChant && state == STATE_ID.ACTION_STATE_SPELL_CHANT);
    }

    // The server says the unit's spell is over: the unit stands again.
    public virtual void EndSpell()
    {
        // The flag is cleared first so that the check below sees only the animation. A unit in go,
        // combo or chant is sent to idle, while other states such as run are left alone.
        m_bCastingSpell = false;
        if (IsCastingSpell(true))
        {
            m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
        }
    }

    public virtual float GetRealSpeed()
    {
        Unit unit = GetLocatable<Unit>();
        float speed = unit != null ? unit.Speed : 0f;
        // A speed of 0 or a missing Unit gives DEFAULT_SPEED, which is 5.
        return speed > 0f ? speed : DEFAULT_SPEED;
    }

    public virtual void SetTarget(ulong targetGuid)
    {
        m_targetGuid = targetGuid;
    }

    public ulong GetTargetGuid()
    {
        return m_targetGuid;
    }

    public void EnableAttack()
    {
        m_bAttacking = true;
        // Attack-ready is entered only when the unit is not casting and its move to the target has
        // finished; m_bAttacking is set either way.
        if (m_AnimationComponent != null && !IsCastingSpell(true) && m_PathMoveComponent.IsMoveToTargetFinished)
        {
            m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_ATTACK_READY);
        }
    }

    public void StopAttack()
    {
        m_bAttacking = false;
        // Only the attack-ready state is left; any other animation continues.
        if (m_AnimationComponent != null && m_AnimationComponent.GetCurState() == STATE_ID.ACTION_STATE_ATTACK_READY)
        {
            m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
        }
    }

    public void FaceToTarget(LocatableController target)
    {
        if (target == null || target == this)
        {
            return;
        }
        // SetDirection flattens the vector, so a height difference does not tilt the unit.
        SetDirection(target.transform.position - transform.position, true);
    }

    // Other units can be attacked unless they are dead, the same unit, an NPC or of the same faction.
    public virtual bool CanAttack(LocatableController target)
    {
        UnitController unit = target as UnitController;
        if (unit == null || unit == this || unit.IsDead() || unit is NpcController)
        {
            return false;
        }
        CreatureController creature = unit as CreatureController;
        // A creature with a loaded m_Creature must also pass
        // PlayerActionComponent.CanAttackCreature.
        if (creature != null && creature.m_Creature != null && !PlayerActionComponent.CanAttackCreature(this, creature))
        {
            return false;
        }
        Unit mine = GetLocatable<Unit>();
        Unit other = unit.GetLocatable<Unit>();
        // Missing Unit data allows the attack. Factions 3 and 3 block it and 3 and 5 allow it,
        // while faction 0 against faction 0 is allowed only when the target is a creature.
        return mine == null || other == null || mine.iFaction != other.iFaction || (mine.iFaction == 0 && creature != null);
    }

    public bool CanAttack(UnitController target)
    {
        // The cast selects the virtual LocatableController overload, so overrides still apply.
        return CanAttack((LocatableController)target);
    }

    public void Disappear()
    {
        // The path move stops first so that the hidden unit does not keep walking.
        m_PathMoveComponent.InterruptPathMove(false);
        ShowSelf(false, false, false);
        m_bLogicActive = false;
    }

    public void SetDirection(Quaternion rotation, bool immediately)
    {
        // immediately is not read here; the rotation is applied at once.
        RotationReal = rotation;
    }

    public void SetDirection(Vector3 direction, bool immediately)
    {
        // y is zeroed so the unit turns only about the vertical axis. A near-zero result, such as
        // a direction straight up, leaves the rotation unchanged, because LookRotation needs a
        // non-zero vector.
        direction.y = 0f;
        if (direction.sqrMagnitude > 0.0001f)
        {
            RotationReal = Quaternion.LookRotation(direction);
        }
    }

    public void SetPositionByPos(Vector3 position)
    {
        PositionReal = position;
    }

    public void MovePath(List<Vector3> path, int startIndex, PathMoveComponent.OnMoveFinished onFinished)
    {
        m_eMoveType = MoveType.MT_IN_PATH;
        m_bIsRuning = true;
        m_PathMoveComponent.UpdateRotation = true;
        m_PathMoveComponent.MovePath(path, startIndex, GetRealSpeed(), onFinished);
        // Run starts only when PathMoveComponent reports the move unfinished right after starting
        // it, and no spell is being cast.
        if (m_AnimationComponent != null && !m_PathMoveComponent.IsMoveToTargetFinished && !IsCastingSpell(true))
        {
            m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_RUN);
        }
    }

    public void MoveByMoveInfo(MoveInfo moveInfo, PathMoveComponent.OnMoveFinished onFinished)
    {
        // A positive speed from the move info overrides the unit's own speed; otherwise MovePath
        // uses GetRealSpeed. This branch plays run without checking whether the move has already
        // finished.
        if (moveInfo.speed > 0f)
        {
            m_eMoveType = MoveType.MT_IN_PATH;
            m_bIsRuning = true;
            m_PathMoveComponent.UpdateRotation = true;
            m_PathMoveComponent.MovePath(moveInfo._movePath, 0, moveInfo.speed, onFinished);
            if (m_AnimationComponent != null && !IsCastingSpell(true))
            {
                m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_RUN);
            }
        }
        else
        {
            MovePath(moveInfo._movePath, 0, onFinished);
        }
    }

    public void OnFinishedMove(bool isFinished)
    {
        m_eMoveType = MoveType.MT_IN_CONTROL;
        m_bIsRuning = false;
        // The unit returns to idle only from run, and not while casting or dead, so an animation
        // that started during the move is not cut off.
        if (m_AnimationComponent != null && !IsCastingSpell(true) && !IsDead()
            && m_AnimationComponent.GetCurState() == STATE_ID.ACTION_STATE_RUN)
        {
            m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
        }
    }

    // Moves that spells force on a unit: it slides without turning, then stands again.
    private void ForcedMove(List<Vector3> path, float speed, STATE_ID state, bool keepDirection)
    {
        // Unlike MovePath, this leaves m_bIsRuning untouched and ends in OnForcedMoveFinished
        // instead of OnFinishedMove.
        m_eMoveType = MoveType.MT_IN_SPELL;
        m_PathMoveComponent.UpdateRotation = !keepDirection;
        m_PathMoveComponent.MovePath(path, 0, speed, OnForcedMoveFinished);
        // Passing the idle state keeps the current animation.
        if (m_AnimationComponent != null && state != STATE_ID.ACTION_STATE_IDLE)
        {
            m_AnimationComponent.EnterState(state);
        }
    }

    private void OnForcedMoveFinished(bool isFinished)
    {
        m_eMoveType = MoveType.MT_IN_CONTROL;
        // Turning is restored for the next normal move.
        m_PathMoveComponent.UpdateRotation = true;
        if (m_AnimationComponent != null && !IsDead() && !IsCastingSpell(true))
        {
            m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
        }
    }

    public void MoveSuck(List<Vector3> path, float speed)
    {
        ForcedMove(path, speed, STATE_ID.ACTION_STATE_SUCK, true);
    }

    public void MoveFightOff(List<Vector3> path, float speed, float time, int state)
    {
        // Works like MoveSuck, but plays the fight-off animation.
        ForcedMove(path, speed, STATE_ID.ACTION_STATE_FIGHT_OFF, true);
    }

    /// <summary>
    /// No animation change, and by default the unit turns along the path; MoveAuraOffsetEnd ends
    /// the move early.
    /// </summary>
    public void MoveAuraOffset(List<Vector3> path, float speed, bool keepDirection = false)
    {
        m_eMoveType = MoveType.MT_IN_SPELL;
        m_PathMoveComponent.UpdateRotation = !keepDirection;
        m_PathMoveComponent.MovePath(path, 0, speed, OnAuraOffsetFinished);
    }

    private void OnAuraOffsetFinished(bool isFinished)
    {
        m_eMoveType = MoveType.MT_IN_CONTROL;
        m_PathMoveComponent.UpdateRotation = true;
    }

    public void MoveAuraOffsetEnd()
    {
        // The finish handler is called directly after the interrupt, so the move type and turning
        // are restored either way.
        m_PathMoveComponent.InterruptPathMove(false);
        OnAuraOffsetFinished(true);
    }

    // One aura: caster, slot, group, spell, visual, visibility, effect and attach point; the
    // effect's buff entry is shown on the unit.
    public void LoadSpellAuraPacket(NetPacket packet)
    {
        ulong casterGuid;
        uint slot;
        uint defGroup;
        uint spellId;
        uint visualId;
        bool visible;
        uint effectId;
        uint attachPoint;
        // The fields must be read in exactly this order, and each aura consumes all eight of them,
        // even one that gets no icon.
        packet.Read(out casterGuid);
        packet.Read(out slot);
        packet.Read(out defGroup);
        packet.Read(out spellId);
        packet.Read(out visualId);
        packet.Read(out visible);
        packet.Read(out effectId);
        packet.Read(out attachPoint);
        SpellEffectMgr.Instance.LocatablePlaySpell(casterGuid, MyGuid, slot, defGroup, spellId, effectId, visible);
        // The effect plays first; AddBuff may then skip the icon entry.
        AddBuff(spellId, effectId);
    }

    // The unit's whole aura list, replacing the shown one.
    public void LoadAndUpdateAura(NetPacket packet)
    {
        // The list is cleared and MPE_REMOVEDEBUFF raised before reading, so a packet with a count
        // of 0 leaves the unit with no shown auras.
        m_buffData.clear();
        MPEventManager.Instance.AddNewEvent(MPETypes.MPE_REMOVEDEBUFF, MyGuid);
        byte count;
        // The count is a single byte, so one packet holds at most 255 auras.
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            LoadSpellAuraPacket(packet);
        }
    }

    public void UpdateSpellAuraDuration(uint spellId, uint duration)
    {
        // Unknown spell ids are ignored; a known one gets the new duration and its timer restarts
        // from 0.
        ItemData item = m_buffData.getItem(spellId);
        if (item != null)
        {
            item.maxDuriation = (int)duration;
            item.deltaTime = 0;
        }
    }

    private void AddBuff(uint spellId, uint effectId)
    {
        Spell_Effect effect;
        // Effects missing from the table, or with icon 0, get no buff entry and raise no event.
        if (!Spell_Effect.mTemplateList.TryGetValue(effectId, out effect) || effect.effectIcon == 0)
        {
            return;
        }
        ItemData item = new ItemData();
        item.bf_name = (int)effect.buffname;
        item.bf_des = (int)effect.buffdes;
        item.effectIcon = (int)effect.effectIcon;
        item.effectIconType = (int)effect.effectIconType;
        item.maxDuriation = (int)effect.duration;
        item.deltaTime = 0;
        // The same spell arriving again replaces its entry in place, with its timer reset to 0.
        m_buffData.addItem(spellId, item);
        // Raised for every aura entry added here.
        MPEventManager.Instance.AddNewEvent(MPETypes.MPE_ADDDEBUFF, MyGuid);
    }
}
