/*
 * Guild tech panel. It lists the hero's gang spells in a grid, refreshes when skill-upgrade or
 * gang-skill events arrive, and sends a learn request for the selected entry. GetEquipNum counts
 * learned spells to decide how many equip entries are open.
 */
using ZalleVik;

public class LegeionTechSelfView : TableForm
{
    public UIItemGrid gridSpell;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_LEGINON_TECH_SELF;
    }

    public override bool ReOpen()
    {
        return true;
    }

    // One equip entry opens for each learned guild skill, up to the six entries 10 to 15.
    public static uint GetEquipNum()
    {
        uint learned = 0;
        for (int i = 0; i < Hero.MyHero.m_gangSpell.Count; ++i)
        {
            // The cast throws if an entry is not an AttrRandPair. An id of 0 marks a spell that
            // has not been learned.
            AttrRandPair attr = (AttrRandPair)Hero.MyHero.m_gangSpell[i];
            if (attr.id != 0)
            {
                learned++;
            }
        }
        // Caps the count at six; for example, 8 learned gives 6 and 4 learned gives 4.
        return learned > 6 ? 6 : learned;
    }

    protected override void OnReset()
    {
        base.OnReset();
        gridSpell.DataProvider = Hero.MyHero.m_gangSpell;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the panel is inactive, so no refresh is marked while it is
        // hidden.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (args.Type == MPETypes.SKILL_UPGRADE || args.Type == MPETypes.GANG_SKILL_UPDATE)
        {
            Dirty(true);
        }
    }

    void OnClickLearn()
    {
        LegionTechItmslot slot = gridSpell.SelectItem as LegionTechItmslot;
        // Nothing is sent unless a slot is selected and has its spell level data.
        if (slot == null || slot.m_sl == null)
        {
            return;
        }
        // A locked entry learns its first level; a learned one learns the next level.
        uint spellId = slot.attr.id == 0 ? slot.attr.addValue : slot.m_sl.nextid;
        // If the resolved id is 0, no request is sent.
        if (spellId == 0)
        {
            return;
        }
        Hero.MyHero.GameServerSession.m_GangHandler.SendGangSpellLearn(spellId);
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
