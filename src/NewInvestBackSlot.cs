/*
 * Shows one investment package as a list slot: return percentage and its icon, a deposit title,
 * the VIP requirement, a red dot from the data's isRed, and an effect object. OnReset also decides
 * whether the player is tied to a different package, and OnClickItem uses that flag to either pop
 * a message or push the detail form for this package's investid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoTable;

public class NewInvestBackSlot:ZalleVik.UIItemSlot
{
    
    public UILabel title;
    public UISprite InvestBackPercent;
    public UILabel vipLimit;
    public UILabel percent_lbl;
    
    private stInvestmentDef data;

    public GameObject sfx;
    public GameObject redPoint;

    private bool isInvested = false;

    public List<UISprite> coverSps = new List<UISprite>();
    public List<UILabel> coverlbls = new List<UILabel>();
    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<stInvestmentDef>();
        if (data != null)
        {
            if (data.percentback == 800)
            {
                percent_lbl.text = "[00e4ff]" + data.percentback + "%[-]";
            }
            else if(data.percentback == 1400)
            {
                percent_lbl.text = "[5e0ed5]" + data.percentback + "%[-]";
            }
            else
            {
                percent_lbl.text = "[af0609]" + data.percentback + "%[-]";
            }
            
            percent_lbl.text = data.percentback + "%";
            title.text = string.Format(DataManager.GetStringLangById(UInt32.Parse("510001079")),data.deposits);
            DataManager.GetIconPath(data.percentresid, InvestBackPercent, false);

            vipLimit.text = string.Format(DataManager.GetStringLangById(UInt32.Parse("510001080")),data.viplimit);

            // Reset on every OnReset because the slot is reused for different data.
            isInvested = false;

            if (Hero.MyHero.GameServerSession.m_InvestmentHandler.playerInvestment.Count>0)
            {
                // The break after the first iteration means only the first enumerated record is
                // checked; isInvested becomes true when that record has a positive investid
                // different from this package's.
                foreach (var item in Hero.MyHero.GameServerSession.m_InvestmentHandler.playerInvestment)
                {
                    if (item.Value.investid > 0 && data.investid!=item.Value.investid)
                    {
                        isInvested = true;
                    }
                    break;
                }
            }

            redPoint.SetActive(data.isRed);
            // The effect shows only when the player isn't tied to another package.
            sfx.SetActive(!isInvested);
        }
    }
    
    public override void OnClickItem()
    {
        base.OnClickItem();

        if (isInvested)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(UInt32.Parse("500000219")),true);
            return;
        }
        
        NewBackDetailForm form = ZalleVik.MainUILayer.Instance.PushForm("NewBackDetailForm") as NewBackDetailForm;
        // The pushed detail form receives this package's investid.
        form.InvestBackId = data.investid;
    }
}
