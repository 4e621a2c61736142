/*
 * Shows the investment fund panel. Opening the form asks the server for the investment
 * configuration. When INVESTMENT_INFO arrives while the form is active, InitData fills the grid
 * with unexpired entries, writes the period of the first unexpired entry and starts a
 * once-per-second countdown. Closing the form cancels that countdown, and a reset marks the
 * activity form dirty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ZalleVik;

public class NewInvestBackView : TableForm {

    public UIItemGrid investBackGrid;

    public UILabel timeDuring;

    public UILabel timeRemain;

    private stInvestmentDef mInvestDef;

    /// <summary>
    /// Assigned in Awake, so it holds the most recently awakened instance.
    /// </summary>
    public static NewInvestBackView Instance;

    protected override void Awake(){
        base.Awake();
        Instance = this;
	}

    protected override void OnOpen()
    {
        base.OnOpen();
        // The reply arrives as an INVESTMENT_INFO event, which OnMPEventHandler answers by calling
        // InitData.
        Hero.MyHero.GameServerSession.m_InvestmentHandler.SendInvestConfig();
    }

    void InitData()
    {
        List<UIItemData> dataList = new List<UIItemData>();
        Hero.MyHero.GameServerSession.m_InvestmentHandler.investmentList.ForEach(i =>
        {
            dataList.Add(i);
        });
        // Walks backward so that RemoveAt does not shift entries that have not been visited yet,
        // and entries that are not stInvestmentDef are kept. An entry ending at 1000 is dropped at
        // server time 1001 but kept at 1000.
        for (int i = dataList.Count - 1; i >= 0; i--)
        {
            stInvestmentDef d = dataList[i] as stInvestmentDef;
            if (d != null)
            {
                if (Hero.MyHero.GameServerTime > d.endTime)
                {
                    dataList.RemoveAt(i);
                }
            }
        }
        investBackGrid.DataProvider = dataList;
        timeDuring.text = UnityHelper.GetShowDiffTime(GameSession.Instance.m_ActivityFund);
        InvokeRepeating("SetTimes", 0.0f, 1.0f);
        // Picks the first entry whose end time has not passed and replaces the text set above with
        // that entry's formatted start and end.
        for (int i = 0; i < Hero.MyHero.GameServerSession.m_InvestmentHandler.investmentList.Count; i++)
        {
            stInvestmentDef d = Hero.MyHero.GameServerSession.m_InvestmentHandler.investmentList[i];
            if (d != null)
            {
                if (Hero.MyHero.GameServerTime > d.endTime)
                {
                    continue;
                }
            }
            mInvestDef = d;
            DateTime startDt = UnityHelper.ConvertIntDatetime(d.startTime);
            DateTime endDt = UnityHelper.ConvertIntDatetime(d.endTime);
            timeDuring.text = string.Format("{0} — {1}", startDt.ToString(DataManager.GetStringLangById(510001060u)), endDt.ToString(DataManager.GetStringLangById(510001060u)));
            InvokeRepeating("SetTimes", 0.0f, 1.0f);
            break;
        }
    }

    void SetTimes()
    {
        timeRemain.text = UnityHelper.GetShowDiffTime(GameSession.Instance.m_ActivityFund);
    }

    protected override void OnReset()
    {
        base.OnReset();
        if(NewActivityForm.Instance != null)
        {
            NewActivityForm.Instance.Dirty(true);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        CancelInvoke("SetTimes");
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the form's object is inactive.
        if (this.gameObject.activeSelf == false)
        {
            return;
        }
        if (args.Type == MPETypes.INVESTMENT_INFO)
        {
            InitData();
        }
    }

    void OnClickFAQ()
    {
        FAQForm form = (FAQForm)MainUILayer.Instance.PushForm("UIFAQ");
        form.ShowDATA(FAQTYPE.jijing);
    }
}
