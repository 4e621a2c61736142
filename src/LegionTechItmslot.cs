/*
 * Grid slot that shows one Spell_Learn entry chosen through an AttrRandPair. On each refresh it
 * resolves the template, fills the icon, name, description and level labels, shows a lock for
 * locked entries, and marks the entry held in the first arrowEquip slot of the hero's gang build.
 * Awake falls back to a child label for the level text when none is assigned. IsSpell repeats the
 * equip check against the attr stored by the last OnReset.
 */
using UnityEngine;
using ZalleVik;

public class LegionTechItmslot : UIItemSlot
{
    public UISprite icon;
    public UISprite iconLok;
    public Spell_Learn m_sl;
    public Spell_Learn m_slNext;
    public UILabel lblName;
    public UILabel lblLv;
    public UILabel lblAttrInfo;
    public AttrRandPair attr;
    public UISprite iconWear;
    public GameObject bg;
    protected override void Awake()
    {
        base.Awake();
        if (lblLv == null)
        {
            lblLv = GetComponentInChildren<UILabel>();
        }
    }
    protected override void OnReset()
    {
        base.OnReset();
        int indexs;
        // Slots named with an integer show the background on even numbers (0, 2, 4…), which gives
        // alternating rows. A name that doesn't parse leaves bg as it was.
        if (bg != null && int.TryParse(gameObject.name, out indexs))
        {
            if (indexs % 2 == 0)
            {
                bg.SetActive(true);
            }
            else
            {
                bg.SetActive(false);
            }
        }
        mSelectSprite.gameObject.SetActive(true);
        attr = GetItemData<AttrRandPair>();
        if (attr == null)
        {
            return;
        }
        // An id of 0 marks a locked entry, and its template is then looked up by addValue instead.
        // For example, id 0 with addValue 7 looks up template 7 and turns the lock icon on.
        uint ids = (attr.id == 0) ? attr.addValue : attr.id;
        if (Spell_Learn.mTemplateList.TryGetValue(ids, out m_sl))
        {
            if (m_sl.nextid != 0 && Spell_Learn.mTemplateList.TryGetValue(m_sl.nextid, out m_slNext))
            {
            }
            icon.spriteName = DataManager.GetIconPath(m_sl.iconId, icon);
            if (iconLok != null)
            {
                iconLok.gameObject.SetActive(attr.id == 0);
            }
            if (lblName != null)
            {
                lblName.text = m_sl.spellName;
                if (attr.id != 0)
                {
                    lblAttrInfo.text = m_sl.spellDes1;
                }
                else
                {
                    lblAttrInfo.text = DataManager.GetStringLangById(510000934);
                }
            }
            if (lblLv != null)
            {
                if (iconLok != null)
                {
                    // When a lock icon exists, an active lock shows the bare spell name; an
                    // unlocked entry shows name and level through a format.
                    lblLv.text = iconLok.gameObject.activeInHierarchy ? m_sl.spellName : string.Format(DataManager.GetStringLangById(98335124), m_sl.spellName, m_sl.spellLevel);
                }
                else
                {
                    lblLv.text = string.Format(DataManager.GetStringLangById(98335125), m_sl.spellLevel);
                }
            }
        }
        if (iconWear != null)
        {
            uint l_unItmID = Hero.MyHero.m_gang.m_gangBuild.arrowEquip[0];
            // Template id 0 never counts as equipped, even when the equip slot also holds 0.
            iconWear.gameObject.SetActive( l_unItmID == ids && ids != 0);
        }
    }
    public bool IsSpell()
    {
        if (attr == null)
        {
            return false;
        }
        uint ids = (attr.id == 0) ? attr.addValue : attr.id;
        uint l_unItmID = Hero.MyHero.m_gang.m_gangBuild.arrowEquip[0];
        // Uses the attr set by the last OnReset, so it returns false before the first reset with
        // data.
        return (l_unItmID == ids && ids != 0);
    }
}
