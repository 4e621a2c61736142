/*
 * Fills one strength-bonus row from StrengthItemData. It looks up the EquipStrengthenActivate
 * template for the data's level and writes four scaled attribute bonuses. It then styles the row
 * as highlighted or greyed, depending on whether its nIndex equals the data's showLevel.
 */
using System;
using UnityEngine;

public class AllStrenthItem : ZalleVik.UIItemSlot
{
    public UISprite spr_shallow_background;
    public UISprite spr_deep_background;
    public UILabel value1;
    public UILabel value2;
    public UILabel value3;
    public UILabel value4;
    public UILabel lbl_desc;
    /// <summary>
    /// Threshold shown in the description label and picked by nIndex; with five entries, nIndex
    /// must stay in 0..4.
    /// </summary>
    public static int[] StrenthLevel = new int[] { 6, 9, 12, 15, 18 };

    protected override void OnReset()
    {
        base.OnReset();
        
        StrengthItemData itemData = this.GetItemData<StrengthItemData>();
        if (itemData == null)
        {
            return;
        }

        // Levels outside the checked range leave the labels and sprites as they were.
        if (itemData.level > 0 && itemData.level <= EquipStrengthenActivate.mTemplateList.Count)
        {
            EquipStrengthenActivate temp = EquipStrengthenActivate.mTemplateList[itemData.level];
            // Each bonus is attvalue scaled by this row's ratio as a percent and truncated by the
            // uint cast: attvalue 250 with ratio 30 gives 250*30*0.01 = 75.
            value1.text = UnitDef.FIGHT_ATTRIBUTES[(int)temp.attid[0]] + "+" + (uint)(temp.attvalue[0] * temp.ratio[this.nIndex] * 0.01f);
            value2.text = UnitDef.FIGHT_ATTRIBUTES[(int)temp.attid[1]] + "+" + (uint)(temp.attvalue[1] * temp.ratio[this.nIndex] * 0.01f);
            value3.text = UnitDef.FIGHT_ATTRIBUTES[(int)temp.attid[2]] + "+" + (uint)(temp.attvalue[2] * temp.ratio[this.nIndex] * 0.01f);
            value4.text = UnitDef.FIGHT_ATTRIBUTES[(int)temp.attid[3]] + "+" + (uint)(temp.attvalue[3] * temp.ratio[this.nIndex] * 0.01f);
            // A showLevel of -1 means no row is highlighted; otherwise only the row whose nIndex
            // matches gets the bright sprites and dark text.
            if (itemData.showLevel != -1 && this.nIndex == itemData.showLevel)
            {
                spr_shallow_background.spriteName = "renwu_texiao_di";
                spr_deep_background.spriteName = "renwu_texiao_di_xia";
                value1.color = new Color(0.17f, 0.21f, 0.3f);
                value2.color = new Color(0.17f, 0.21f, 0.3f);
                value3.color = new Color(0.17f, 0.21f, 0.3f);
                value4.color = new Color(0.17f, 0.21f, 0.3f);
                // The bracketed hex codes are NGUI color markup, and [-] closes the last opened
                // color.
                lbl_desc.text = string.Format("[FCEEA7]" + DataManager.GetStringLangById(400000754) + "[-] +[FFFFFF]{0}", StrenthLevel[this.nIndex]);
            }
            else
            {
                spr_shallow_background.spriteName = "renwu_texiao_di_hui";
                spr_deep_background.spriteName = "renwu_texiao_di_hui_xia";
                value1.color = new Color(0.74f, 0.74f, 0.74f);
                value2.color = new Color(0.74f, 0.74f, 0.74f);
                value3.color = new Color(0.74f, 0.74f, 0.74f);
                value4.color = new Color(0.74f, 0.74f, 0.74f);
                lbl_desc.text = string.Format("[BDBDBD]" + DataManager.GetStringLangById(400000754) + " +{0}[-]", StrenthLevel[this.nIndex]);
            }
        }
    }

    private void OnClickShowEffect()
    {
        
    }
}
