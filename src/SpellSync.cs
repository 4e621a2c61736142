using System.Collections.Generic;
using UnityEngine;

// Keeps a player's casts in step with the server: a spell just sent is frozen until the server can
// have answered, and a spell pressed meanwhile waits (the prospect) until the current one ends.
public class SpellSync
{
    private PlayerController m_owner;
    private Dictionary<int, float> m_freezeUntil = new Dictionary<int, float>();
    private uint m_prospectSpell;
    public bool m_bIsInComboSpell;

    public SpellSync(PlayerController owner)
    {
        m_owner = owner;
    }

    public uint ProspectSpell
    {
        get { return m_prospectSpell; }
    }

    public void SetProspect(uint spellId)
    {
        m_prospectSpell = spellId;
    }

    public void AddSpellFreeze(int spellId, float seconds)
    {
        m_freezeUntil[spellId] = Time.realtimeSinceStartup + seconds;
    }

    public bool IsSpellFreezed(int spellId)
    {
        float until;
        return m_freezeUntil.TryGetValue(spellId, out until) && Time.realtimeSinceStartup < until;
    }

    // The animation of the current spell has ended: the waiting spell is cast now.
    public void ActiveSpellCombo()
    {
        m_bIsInComboSpell = false;
        if (m_prospectSpell == 0 || m_owner == null)
        {
            return;
        }
        uint spellId = m_prospectSpell;
        if (IsSpellFreezed((int)spellId))
        {
            return;
        }
        m_prospectSpell = 0;
        m_owner.CastSpellByPress(spellId, m_owner.transform.forward);
    }
}
