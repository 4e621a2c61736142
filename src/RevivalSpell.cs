/*
 * Grid data carrying a single spell id, read by RevivalSpellRewardSlot.
 */
using ZalleVik;
using UnityEngine;

public class RevivalSpell : UIItemData
{
    public uint spellId;
}
