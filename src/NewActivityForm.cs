/*
 * Builds the activity hub: each GameSession activity object decides whether its tab row is shown,
 * what it is called and whether its red dot is lit, and the row's GameObject is renamed to the
 * activity's show type. On every open the scroll view is reset, names and dots are redrawn, and
 * the row named after the smallest show type has its button handler invoked so that tab opens
 * first. Tab clicks switch the inner view through SetNextTable, and some of them clear a session
 * red-point flag and redraw the dots first. A hero attribute listener is attached in OnOpen and
 * removed in OnClose so currency numbers refresh while the form is open.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ZalleVik;

public class NewActivityForm : TableForm
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened form.
    /// </summary>
    public static NewActivityForm Instance;
    public UILabel lblIntegralActivityName;
    public GameObject lblIntegralActivityName_redPoint;
    public UILabel lblActivityConsumeAll;
    public GameObject lblActivityConsumeAll_redPoint;
    public UILabel lblActivityConsumeEvDay;
    public GameObject lblActivityConsumeEvDay_redPoint;
    public UILabel lblActivityFundName;
    public GameObject lblActivityFundName_redPoint;
    public UILabel lblActivityGachaName;
    public GameObject lblActivityGachaName_redPoint;
    public UILabel lblActivityExchangeName;
    public GameObject lblActivityExchangeName_redPoint;
    public UILabel lblActivityMulExchangeName;
    public GameObject lblActivityMulExchangeName_redPoint;
    
    public UILabel lblActivityAccumulateLoadCount;
    public GameObject lblActivityAccumulateLoadCount_redPoint;
    public UILabel lblActivityContinueLoadCount;
    public GameObject lblActivityContinueLoadCount_redPoint;
    public UILabel lbl_rechargeOne;
    public GameObject lbl_rechargeOne_redPoint;
    public UILabel lbl_rechargeDaily;
    public GameObject lbl_rechargeDaily_redPoint;
    public UILabel lbl_rechargeActivity;
    public GameObject lbl_rechargeActivity_redPoint;
    public UILabel lbl_rechargeRankActivity;
    public GameObject lbl_rechargeRankActivity_redPoint;
    public UILabel lbl_consumeRankActivity;
    public GameObject lbl_consumeRankActivity_redPoint;

    public UIScrollView sv;
    /// <summary>
    /// Holds the smallest show type among visible activities, found again on every open.
    /// </summary>
    private uint m_minId = 10000;
    ////弹出界面类型
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_NEW_ACTIVITY;
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_NEW_ACTIVITY);
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // m_minId is reset here because SetlblName can only lower it; without the reset a tab that
        // has since closed could keep winning the first-tab choice.
        sv.ResetPosition();
        m_minId = 10000;
        ShowActivityName();
        ShowActivityNameRedPoint();
        // Works only because ShowActivityName has already named every visible row after its show
        // type: with rows named 3 and 7, m_minId is 3 and the child named "3" is found.
        GameObject go = UnityHelper.Find(lblIntegralActivityName.GetComponentInParent<UIGrid>().gameObject, m_minId.ToString());
        if (go != null)
        {
            UIButtonMessage ubuttonMessage = go.GetComponent<UIButtonMessage>();
            // Invoke with zero delay schedules the method whose name the row's button would send.
            // That method is one of this class's OnClick handlers, so the default tab opens
            // exactly as if it had been clicked.
            Invoke(ubuttonMessage.functionName, 0);
        }
        // Each += adds another delegate, so this must stay paired with the -= in OnClose or a
        // reopened form would refresh more than once per change.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;
    }

    protected override void OnClose()
    {
        base.OnClose();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;
    }

    /// <summary>
    /// attrId is ignored, so any attribute change on the hero triggers a currency refresh.
    /// </summary>
    private void myOnAtrDataChanged(uint attrId)
    {
        RefreshCurrencyNum();
    }

    /// <summary>
    /// 显示活动名称
    /// </summary>
    void ShowActivityName()
    {
        // Every row passes through SetlblName here, which both toggles the row and updates
        // m_minId; OnOpen depends on this running before its row lookup.
        SetlblName(lblIntegralActivityName, GameSession.Instance.m_IntegralActivity);
        SetlblName(lblActivityConsumeAll, GameSession.Instance.m_ActivityConsumeAll);
        SetlblName(lblActivityConsumeEvDay, GameSession.Instance.m_ActivityConsumeEvDay);
        SetlblName(lblActivityFundName, GameSession.Instance.m_ActivityFund);
        SetlblName(lblActivityGachaName, GameSession.Instance.m_ActivityGacha);
        SetlblName(lblActivityExchangeName, GameSession.Instance.m_ActivityExchange);
        SetlblName(lblActivityMulExchangeName, GameSession.Instance.m_ActivityMulExchange);
        SetlblName(lblActivityAccumulateLoadCount, GameSession.Instance.m_Activity_accumulate_load_count);
        SetlblName(lblActivityContinueLoadCount, GameSession.Instance.m_Activity_continue_load_count);

        SetlblName(lbl_rechargeOne, GameSession.Instance.m_Activity_rechargeOne);
        SetlblName(lbl_rechargeDaily, GameSession.Instance.m_Activity_rechargeDaily);
        SetlblName(lbl_rechargeActivity, GameSession.Instance.m_Activity_rechargeActivity);
        // SetlblName hides any row whose activity is m_Activity_rechargeRewardRandAll, so this row
        // stays hidden whether or not that activity exists.
        SetlblName(lbl_rechargeRankActivity, GameSession.Instance.m_Activity_rechargeRewardRandAll);
        SetlblName(lbl_consumeRankActivity, GameSession.Instance.m_Activity_consumeRewardRandAll);

        // The grid is repositioned after all rows have changed their active state, so its layout
        // matches the rows that are now visible.
        lblIntegralActivityName.GetComponentInParent<UIGrid>().Reposition();
    }

    /// <summary>
    /// 显示活动红点
    /// </summary>
    void ShowActivityNameRedPoint()
    {
        // These dots follow the activity's own isRed flag; a missing activity turns its dot off.
        SetRedPoint(lblIntegralActivityName_redPoint, GameSession.Instance.m_IntegralActivity);
        SetRedPoint(lblActivityConsumeAll_redPoint, GameSession.Instance.m_ActivityConsumeAll);
        SetRedPoint(lblActivityConsumeEvDay_redPoint, GameSession.Instance.m_ActivityConsumeEvDay);

        SetRedPoint(lbl_rechargeOne_redPoint, GameSession.Instance.m_Activity_rechargeOne);
        SetRedPoint(lbl_rechargeDaily_redPoint, GameSession.Instance.m_Activity_rechargeDaily);
        SetRedPoint(lbl_rechargeActivity_redPoint, GameSession.Instance.m_Activity_rechargeActivity);
        SetRedPoint(lblActivityAccumulateLoadCount_redPoint, GameSession.Instance.m_Activity_accumulate_load_count);
        SetRedPoint(lblActivityContinueLoadCount_redPoint, GameSession.Instance.m_Activity_continue_load_count);

        if (GameSession.Instance.m_Activity_rechargeRewardRandAll != null)
        {
            lbl_rechargeRankActivity_redPoint.SetActive(false);
        }
        else
        {
            lbl_rechargeRankActivity_redPoint.SetActive(false);
        }

        // The consume-rank dot uses a session flag rather than the activity's isRed;
        // OnClickConsumeRank clears that flag.
        if (GameSession.Instance.m_Activity_consumeRewardRandAll != null)
        {
            lbl_consumeRankActivity_redPoint.SetActive(GameSession.Instance.isConsumeRewardRandAllRedPoint);
        }
        else 
        {
            lbl_consumeRankActivity_redPoint.SetActive(false);
        }

        // The gacha dot is lit when either handler flag is set; OnClickGacha clears isFirstRed
        // only.
        if (GameSession.Instance.m_ActivityGacha != null)
        {
            lblActivityGachaName_redPoint.SetActive(Hero.MyHero.GameServerSession.m_GachaHandler.isRed || Hero.MyHero.GameServerSession.m_GachaHandler.isFirstRed);
        }
        else 
        {
            lblActivityGachaName_redPoint.SetActive(false);
        }

        if (GameSession.Instance.m_InvestmentHandler != null)
        {
            lblActivityFundName_redPoint.SetActive(Hero.MyHero.GameServerSession.m_InvestmentHandler.isRed);
        }
        else
        {
            lblActivityFundName_redPoint.SetActive(false);
        }

        // When the cache exists, the exchange dot needs both the session flag and the cache flag;
        // without the cache, the session flag alone decides.
        if (ServerDataCache.Instance != null)
        {
            lblActivityExchangeName_redPoint.SetActive(GameSession.Instance.isNewExchangeViewRedPoint && ServerDataCache.Instance.isOne_treasureCache_RedPoint);
        }
        else
        {
            lblActivityExchangeName_redPoint.SetActive(GameSession.Instance.isNewExchangeViewRedPoint);
        }

        if (ServerDataCache.Instance != null)
        {
            lblActivityMulExchangeName_redPoint.SetActive(GameSession.Instance.NewMulExchangeViewRedPoint && ServerDataCache.Instance.isMul_treasureCache_RedPoint);
        }
        else
        {
            lblActivityMulExchangeName_redPoint.SetActive(GameSession.Instance.NewMulExchangeViewRedPoint);
        }
    }

    /// <summary>
    /// The row is the label's parent and is shown only for a non-null activity other than the
    /// recharge-rank one. It is renamed to the show type's decimal string for OnOpen's lookup, and
    /// m_minId tracks the lowest show type seen: show types 5, 2 and 9 leave m_minId at 2.
    /// </summary>
    void SetlblName(UILabel lbl, Activity act)
    {
        if (act != null && act != GameSession.Instance.m_Activity_rechargeRewardRandAll)
        {
            lbl.transform.parent.gameObject.SetActive(true);
            lbl.transform.parent.gameObject.name = act.mShowType.ToString();
            lbl.text = act.mName;
            if (m_minId > act.mShowType)
            {
                m_minId = act.mShowType;
            }
        }
        else 
        {
            lbl.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the dot only when the activity exists and its isRed is true.
    /// </summary>
    void SetRedPoint(GameObject redPoint, Activity act)
    {
        if(act != null)
        {
            redPoint.SetActive(act.isRed);
        }
        else 
        {
            redPoint.SetActive(false);
        }
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Also reached by resets other than opening, so currency is redrawn without redoing names or
    /// dots.
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();
        RefreshCurrencyNum();
    }

    private void OnClickInvestBack()
    {
        SetNextTable("NewInvestBackView");
    }

    private void OnClickRechargeOne()
    {
        SetNextTable("RechargeOneView");
    }

    private void OnClickIntegralActivity()
    {
        SetNextTable("IntegralActivityView");
    }


    /// <summary>
    /// The flag is cleared and the dots redrawn before switching, so the gacha dot updates at once
    /// if isRed is not also set.
    /// </summary>
    void OnClickGacha()
    {
        if (GameSession.Instance.m_ActivityGacha != null)
        {
            Hero.MyHero.GameServerSession.m_GachaHandler.isFirstRed = false;
            ShowActivityNameRedPoint();
        }
        SetNextTable("GachaView");
    }

    /// <summary>
    /// Exchange and Share only pop the same localized message and never switch the inner view.
    /// </summary>
    void OnClickExchange()
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001067), true);
    }

    void OnClickShare()
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001067), true);
    }

    /// <summary>
    /// Clearing isNewExchangeViewRedPoint turns this dot off in both branches of
    /// ShowActivityNameRedPoint, whatever the cache flag says.
    /// </summary>
    void OnClickOneExchange()
    {
        if (GameSession.Instance.m_ActivityExchange != null)
        {
            GameSession.Instance.isNewExchangeViewRedPoint = false;
            ShowActivityNameRedPoint();
        }
        SetNextTable("NewExchangeView");
    }

    /// <summary>
    /// Same pattern as OnClickOneExchange, for the multi-exchange flag and view.
    /// </summary>
    void OnClickMulExchange()
    {
        if (GameSession.Instance.m_ActivityMulExchange != null)
        {
            GameSession.Instance.NewMulExchangeViewRedPoint = false;
            ShowActivityNameRedPoint();
        }
        SetNextTable("NewMulExchangeView");
    }

    /// <summary>
    /// The four consume and login tabs each use their own table name but the same ConsumeRewardView
    /// type, told apart only by the show type passed to ShowData. The as-cast assumes the named
    /// table really is a ConsumeRewardView.
    /// </summary>
    void OnClickAllConsume() 
    {
        Form form = SetNextTable("ConsumeRewardView1", true);
        if (form != null)
        {
            (form as ConsumeRewardView).ShowData(ACTIVITY_SHOW_TYPE.ACTIVITY_TYPE_GOLD_CONSUME);
        }
        
    }

    void OnClickDayConsume()
    {
        Form form = SetNextTable("ConsumeRewardView2", true);
        if (form != null)
        {
            (form as ConsumeRewardView).ShowData(ACTIVITY_SHOW_TYPE.ACTIVITY_TYPE_GOLD_CONSUME_EVERYDAY);
        }
    }

    void OnClickAllDayConsume()
    {
        Form form = SetNextTable("ConsumeRewardView3", true);
        if (form != null)
        {
            (form as ConsumeRewardView).ShowData(ACTIVITY_SHOW_TYPE.ACTIVITY_TYPE_ACCUMULATE_LOAD_COUNT);
        }
    }

    void OnClickOneDayLogin()
    {
        Form form = SetNextTable("ConsumeRewardView4", true);
        if (form != null)
        {
            (form as ConsumeRewardView).ShowData(ACTIVITY_SHOW_TYPE.ACTIVITY_TYPE_CONTINUE_LOAD_COUNT_DAY);
        }
    }

    /// <summary>
    /// Both recharge tabs share NewRechargeView and differ in table name and show type; the extra
    /// true argument is passed the same way to both.
    /// </summary>
    void OnClickDailyRecharge()
    {
        Form form = SetNextTable("NewRechargeView1", true);
        if (form != null)
        {
            (form as NewRechargeView).ShowData(ACTIVITY_SHOW_TYPE.ACTIVITY_TYPE_RechargeDaily,true);
        }
    }

    void OnClickAllRecharge()
    {
        Form form = SetNextTable("NewRechargeView2", true);
        if (form != null)
        {
            (form as NewRechargeView).ShowData(ACTIVITY_SHOW_TYPE.ACTIVITY_TYPE_RechargeActivity, true);
        }
    }


    /// <summary>
    /// The ranking request is sent only when SetNextTable returned a form, and before ShowData, so
    /// the view has asked for fresh consumer ranking data as it first draws.
    /// </summary>
    void OnClickConsumeRank()
    {
        if (GameSession.Instance.m_Activity_consumeRewardRandAll != null)
        {
            GameSession.Instance.isConsumeRewardRandAllRedPoint = false;
            ShowActivityNameRedPoint();
        }
        Form form = SetNextTable("ConsumeRewardRandView1", true);
        if (form != null)
        {
            GameSession.Instance.SendGetRankingList((int)OPERATE_RANKING_LIST.OPRATE_GET_CONSUMER);
            (form as ConsumeRewardRankView).ShowData(ACTIVITY_SHOW_TYPE.ACTI_TYPE_ConsumeRewardRandAll);
        }

    }

    /// <summary>
    /// Mirrors OnClickConsumeRank with the recharged ranking operation and the recharge-rank show
    /// type, using the second rank table.
    /// </summary>
    void OnClickRechargeRank()
    {
        if (GameSession.Instance.m_Activity_rechargeRewardRandAll != null)
        {
            GameSession.Instance.isRechargeRewardRandAllRedPoint = false;
            ShowActivityNameRedPoint();
        }
        Form form = SetNextTable("ConsumeRewardRandView2", true);
        if (form != null)
        {
            GameSession.Instance.SendGetRankingList((int)OPERATE_RANKING_LIST.OPRATE_GET_RECHARGED);
            (form as ConsumeRewardRankView).ShowData(ACTIVITY_SHOW_TYPE.ACTIVITY_TYPE_RechargeRewardRandAll);
        }
    }


    /// <summary>
    /// When run as a coroutine, refreshes currency once after a half-second wait.
    /// </summary>
    IEnumerator RefreshCurrency()
    {
        yield return new WaitForSeconds(0.5f);
        RefreshCurrencyNum();
    }

    /// <summary>
    /// Events are ignored while the form is inactive. A new activity list marks the form dirty and
    /// redraws the dots, while a red-point event only redraws the dots; tab names and visibility
    /// are rebuilt only in OnOpen.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeSelf)
            return;

        if (args.Type == MPETypes.GET_ACTIVITY_SUCC)
        {
            Dirty();
            ShowActivityNameRedPoint();
        }
        else if (args.Type == MPETypes.ACTIIVITY_RED)
        {
            ShowActivityNameRedPoint();
        }
    }
}
