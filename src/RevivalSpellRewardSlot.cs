/*
 * Grid cell that looks up its RevivalSpell id in SpellPrototype.mTemplateList and shows the
 * spell's name, description and icon. An id missing from the table deactivates the cell.
 */
using ZalleVik;
using UnityEngine;

public class RevivalSpellRewardSlot : UIItemSlot
{
    public UILabel spellName;
    public UILabel spellDesc;
    public UISprite spellIcon;


    private RevivalSpell spell;
    private SpellPrototype spellProto;

    protected override void OnReset()
    {
        base.OnReset();

        spell = GetItemData<RevivalSpell>();
        if (spell != null)
        {
            if (!SpellPrototype.mTemplateList.TryGetValue(spell.spellId, out spellProto))
            {
                gameObject.SetActive(false);
                return;
            }
            spellName.text = spellProto.spellName;
            spellDesc.text = spellProto.spellDes;
            // The icon's sprite name is the resource path DataManager returns for the prototype's
            // iconId.
            spellIcon.spriteName = DataManager.GetResourceDBPath(spellProto.iconId);
        }
    }

}
