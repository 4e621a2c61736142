/*
 * Shows one mint-mark attribute entry (level name, value and attribute type) from an AttrRandPair,
 * tinted by comparing its id with the hero's equipment star levels. OnReset builds a list of
 * per-part slot data from the hero's storage and star info, sorts it by star id when every part
 * has a star, and uses the first entry to choose green or white. That colour wraps every label
 * text as NGUI colour markup. RefreshEquips and SetLabelTextColour must therefore run before the
 * labels are written.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class MintMarkAttributeSlot : ZalleVik.UIItemSlot
{
    public UILabel mintMarkLevel;
    public UILabel attributeNum;
    public UILabel attributeName;

    /// <summary>
    /// Hex RGBA colour placed inside "[...]" markup on all three labels.
    /// </summary>
    protected string labelTxetColor;

    private AttrRandPair data;
    private List<ZalleVik.UIItemData> equips = new List<ZalleVik.UIItemData>();
    /// <summary>
    /// Set to false when any part has star id 0, which forces white text.
    /// </summary>
    private bool isEquipedItem = true;

    protected override void OnReset()
    {
        base.OnReset();
        data = this.GetItemData<AttrRandPair>();
        if (data != null)
        {
            RefreshEquips();
            SetLabelTextColour();
            SetAttributeName(data);
            // For example, colour "32FF00FF" and text "X" produce "[32FF00FF]X[-]".
            mintMarkLevel.text = string.Format("[{0}]{1}[-]", labelTxetColor, DataManager.GetStringLangById(data.nameId));
            attributeNum.text = string.Format("[{0}]{1}[-]", labelTxetColor, data.attribute.ToString());
        }
    }

    private void SetAttributeName(AttrRandPair data)
    {
        // Indexed by data.typeNum, from 0 to 17.
        string[] AttributeName = {DataManager.GetStringLangById(96007105u),
                                  DataManager.GetStringLangById(98319005u),
                                  DataManager.GetStringLangById(98319007u),
                                  DataManager.GetStringLangById(98319006u),
                                  DataManager.GetStringLangById(98319008u),
                                  DataManager.GetStringLangById(20000009u),
                                  DataManager.GetStringLangById(20000017u),
                                  DataManager.GetStringLangById(20000018u),
                                  DataManager.GetStringLangById(20000019u),
                                  DataManager.GetStringLangById(94351031u),
                                  DataManager.GetStringLangById(94351046u),
                                  DataManager.GetStringLangById(94900031u),
                                  DataManager.GetStringLangById(900017u),
                                  DataManager.GetStringLangById(94900036u),
                                  DataManager.GetStringLangById(1810127u),
                                  DataManager.GetStringLangById(20000010u),
                                  DataManager.GetStringLangById(20000011u),
                                  DataManager.GetStringLangById(20000012u)
                                 };
        if (data != null)
        {
            // A typeNum outside 0 to 17 matches no entry and leaves attributeName unchanged.
            for (int i = 0; i < 18; i++)
            {
                if (data.typeNum == (uint)i)
                {
                    if (data.typeNum == 1)
                    {
                        // For the four FASHI classes, type 1 shows the text for id 98319006, the
                        // same as type 3; every other class uses entry 1.
                        if (Hero.MyHero.Class != PlayerClass.CLASS_FASHI && Hero.MyHero.Class != PlayerClass.CLASS_AFASHI && Hero.MyHero.Class != PlayerClass.CLASS_MFASHI && Hero.MyHero.Class != PlayerClass.CLASS_DFASHI)
                        {
                            attributeName.text = string.Format("[{0}]{1}[-]",labelTxetColor,AttributeName[i]);
                            break;
                        }
                        else
                        {
                            attributeName.text = string.Format("[{0}]{1}[-]", labelTxetColor, DataManager.GetStringLangById(98319006u));
                            break;
                        }
                    }
                    else
                    {
                        attributeName.text = string.Format("[{0}]{1}[-]", labelTxetColor, AttributeName[i]);
                        break;
                    }
                }
            }
        }
    }

    private void SetLabelTextColour()
    {
        if (isEquipedItem)
        {
            if (equips != null)
            {
                // After the ascending sort, entry 0 holds the lowest star id among all parts.
                var equipData = (EquipSlotData)equips[0];
                // Green when this attribute's id does not exceed that lowest star id. For example,
                // with a lowest star of 12, data.id 10 gives green and data.id 13 gives white.
                if (data.id <= equipData.currenetStar.id)
                {
                    labelTxetColor = "32FF00FF";
                }
                else
                {
                    labelTxetColor = "FFFFFFFF";
                }
            }
        }
        else
        {
            labelTxetColor = "FFFFFFFF";
        }
    }

    private void RefreshEquips()
    {

        equips.Clear();

        // Creates one slot per part, in ItemDef.itemPartsSort order. Parts with no equipped item
        // or no star entry still get a slot with default fields.
        for (uint i = 0; i < ItemDef.itemPartsSort.Length; i++)
        {
            var slot = new EquipSlotData();
            slot.partId = (uint)ItemDef.itemPartsSort[i];
            if (Hero.MyHero.GetItemStorage() != null)
            {
                Item equipedItem = Hero.MyHero.GetItemStorage().GetItem((uint)ItemDef.itemPartsSort[i]);
                if (equipedItem != null)
                {
                    slot.equipedItem = equipedItem;
                }
            }

            if (Hero.MyHero.m_CharacterStar != null && Hero.MyHero.m_CharacterStar.pStarEquip[(int)ItemDef.itemPartsSort[i]] != null)
            {
                //正常获取数据
                slot.currentPercent = Hero.MyHero.m_CharacterStar.percent[(int)ItemDef.itemPartsSort[i]];
                slot.currenetStar = Hero.MyHero.m_CharacterStar.pStarEquip[(int)ItemDef.itemPartsSort[i]];
                slot.currentFighting = Hero.MyHero.m_CharacterStar.fighting[(int)ItemDef.itemPartsSort[i]];
                slot.maxPercent = Hero.MyHero.m_CharacterStar.maxpercent[(int)ItemDef.itemPartsSort[i]];
                // Looks up the template for the next star level (id + 1); nextStarLevel stays
                // default when that id is not in the table.
                CharacterStarEquip.mTemplateList.TryGetValue(slot.currenetStar.id + 1, out slot.nextStarLevel);
            }

            equips.Add(slot);
        }
        foreach (EquipSlotData item in equips)
        {
            // The loop stops at the first part with star id 0; otherwise it ends with
            // isEquipedItem true.
            if (item.currenetStar.id == 0)
            {
                isEquipedItem = false;
                break;
            }
            else
            {
                isEquipedItem = true;
            }
        }
        if (isEquipedItem)
        {
            equips.Sort(SortEquips);
        }
    }

    private int SortEquips(ZalleVik.UIItemData m_a, ZalleVik.UIItemData m_b)
    {
        var a = (EquipSlotData)m_a;
        var b = (EquipSlotData)m_b;
        // A pair involving a zero star id compares as equal. Sorting only happens when no id is
        // zero, so the ids alone decide the order.
        if (a.currenetStar.id != 0 && b.currenetStar.id != 0)
        {
            if (a.currenetStar.id < b.currenetStar.id)
            {
                return -1;
            }
            if (a.currenetStar.id > b.currenetStar.id)
            {
                return 1;
            }
            return 0;
        }
        return 0;
    }
}
