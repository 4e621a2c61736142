/*
 * Fills one reward row from an AttrRandPair: each item name and count goes to the label at the
 * same index, coloured by that item's quality.
 */
using ZalleVik;
using System;

public class ActivityRewardSlot : UIItemSlot
{
    public UILabel[] nameLabel;
    public UILabel[] numLabel;

    private UIItemData itemData;
    private AttrRandPair attrData;

    protected override void OnReset()
    {
        base.OnReset();

        attrData = GetItemData<AttrRandPair>();
        if(attrData != null)
        {
            // Label arrays must be at least as long as itemName and itemNum; index i in each
            // array, and in itemQuality, describes the same item.
            for (int i = 0; i < attrData.itemName.Length; i++)
            {
                if (attrData.itemName[i] != string.Empty)
                {
                    nameLabel[i].text = attrData.itemName[i];
                    nameLabel[i].color = DataManager.GetItemQualityTextColor(attrData.itemQuality[i]);
                }
                else
                {
                    nameLabel[i].text = string.Empty;
                }
            }
            for (int i = 0; i < attrData.itemNum.Length; i++)
            {
                // A zero count blanks the label; a count of 5 shows as "x5".
                if (attrData.itemNum[i] != 0)
                {
                    numLabel[i].text = String.Format("{0}{1}", "x", attrData.itemNum[i].ToString());
                    numLabel[i].color = DataManager.GetItemQualityTextColor(attrData.itemQuality[i]);
                }
                else
                {
                    numLabel[i].text = string.Empty;
                }
            }
        }
    }
}
