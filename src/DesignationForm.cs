/*
 * Lists every DemonLevel template as a row in titleGrid, rebuilt on each reset, and marks itself
 * dirty when attribute 20 or 21 changes while active. The attribute handler is added in OnOpen and
 * removed in OnClose. CanUPTitle works without the form. After the CheckCanEnter(145) gate, it
 * looks up the level after the one held in attribute 21 and compares that level's needscore with
 * money type 11; for example, a current level of 3 checks level 4.
 */
using System;
using System.Collections.Generic;
using ZalleVik;

public class DesignationForm : TableForm
{
    public UIItemGrid titleGrid;

    private void OnClickFAQ()
    {
        FAQForm faqForm = (FAQForm)MainUILayer.Instance.PushForm("UIFAQ");
        faqForm.ShowDATA(FAQTYPE.new_shoumorongyu);
    }

    
    /// <summary>
    /// Reopening is always allowed.
    /// </summary>
    public override bool ReOpen()
    {
        return true;
    }

    #region DesignationForm

    protected override void OnOpen()
    {
        base.OnOpen();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += this.mySelfOnAtrDataChanged;
    }

    /// <summary>
    /// 当窗体被关闭时将调用
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();

        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= this.mySelfOnAtrDataChanged;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (false == gameObject.activeInHierarchy)
        {
            return;
        }

        switch (args.Type)
        {
            case MPETypes.PLAYER_TITLE_SET:
                break;
        }
    }

    protected override void OnReset()
    {
        base.OnReset();

        List<UIItemData> itemDataList = new List<UIItemData>();

        // Rows follow the template dictionary's enumeration order.
        foreach(KeyValuePair<uint, DemonLevel> kvp in DemonLevel.mTemplateList)
        {
            itemDataList.Add(kvp.Value);
        }

        titleGrid.DataProvider = itemDataList;
    }

    #endregion

    private void mySelfOnAtrDataChanged(uint attrId)
    {
        if (false == gameObject.activeSelf)
        {
            return;
        }

        if (attrId == 20u)
        {
            this.Dirty(true);
        }

        if (attrId == 21u)
        {
            this.Dirty(true);
        }
    }

    public static bool CanUPTitle()
    {
        if (false == UnityHelper.CheckCanEnter(145))
        {
            return false;
        }

        int curLvId = Hero.MyHero.selfValueMaskObject.GetI32Value(21u);

        DemonLevel nextTitleItem;
        // At the last level no next entry exists, so the result is false.
        if (DemonLevel.mTemplateList.TryGetValue((uint)(curLvId + 1), out nextTitleItem))
        {
            if (nextTitleItem.needscore <= Hero.MyHero.GetMoney(11u))
            {
                return true;
            }
        }

        return false;
    }
}
