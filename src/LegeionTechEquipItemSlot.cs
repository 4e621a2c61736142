/*
 * Item slot that shows the spell equipped at the hero's equip entry for its index. It shows the
 * icon and name when a spell is set and the empty marker otherwise.
 */
using UnityEngine;
using ZalleVik;

public class LegeionTechEquipItemSlot : UIItemSlot
{
    public UISprite icon;
    public UILabel lblName;
    public GameObject gbEmpty;

    protected override void OnReset()
    {
        base.OnReset();
        // Slot nIndex shows equip entry 10 + nIndex, the same entry PotentialSpellForm clears.
        int spellId = Hero.MyHero.m_EquipSpells[10 + nIndex];
        SpellPrototype spellProto = null;
        // An id of 0, or an id missing from SpellPrototype.mTemplateList, leaves spellProto null,
        // so the slot shows as empty.
        if (spellId != 0)
        {
            SpellPrototype.mTemplateList.TryGetValue((uint)spellId, out spellProto);
        }
        if (gbEmpty != null)
        {
            gbEmpty.SetActive(spellProto == null);
        }
        icon.gameObject.SetActive(spellProto != null);
        if (spellProto != null)
        {
            DataManager.GetIconPath(spellProto.iconId, icon);
        }
        if (lblName != null)
        {
            lblName.text = spellProto != null ? spellProto.spellName : string.Empty;
        }
    }
}
