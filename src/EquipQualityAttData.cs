/*
 * Item data for one equipment quality attribute. isXD returns true only when another entry matches
 * it in all five fields: id, value, source type, percent and removal flag.
 */
using UnityEngine;
using ZalleVik;

public class EquipQualityAttData : UIItemData
{
    public uint attid ;
    public uint attvalue;
    public Item.SOURCE_TYPE sourceType;
    public byte valuePercent;
    public bool isRemove = false;

    public bool isXD(EquipQualityAttData equipQualityAttData)
    {
        if (equipQualityAttData.attid == this.attid && equipQualityAttData.attvalue == this.attvalue && equipQualityAttData.sourceType == this.sourceType && equipQualityAttData.valuePercent == this.valuePercent && equipQualityAttData.isRemove == this.isRemove)
        {
            return true;
        }

        return false;
    }
}
