/*
 * Starts spell and aura effects through EffectManager and records their ids so the Remove methods
 * can stop them later. Spell effects are keyed by object guid and spell id; auras are keyed by
 * target guid, spell id, slot and effect id. Missiles are standalone MissileEffect objects and are
 * never recorded. Instance is set in Awake, so it stays null until this component has woken.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpellEffectMgr : MonoBehaviour
{
    private class PlayingEffect
    {
        public ulong guid;
        public uint spellId;
        public uint slot;
        public uint effectId;
        public long id;
    }

    private static SpellEffectMgr mInstance;
    public static SpellEffectMgr Instance
    {
        get { return mInstance; }
    }

    private List<PlayingEffect> m_SpellEffects = new List<PlayingEffect>();
    private List<PlayingEffect> m_AuraEffects = new List<PlayingEffect>();

    void Awake()
    {
        mInstance = this;
    }

    /// <summary>
    /// Null, empty or "0" means no effect; otherwise the result is the name before the first '|',
    /// so "a|b" gives "a".
    /// </summary>
    private static string EffectName(string sfx)
    {
        if (string.IsNullOrEmpty(sfx) || sfx == "0")
        {
            return null;
        }
        return sfx.Split('|')[0];
    }

    /// <summary>
    /// Returns -1 without playing when there is no effect name, holder, target or EffectManager;
    /// callers treat a negative id as nothing to record.
    /// </summary>
    private long Play(LocatableController holder, string sfx, GameObject target)
    {
        string name = EffectName(sfx);
        if (name == null || holder == null || target == null || EffectManager.Instance == null)
        {
            return -1;
        }
        return EffectManager.Instance.PlayEffect(holder, name, target, true);
    }

    public void AddSpellEffect(uint spellId, ulong guid, string animId, string sfx, int type, int comboIndex = 0)
    {
        LocatableController controller = AppGame.Instance.GetGameObject(guid);
        if (controller == null)
        {
            return;
        }
        UnitController unit = controller as UnitController;
        if (unit != null && unit.m_AnimationComponent != null && !string.IsNullOrEmpty(animId) && animId != "0")
        {
            // Type 3 plays the chant state, 7 the combo state, and any other value the go state.
            // The animation is skipped when animId is empty or "0".
            STATE_ID state = STATE_ID.ACTION_STATE_SPELL_GO;
            if (type == 3)
            {
                state = STATE_ID.ACTION_STATE_SPELL_CHANT;
            }
            else if (type == 7)
            {
                state = STATE_ID.ACTION_STATE_SPELL_COMBO;
            }
            unit.m_AnimationComponent.EnterState(state, animId);
        }
        // The effect plays on the object's own GameObject; only a successful play is recorded,
        // with slot and effectId left 0.
        long id = Play(controller, sfx, controller.gameObject);
        if (id >= 0)
        {
            PlayingEffect effect = new PlayingEffect();
            effect.guid = guid;
            effect.spellId = spellId;
            effect.id = id;
            m_SpellEffects.Add(effect);
        }
    }

    public void RemoveSpellEffectByObjectSpellId(ulong guid, uint spellId)
    {
        Remove(m_SpellEffects, e => e.guid == guid && e.spellId == spellId);
    }

    public void LocatablePlaySpell(ulong casterGuid, ulong targetGuid, uint slot, uint defGroup, uint spellId, uint unk, bool visible)
    {
        if (!visible)
        {
            return;
        }
        SpellPrototype proto;
        if (!SpellPrototype.mTemplateList.TryGetValue(spellId, out proto))
        {
            return;
        }
        // Nothing is shown when the spell or target is unknown; a missing caster only changes
        // where pos 0 effects attach.
        LocatableController target = AppGame.Instance.GetGameObject(targetGuid);
        if (target == null)
        {
            return;
        }
        LocatableController caster = AppGame.Instance.GetGameObject(casterGuid);
        // Each positive effect id with a Spell_Effect template contributes up to three sfx, one
        // per effectSfx slot; ids without a template are skipped.
        for (int i = 0; i < proto.effect.Length; i++)
        {
            Spell_Effect effect;
            if (proto.effect[i] <= 0 || !Spell_Effect.mTemplateList.TryGetValue((uint)proto.effect[i], out effect))
            {
                continue;
            }
            AddAura(targetGuid, spellId, slot, effect.id, target, caster, effect.effectSfx1, effect.effectSfx1Pos);
            AddAura(targetGuid, spellId, slot, effect.id, target, caster, effect.effectSfx2, effect.effectSfx2Pos);
            AddAura(targetGuid, spellId, slot, effect.id, target, caster, effect.effectSfx3, effect.effectSfx3Pos);
        }
    }

    private void AddAura(ulong guid, uint spellId, uint slot, uint effectId, LocatableController target, LocatableController caster, string sfx, uint pos)
    {
        // Position 0 attaches to the caster when there is one; any other value, or no caster,
        // attaches to the target.
        LocatableController on = (pos == 0 && caster != null) ? caster : target;
        long id = Play(on, sfx, on.gameObject);
        if (id < 0)
        {
            return;
        }
        PlayingEffect effect = new PlayingEffect();
        // Recorded under the target guid even when played on the caster, so target-keyed removals
        // also stop caster-side effects.
        effect.guid = guid;
        effect.spellId = spellId;
        effect.slot = slot;
        effect.effectId = effectId;
        effect.id = id;
        m_AuraEffects.Add(effect);
    }

    public void RemoveAurasEffect(ulong guid, uint spellId, uint slot)
    {
        Remove(m_AuraEffects, e => e.guid == guid && e.spellId == spellId && e.slot == slot);
    }

    public void RemoveAurasEffectOneEffect(ulong guid, uint spellId, uint slot, uint effectId)
    {
        Remove(m_AuraEffects, e => e.guid == guid && e.spellId == spellId && e.slot == slot && e.effectId == effectId);
    }

    private void Remove(List<PlayingEffect> list, System.Predicate<PlayingEffect> match)
    {
        // Walks backwards so RemoveAt keeps earlier indices valid; entries are dropped even when
        // no EffectManager exists to stop them.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (match(list[i]))
            {
                if (EffectManager.Instance != null)
                {
                    EffectManager.Instance.RemoveEffect(list[i].id);
                }
                list.RemoveAt(i);
            }
        }
    }

    public void AddMissileEffect(ulong casterGuid, ulong targetGuid, string sfxMissile, string sfxHit, uint speed, Vector3 startPos, MissileEffect.MISSILE_TYPE type, float delay)
    {
        // The missile object sits under the shared sfx root at startPos; MissileEffect gets names
        // cut by EffectName, which may be null.
        GameObject go = new GameObject("Missile_" + sfxMissile);
        go.transform.parent = AppGame.Instance._SfxRoot.transform;
        go.transform.position = startPos;
        MissileEffect missile = go.AddComponent<MissileEffect>();
        missile.Init(casterGuid, targetGuid, EffectName(sfxMissile), EffectName(sfxHit), speed, type, delay);
    }
}
