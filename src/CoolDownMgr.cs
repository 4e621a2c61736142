/*
 * Tracks running cooldowns in milliseconds, both per spell id and per spell category.
 * AddCoolDownEx stores a cooldown from its total and remaining time. GetCoolDownSpell checks the
 * spell map first and then the spell's category. Update advances every cooldown by the elapsed
 * whole milliseconds and removes the finished ones. A category entry shares one object with its
 * spell entry, so the two stay in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoolDownMgr : MonoBehaviour
{
    private static CoolDownMgr mInstance;
    public static CoolDownMgr Instance
    {
        get { return mInstance; }
    }

    public Dictionary<uint, CoolDown> m_mapSpell = new Dictionary<uint, CoolDown>();
    public Dictionary<uint, CoolDown> m_mapCategory = new Dictionary<uint, CoolDown>();

    /// <summary>
    /// Fraction of a millisecond left over from earlier frames, so short frames still add up.
    /// </summary>
    private float m_Carry = 0f;
    private List<uint> m_Finished = new List<uint>();
    /// <summary>
    /// Cooldowns already advanced this frame, so an object held in both maps is advanced only once.
    /// </summary>
    private HashSet<CoolDown> m_Advanced = new HashSet<CoolDown>();

    void Awake()
    {
        mInstance = this;
    }

    public void AddCoolDownEx(uint type, uint flag, uint category, uint time, uint remain, uint id)
    {
        CoolDown cd = new CoolDown();
        cd.m_nTime = time;
        // Elapsed time is total minus remaining; for example, time 5000 and remain 1200 give 3800.
        // A remain of at least time gives 0.
        cd.m_nDeltaTime = time > remain ? time - remain : 0u;
        // A cooldown with nothing left, such as remain 0 or time 0, is not stored, and any
        // existing entry under that id stays.
        if (cd.m_nDeltaTime >= cd.m_nTime)
        {
            return;
        }
        m_mapSpell[id] = cd;
        if (type == (uint)CooldownTypes.COOLDOWN_TYPE_CATEGORY && category != 0)
        {
            m_mapCategory[category] = cd;
        }
    }

    public bool GetCoolDownSpell(uint spellId, out CoolDown cd)
    {
        if (m_mapSpell.TryGetValue(spellId, out cd))
        {
            return true;
        }
        SpellPrototype proto;
        if (SpellPrototype.mTemplateList.TryGetValue(spellId, out proto) && proto.spellCategory != 0
            && m_mapCategory.TryGetValue(proto.spellCategory, out cd))
        {
            return true;
        }
        cd = null;
        return false;
    }

    public void RemoveSpellCoolDown(uint spellId)
    {
        m_mapSpell.Remove(spellId);
    }

    void Update()
    {
        m_Carry += Time.deltaTime * 1000f;
        // For example, a carry of 0.4 plus a 16.7 ms frame gives 17.1, so step is 17 and 0.1 is
        // carried to the next frame.
        uint step = (uint)m_Carry;
        m_Carry -= step;
        if (step == 0)
        {
            return;
        }
        m_Advanced.Clear();
        Advance(m_mapSpell, step);
        Advance(m_mapCategory, step);
    }

    private void Advance(Dictionary<uint, CoolDown> map, uint step)
    {
        m_Finished.Clear();
        foreach (KeyValuePair<uint, CoolDown> item in map)
        {
            CoolDown cd = item.Value;
            if (m_Advanced.Add(cd))
            {
                cd.m_nDeltaTime += step;
            }
            if (cd.m_nDeltaTime >= cd.m_nTime)
            {
                m_Finished.Add(item.Key);
            }
        }
        for (int i = 0; i < m_Finished.Count; i++)
        {
            map.Remove(m_Finished[i]);
        }
    }
}
