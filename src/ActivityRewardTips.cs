/*
 * Builds the reward preview for one gacha count box. SetRewardTips copies the prize list from
 * GachaView into GtpList, looks up the six items of box boxNum in the item templates, and packs
 * the found ones into a single AttrRandPair that becomes the grid's only data item. boxNum must be
 * set before the call.
 */
using System.Collections.Generic;
using ZalleVik;

public class ActivityRewardTips : Form
{
    public UIItemGrid itemBoxGrid;
    private GachaTimesPrize m_Gtp;
    public uint boxNum = 0;
    public List<UIItemData> m_List = new List<UIItemData>();

    public List<UIItemData> m_List2 = new List<UIItemData>();
    public List<GachaTimesPrize> GtpList = new List<GachaTimesPrize>();
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_ActivityReward;
    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_ActivityReward);
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnOpen()
    {
        base.OnOpen();
    }

    public void SetRewardTips()
    {
        GtpList.Clear();
        m_List.Clear();
        m_List2 = GachaView.mInstance.GetTimePrizeList();
        foreach(UIItemData itemdata in m_List2)
        {
            // Every entry of the shared list must be a GachaTimesPrize, or this cast throws.
            m_Gtp = (GachaTimesPrize)itemdata;
            GtpList.Add(m_Gtp);
        }

        ItemPrototype tempItem;
        int i = 0;
        // boxNum is 1-based: box 1 reads GtpList[0] and box 2 reads GtpList[1]. The loop always
        // makes six passes; k - j*6 is the prize index within the box.
        int j = (int)boxNum - 1;
        AttrRandPair attrData = new AttrRandPair();
        for(int k = j*6; k < (j+1)*6; k++)
        {
            // Found items fill attrData from index 0 upward with no gaps: if the third id has no
            // template, the fourth through sixth land in indices 2 to 4.
            if(ItemPrototype.mTemplateList.TryGetValue(GtpList[j]._itemId[k - j*6], out tempItem))
            {
                attrData.itemName[i] = DataManager.GetStringLangById(tempItem.nameId);
                attrData.itemNum[i] = GtpList[j]._itemNum[k - j*6];
                attrData.itemQuality[i] = tempItem.quality;
                i++;
            }
            else
            {
                continue;
            }
        }

        m_List.Add(attrData);
        itemBoxGrid.DataProvider = m_List;
    }
}
