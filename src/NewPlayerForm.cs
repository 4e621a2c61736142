/*
 * Spell bar form whose ShowSpellCell flies a spell into a chosen cell, and does nothing when any
 * lookup along the way fails.
 */
using UnityEngine;
using ZalleVik;

public class NewPlayerForm : SpellContainerDirForm
{
    public SpellCell[] spellCells;
    public GameObject gbFlyBk;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_NEWMAINVIEW;
    }

    // The tutorial script reveals a spell cell by flying in the spell equipped in its slot.
    public void ShowSpellCell(int index)
    {
        // A missing array, an index out of range or an empty entry means nothing happens.
        if (spellCells == null || index < 0 || index >= spellCells.Length || spellCells[index] == null)
        {
            return;
        }
        SpellCell cell = spellCells[index];
        // The cell's slotId indexes the hero's equipped spells, so a slot past the end of that
        // list is skipped.
        if (Hero.MyHero.m_EquipSpells.Count <= cell.slotId)
        {
            return;
        }
        SpellPrototype spellProto;
        // The slot's value is the spell template id; an id that is not in the table is skipped.
        if (!SpellPrototype.mTemplateList.TryGetValue((uint)Hero.MyHero.m_EquipSpells[cell.slotId], out spellProto))
        {
            return;
        }
        if (gbFlyBk != null)
        {
            gbFlyBk.SetActive(true);
        }
        cell.FlySpellCell(spellProto, gbFlyBk);
    }
}
