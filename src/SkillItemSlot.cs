/*
 * Each slot shows one spell in the spell list. OnReset calls ShowAttr, which reads the slot's
 * AttrRandPair, picks the spell id to show, and looks up its Spell_Learn, its next level and its
 * SpellPrototype. It then sets the icon, lock, level and name for owned, unowned and passive
 * spells. It also decides from the hero's spell points, experience, cultivate level and level
 * whether the upgrade tip appears, and enables the icon collider only for LearnType.None spells.
 */
using UnityEngine;
using ZalleVik;
public class SkillItemSlot : UIItemSlot
{
    public UISprite icon;
    public UISprite iconlock;
    public UILabel lblLv;

    public SpellPrototype m_prototype;
    public Spell_Learn m_spell;
    /// <summary>
    /// This is filled only when nextid is non-zero; otherwise it keeps the value from an earlier
    /// ShowAttr. The upgrade check also requires a non-zero nextid, so it never reads that old
    /// value.
    /// </summary>
    public Spell_Learn m_spellNext;

    public SpellPrototype m_prototypeTalent;

    public UILabel skillName;
    public UISprite line;

    public AttrRandPair attr;

    public UISprite iconTip;

    public UISprite iconEquip;

    void Start()
    {
    }

    void OnDestroy()
    {
    }

    protected override void OnReset()
    {
        if (nIndex == -1)
        {
            return;
        }
        base.OnReset();
        ShowAttr();
    }

