/*
 * Represents a networked unit whose stats are read from the Locatable field store. Its create
 * packet extends the base payload with a dead flag, a combat flag, a faction and two aura lists,
 * each aura being passed to the spell effect manager.
 */
using System;

public class Unit : Locatable
{       
    public bool inCombat;
    public int iFaction = 0;

    public int m_Fighting = 0;
    /// <summary>
    /// One slot for each fight attribute, sized by the enum's MAX value.
    /// </summary>
    public int[] m_FightAttValues = new int[(int)AttributeEffect.FightAttribute.MAX];
    public bool m_canBeSelected = true;

    public Unit(ObjectDef.OBJECT_TYPE objType)
        : base(objType)
    {

    }

    public float Speed
    {
        get
        {
            return GetF32Value((int)ObjectDef.UnitField.OBJ_UINT_F_SPEED);
        }
    }

    public UInt32 HP
    {
        get
        {
            return GetU32Value((int)ObjectDef.UnitField.OBJ_UINT_CURRENT_HP);
        }
    }

    public UInt32 MaxHP
    {
        get
        {
            return GetU32Value((int)ObjectDef.UnitField.OBJ_UINT_MAX_HP);
        }
    }

    public int Level
    {
        get
        {
            return GetI32Value((int)ObjectDef.UnitField.OBJ_INT_LEVEL);
        }
    }

    public float SightRange
    {
        get
        {
            // Stored as an unsigned int and widened to float, as is AttackRange.
            return GetU32Value((int)ObjectDef.UnitField.OBJ_UINT_SIGHT_RANGE);
        }
    }

    public float AttackRange
    {
        get
        {
            return GetU32Value((int)ObjectDef.UnitField.OBJ_UINT_BASE_ATK_RANGE);
        }
    }


    public bool CanBeSelected()
    {
        return m_canBeSelected;
    }


    public virtual void Update()
    {
    }

    /// <summary>
    /// Reads must follow the packet's order: base fields, dead flag, combat flag, faction, then the
    /// auras; a unit sent as dead gets HP 0 and a UNIT_DEAD event after its auras are read.
    /// </summary>
    public override void ReadFromCreatePacket(NetPacket recvPacket)
    {
        base.ReadFromCreatePacket(recvPacket);
        bool bNeedDead = false;
        recvPacket.Read(out bNeedDead);
        recvPacket.Read(out inCombat);
		recvPacket.Read(out iFaction);
        ReadAllSpellAurasPacket(recvPacket);
        if (bNeedDead)
        {
            SetI32Value((int)ObjectDef.UnitField.OBJ_UINT_CURRENT_HP, 0);
            MPEventManager.Instance.AddNewEvent(MPETypes.UNIT_DEAD, Guid);
        }
    }
    /// <summary>
    /// Two counted lists, visible and then invisible, share one record layout and are applied in
    /// the same way; a count of zero skips its list.
    /// </summary>
    public void ReadAllSpellAurasPacket(NetPacket recvPacket)
    {
        UInt32 uiVisibleNum;
        recvPacket.Read(out uiVisibleNum);
        for (UInt32 i = 0; i < uiVisibleNum; ++i )
        {
            ReadSpellAurasPacket(recvPacket);
        }

        UInt32 uiInvisibleNum;
        recvPacket.Read(out uiInvisibleNum);
        for (UInt32 i = 0; i < uiInvisibleNum; ++i )
        {
            ReadSpellAurasPacket(recvPacket);
        }
    }
    /// <summary>
    /// Every one of the eight fields is read in fixed order to advance the packet, even visualId
    /// and attchPoint, which are not passed on.
    /// </summary>
    public void ReadSpellAurasPacket(NetPacket recvPacket)
    {
        UInt64 u64CasterGuid;
        recvPacket.Read(out u64CasterGuid);
        UInt32 uiSlot;
        recvPacket.Read(out uiSlot);
        UInt32 uiDefGroup;
        recvPacket.Read(out uiDefGroup);
        UInt32 spellId;
        recvPacket.Read(out spellId);
        UInt32 visualId;
        recvPacket.Read(out visualId);
        bool visible;
        recvPacket.Read(out visible);
        UInt32 unk;
        recvPacket.Read(out unk);
        UInt32 attchPoint;
        recvPacket.Read(out attchPoint);
        SpellEffectMgr.Instance.LocatablePlaySpell(u64CasterGuid, Guid, uiSlot, uiDefGroup, spellId, unk, visible);
    }


}
