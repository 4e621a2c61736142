using ZalleVik;
using UnityEngine;
using Module.Log;

/// <summary>
/// Data item for one revival skill reward.
/// </summary>
public class RevivalSpell : UIItemData
{
    public uint spellId;
}
