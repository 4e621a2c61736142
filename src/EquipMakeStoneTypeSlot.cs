/*
 * Slot for an attribute-value pair. It looks the attribute up by id and writes its name into each
 * label that is assigned, with the current value in brackets for name1 and name2.
 */
using UnityEngine;
using ZalleVik;

public class EquipMakeStoneTypeSlot : UIItemSlot
{
    public UILabel matShopAttrName;
    public UILabel name1;
    public UILabel name2;

    AttrRandPair data;

    protected override void OnReset()
    {
        base.OnReset();

        data = this.GetItemData<AttrRandPair>();

        if (data != null)
        {

            AttributeInfo attributeInfo;
            // An id missing from the table leaves all labels unchanged.
            if (AttributeInfo.mTemplateList.TryGetValue(data.id, out attributeInfo))
            {
                if (name1 != null)
                {
                    // E.g. an attribute named Attack with curVal 12 shows Attack(12).
                    name1.text = string.Format("{0}({1})", attributeInfo.name,data.curVal);
                }

                if (name2 != null)
                {
                    name2.text = string.Format("{0}({1})", attributeInfo.name, data.curVal);
                }

                if (matShopAttrName != null)
                {
                    matShopAttrName.text = string.Format("{0}", attributeInfo.name);
                }

            }

        }
    }

}
