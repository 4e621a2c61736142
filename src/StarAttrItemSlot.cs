/*
 * Shows one star-equipment attribute line, using the slot index as the attribute id to look up
 * among the equip's first two attributes.
 */
using UnityEngine;
using ZalleVik;

public class StarAttrItemSlot : UIItemSlot {
    
    public UILabel lblAttName;
    public UILabel lblCurrent;

    protected override void OnReset()
    {
        if (nIndex == -1)
        {
            return;
        }

        base.OnReset();

        Item item = GetItemData<Item>();

        if (item == null)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }

        uint attriV = 0;

        // Example: nIndex 5 with attr[1].id 5 takes attr[1].value. No match leaves 0, and the slot
        // is hidden.
        for (int i = 0; i < 2; ++i)
        {
            if ((long)item.GetEquip().attr[i].id == nIndex)
            {
                attriV = item.GetEquip().attr[i].value;
                break;
            }
        }

        if (attriV == 0)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }
        
        CharacterStarEquip charEquip = null;
        CharacterStarEquip.mTemplateList.TryGetValue((uint)item.StarLevel, out charEquip);
        

        lblAttName.text = UnitDef.FIGHT_ATTRIBUTES[nIndex];
        // The percent suffix appears only when a template exists for the item's star level.
        lblCurrent.text = attriV.ToString() + (charEquip != null ? (charEquip.minpercent / 100).ToString() + "%" : string.Empty); 

    }
}
