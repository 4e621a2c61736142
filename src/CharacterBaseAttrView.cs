/*
 * A table view that writes the hero's fight attribute values into labels, reading them straight
 * from m_FightAttValues by attribute index. While the form is open it listens to MP events and
 * marks itself dirty on title set or add, refine upgrade and item storage swap. OnReset calls
 * RefreshPlayerData to rewrite the labels.
 */
using UnityEngine;
using ZalleVik;

public class CharacterBaseAttrView : TableForm
{
    public UILabel lbl_strength;
    public UILabel lbl_energy;
    public UILabel lbl_intelligence;
    public UILabel lbl_agility;

    public UILabel lbl_health;
    public UILabel lbl_physical_atk;
    public UILabel lbl_magical_atk;
    public UILabel lbl_physical_def;
    public UILabel lbl_magical_def;

    public UILabel lbl_crit;
    public UILabel lbl_hit;
    public UILabel lbl_dodge;


    public void RefreshPlayerData()
    {

        // Each value is indexed by its FIGHT_ATTR_DEFINE value cast to int, so the array has to
        // cover the highest of these indexes.
        lbl_energy.text = Hero.MyHero.m_FightAttValues[((int)FIGHT_ATTR_DEFINE.FIGHT_ATTR_MAX_MP)].ToString();
        lbl_health.text = Hero.MyHero.m_FightAttValues[((int)FIGHT_ATTR_DEFINE.FIGHT_ATTR_MAX_HP)].ToString();
        lbl_physical_atk.text = Hero.MyHero.m_FightAttValues[((int)FIGHT_ATTR_DEFINE.FIGHT_ATTR_PHYSICS_ATTACK)].ToString();
        lbl_magical_atk.text = Hero.MyHero.m_FightAttValues[((int)FIGHT_ATTR_DEFINE.FIGHT_ATTR_MAGIC_ATTACK)].ToString();
        lbl_physical_def.text = Hero.MyHero.m_FightAttValues[((int)FIGHT_ATTR_DEFINE.FIGHT_ATTR_PHYSICS_DEFENCE)].ToString();
        lbl_magical_def.text = Hero.MyHero.m_FightAttValues[((int)FIGHT_ATTR_DEFINE.FIGHT_ATTR_MAGIC_DEFENCE)].ToString();

        lbl_crit.text = Hero.MyHero.m_FightAttValues[((int)FIGHT_ATTR_DEFINE.FIGHT_ATTR_CRIT)].ToString();
        lbl_hit.text = Hero.MyHero.m_FightAttValues[((int)FIGHT_ATTR_DEFINE.FIGHT_ATTR_HIT)].ToString();

        lbl_dodge.text = Hero.MyHero.m_FightAttValues[7].ToString();

    }

    protected override void OnReset()
    {
        RefreshPlayerData();
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // This subscription is paired with the removal in OnClose, so repeated opens don't stack
        // handlers.
        MPEventManager.Instance.onMPEvent += OnMPEventHandler;

    }

    protected override void OnClose()
    {
        base.OnClose();
        MPEventManager.Instance.onMPEvent -= OnMPEventHandler;

    }

    public void OnMPEventHandler(MPEventArgs args)
    {
        // Other event types are ignored and leave the view as it is.
        if (args.Type == MPETypes.PLAYER_TITLE_SET ||
            args.Type == MPETypes.PLAYER_TITLE_ADD || args.Type == MPETypes.REFINE_UPGRADE || args.Type == MPETypes.ITEMSTORAGE_SWAP)
            Dirty();
    }

}