    public void ShowAttr()
    {
        attr = GetItemData<AttrRandPair>();
        // With id 0, the spell shown comes from addValue and the slot uses its locked look. For
        // example, id 0 with addValue 7 shows spell 7 with a lock or a grey icon.
        uint _showSpellId = attr.id == 0 ? attr.addValue : attr.id;

        if (attr.id == 0)
        {
            // The collider is only disabled here; when a spell is found, it is re-enabled or
            // disabled further down according to learn type.
            icon.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        UISprite lvBg = lblLv.gameObject.GetComponentInParent<UISprite>();

        if (_showSpellId == 0)
        {
            // Empty slots 7 to 10 show a grey icon without a lock, and every other empty slot
            // hides the icon and shows the lock.
            if (nIndex >= 7 && nIndex <= 10)
            {
                icon.alpha = 1;
                icon.color = Color.grey;
                iconlock.gameObject.SetActive(false);
            }
            else
            {
                icon.alpha = 0;
                iconlock.gameObject.SetActive(true);
            }

            iconTip.gameObject.SetActive(false);
            skillName.text = DataManager.GetStringLangById(510001292);
            lblLv.text = string.Empty;
            iconEquip.gameObject.SetActive(false);
        }
        else
        {
            // This checks every entry of m_EquipSpells, so a spell in any equip entry shows the
            // equipped marker.
            iconEquip.gameObject.SetActive(Hero.MyHero.m_EquipSpells.Contains((int)_showSpellId));

            if (!Spell_Learn.mTemplateList.TryGetValue(_showSpellId, out m_spell))
            {
                Debuger.LogError("not found key " + _showSpellId);
                return;
            }

            if (m_spell.nextid != 0)
            {
                if (!Spell_Learn.mTemplateList.TryGetValue(m_spell.nextid, out m_spellNext))
                {
                    Debuger.LogError("not found key " + _showSpellId);
                    return;
                }
            }

            if (skillName != null)
            {
                skillName.text = m_spell.spellName;
            }

            uint _spId = m_spell.SpellId;

            if (!SpellPrototype.mTemplateList.TryGetValue(_spId, out m_prototype))
            {
                Debuger.LogError("not found prototype key " + m_spell.SpellId);
                return;
            }

            uint _spLv = m_spell.spellLevel;

            // Passive spells keep the icon visible and unlocked, and their sprite is not loaded
            // here. When unowned, the icon turns grey and the name is replaced by a status text
            // that depends on which passive type it is.
            if (m_spell.spellLearnType == SpellPrototype.LearnType.PassivityAndPlayer || m_spell.spellLearnType == SpellPrototype.LearnType.PassivityBroken)
            {
                iconlock.gameObject.SetActive(false);
                icon.alpha = 1;
                if (attr.id == 0)
                {
                    icon.color = Color.grey;
                    lblLv.text = string.Empty;
                    skillName.text = m_spell.spellLearnType == SpellPrototype.LearnType.PassivityBroken ? DataManager.GetStringLangById(510001292) : DataManager.GetStringLangById(510001293);
                }
                else
                {
                    icon.color = Color.white;
                    lblLv.text = string.Format(DataManager.GetStringLangById(98335125), _spLv);
                }
            }
            else
            {
                DataManager.GetIconPath(m_prototype.iconId, icon, true);
                // Unowned non-passive spells hide the icon behind the lock and show the required
                // level instead of the current level.
                icon.alpha = attr.id == 0 ? 0 : 1;
                iconlock.gameObject.SetActive(attr.id == 0);

                if (attr.id == 0)
                {
                    lblLv.text = string.Format(DataManager.GetStringLangById(510001294), m_spell.requireLevel);
                }
                else
                {
                    lblLv.text = string.Format(DataManager.GetStringLangById(98335125), _spLv);
                }

            }

            int energe = Hero.MyHero.GetMoney(Money.MoneyType.SpellPoint);
            uint maxLv = Spell_Learn.GetSpellMaxLv(m_spell.SpellId);
            int nCurCultivateLevel = Hero.MyHero.selfValueMaskObject.GetI32Value((uint)ValueTypes.eCurCultivateLevel);
            int nExp = Hero.MyHero.GetMoney(Money.MoneyType.exp);

            bool bCanLearn = false;
            // Spell points must be strictly greater than consumeSpellEnergy, while experience only
            // has to reach consumeExp. Spells at level 0 and spells whose learn type is not None
            // never get the tip.
            if (m_spell.nextid != 0 && m_spellNext != null && m_spellNext.consumeSpellEnergy < energe && _spLv != 0
                && m_spellNext.consumeExp <= nExp
                && nCurCultivateLevel >= m_spellNext.requireCultivateLevel
                && Hero.MyHero.Level >= m_spellNext.requireLevel
                && m_spell.spellLearnType == SpellPrototype.LearnType.None
                && m_spellNext.canlevelupbyBtn == 1)
            {
                // When the next level requires another group at some level, the result of
                // SpellView.GetSpellLearn for that pair decides the tip.
                if (m_spellNext.requireGroup > 0 && m_spellNext.requireGroupLevel > 0)
                {
                    Spell_Learn pNeedLearn;
                    bCanLearn = SpellView.GetSpellLearn(m_spellNext.requireGroup, m_spellNext.requireGroupLevel, out pNeedLearn);
                }
                else
                {
                    bCanLearn = true;
                }
            }

            if (bCanLearn && m_spellNext != null)
            {
                iconTip.gameObject.SetActive(true);
                iconTip.gameObject.transform.localPosition = new Vector3(-30, 22, 0);
            }
            else
            {
                iconTip.gameObject.SetActive(false);
            }

            // NGUI needs the collider for touch events, so only LearnType.None icons respond to
            // input.
            if (m_spell.spellLearnType == SpellPrototype.LearnType.None)
            {
                icon.gameObject.GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                icon.gameObject.GetComponent<BoxCollider>().enabled = false;
            }

            // PassivityBroken icons are not resized here and keep their current dimensions.
            if (m_spell.spellLearnType == SpellPrototype.LearnType.None || m_spell.spellLearnType == SpellPrototype.LearnType.PassivityAndPlayer)
            {
                icon.SetDimensions(70, 70);
            }
        }
    }

    protected void OnMPEventHandler(MPEventArgs args)
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }
        switch (args.Type)
        {
            case MPETypes.SKILL_EQUIPE:
                Dirty(true);
                break;
        }
    }

}
