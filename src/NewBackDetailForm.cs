/*
 * Shows one investment plan chosen by id: setting InvestBackId looks the plan up in the investment
 * handler's list and fills in the title, description, return schedule sorted by day, invest button
 * visibility and the button sprite for the plan's time phase. OnClickInvest checks phase, level,
 * VIP level and balance in that order, stopping at the first failure with a message. When funds
 * are short it offers the pay form; otherwise it asks for confirmation and then sends the invest
 * request. INVESTMENT_INFO events redraw the form for the same id while it is active.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ZalleVik;

/// <summary>
/// 投资返回界面
/// </summary>
public class NewBackDetailForm : TableForm
{
    public UILabel formTitle;
    public UIItemGrid backDetailGrid;
    public UILabel backDetailLbl;
    public GameObject btnInvest;
    public UISprite btnSpr;
    public UIPanel scrollView;
    /// <summary>
    /// Plan matching investBackId, or null when the id is unknown, which makes RefreshFormData and
    /// OnClickInvest return early.
    /// </summary>
    private stInvestmentDef currSelectInvestBack;
    private uint investBackId;
    public static NewBackDetailForm Instance;
    //-1未开始、0活动中、1已结束
    public int isActiveOpenOrEnd;

    /// <summary>
    /// The setter stores the id, then looks the plan up, then redraws; the lookup must come first
    /// because RefreshFormData reads the cached plan.
    /// </summary>
    public uint InvestBackId
    {
        get { return investBackId; }
        set
        {
            investBackId = value;
            currSelectInvestBack = Hero.MyHero.GameServerSession.m_InvestmentHandler.investmentList.Find((stInvestmentDef i) => { return investBackId == i.investid; });
            RefreshFormData();
        }
    }

    private void RefreshFormData()
    {
        if (currSelectInvestBack == null) return;

        // The title and the description both use the deposit amount and the name of the plan's
        // back currency; the description also adds percentback.
        formTitle.text = string.Format(DataManager.GetStringLangById(510001068), currSelectInvestBack.deposits, DataManager.GetCurrencyTypeName((CurrencyType)((int)currSelectInvestBack.backtype)));
        backDetailLbl.text = string.Format(DataManager.GetStringLangById(510001069), currSelectInvestBack.deposits, DataManager.GetCurrencyTypeName((CurrencyType)((int)currSelectInvestBack.backtype)), currSelectInvestBack.percentback);

        List<UIItemData> backList = new List<UIItemData>();
        // Collects every return entry for this plan and adds it to the list as UIItemData so the
        // grid can take it.
        Hero.MyHero.GameServerSession.m_InvestmentHandler.backList.FindAll(i => { return investBackId == i.investid; }).ForEach((stInvestBack i) => { backList.Add(i); });

        backList.Sort(SortBackList);

        backDetailGrid.DataProvider = backList;

        // The button is shown by default and hidden when the first enumerated player investment
        // has a nonzero investid; the break means any later entries are never checked.
        btnInvest.SetActive(true);
        if (Hero.MyHero.GameServerSession.m_InvestmentHandler.playerInvestment.Count > 0)
            foreach (KeyValuePair<uint, CharacterInvestment> info in Hero.MyHero.GameServerSession.m_InvestmentHandler.playerInvestment)
            {
                if (info.Value.investid > 0)
                {
                    btnInvest.SetActive(false);
                }
                break;
            }

        // With start 100 and end 200, a server time of 100 gives -1, 150 or 200 gives 0, and 201
        // gives 1.
        if (Hero.MyHero.GameServerTime <= currSelectInvestBack.startTime)
        {
            isActiveOpenOrEnd = -1;
        }
        else if (Hero.MyHero.GameServerTime > currSelectInvestBack.endTime)
        {
            isActiveOpenOrEnd = 1;
        }
        else
        {
            isActiveOpenOrEnd = 0;
        }

        // Only the running phase gets the first sprite; both not-started and ended use the second.
        btnSpr.spriteName = isActiveOpenOrEnd == 0 ? "AnNiu_1" : "AnNiu_2";
    }

    /// <summary>
    /// Orders entries by ascending days: 3 against 7 returns -1, and equal days return 0. Both
    /// arguments are assumed to be stInvestBack.
    /// </summary>
    private int SortBackList(UIItemData _data1, UIItemData _data2)
    {
        stInvestBack data1 = _data1 as stInvestBack;
        stInvestBack data2 = _data2 as stInvestBack;
        if (data1.days > data2.days)
            return 1;
        if (data1.days < data2.days)
            return -1;
        return 0;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_NEW_BACK_DETAIL;
    }

    void OnClickClose()
    {
        // The panel position and its clip offset are reset together so the list is unscrolled when
        // the form is shown again.
        scrollView.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        scrollView.clipOffset = new Vector2(0, 0);
        SafeClose(FormType.FORM_TYPE_NEW_BACK_DETAIL);
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeSelf) return;

        if (args.Type == MPETypes.INVESTMENT_INFO)
        {
            RefreshFormData();
        }
    }

    /// <summary>
    /// Each failed check shows its own message and returns. The balance check compares the hero's
    /// money in the plan's back currency with deposits, so holding 800 against a 1000 deposit leads
    /// to the pay prompt.
    /// </summary>
    public void OnClickInvest()
    {
        if (investBackId == 0 || currSelectInvestBack == null) return;

        if (isActiveOpenOrEnd == -1)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000229), true);
            return;
        }
        else if (isActiveOpenOrEnd == 1)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000226), true);
            return;
        }
        else if (Hero.MyHero.Level < currSelectInvestBack.lvlimit)
        {
            string strMSg = string.Format(DataManager.GetStringLangById(500000231), currSelectInvestBack.lvlimit);
            HintUILayer.Instance.PopMsgBox(strMSg, true);
            return;
        }
        else if (Hero.MyHero.VipLevel < currSelectInvestBack.viplimit)
        {
            string strMSg = string.Format(DataManager.GetStringLangById(500000217), currSelectInvestBack.viplimit);
            HintUILayer.Instance.PopMsgBox(strMSg, true);
            return;
        }
        if (Hero.MyHero.GetMoney(currSelectInvestBack.backtype) < currSelectInvestBack.deposits)
        {
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(500000211), DataManager.GetStringLangById(510001070), GotoPay, DataManager.GetStringLangById(510001071), null);
            return;
        }

        string msg = string.Format(DataManager.GetStringLangById(500000218), currSelectInvestBack.deposits);
        MessageManager.Instance.PopMsgBox(msg, DataManager.GetCommandName(CommandName.eOK), Invest, DataManager.GetCommandName(CommandName.eCancel), null);
    }

    /// <summary>
    /// Confirm callback; it sends the stored investBackId and ignores the message box argument.
    /// </summary>
    private void Invest(MessageBox messageBox)
    {
        Hero.MyHero.GameServerSession.m_InvestmentHandler.SendPlayerInvest(investBackId);
    }

    private void GotoPay(MessageBox messageBox)
    {
        // The cast assumes the pushed form is a NewPayForm; OnClickPayTog is called on it straight
        // away.
        NewPayForm form = (NewPayForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_PAY);
        form.OnClickPayTog();
    }
}
