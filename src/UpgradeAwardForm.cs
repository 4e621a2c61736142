/*
 * Shows the upgrade award activity kept by the game session: its prize list in a grid, its
 * description and its start and end times. A click or an activity event copies the session's
 * activity into m_act and calls Dirty, and OnReset then rebuilds every widget from m_act.
 */
using System;
using ZalleVik;

public class UpgradeAwardForm : TableForm
{
    public UIItemGrid gridReward;
    public UILabel lblcontent;
    public UILabel lblGameTime;

    Activity m_act;

    public override FormType GetFormType()
    {
        return FormType.FOEM_TYPE_UPGRADE_AWARD_FORM;
    }

    public override bool ReOpen()
    {
        return true;
    }

    public void OnClickUpgradeAward()
    {
        m_act = GameSession.Instance.m_Activity_UpgradeAwardRank;
        Dirty(true);
    }

    protected override void OnReset()
    {
        base.OnReset();
        // With no activity, every widget is blanked so prizes or text from an earlier activity do
        // not stay on screen.
        if (m_act == null)
        {
            gridReward.DataProvider = null;
            lblcontent.text = string.Empty;
            lblGameTime.text = string.Empty;
            return;
        }
        gridReward.DataProvider = m_act.mPrizes;
        lblcontent.text = m_act.mDes;
        DateTime tStart = UnityHelper.ConvertIntDatetime((uint)m_act.mTimeStart);
        DateTime tEnd = UnityHelper.ConvertIntDatetime((uint)m_act.mTimeEnd);
        // The same language-table string is the date format for both ends, and the two dates are
        // joined by a dash.
        lblGameTime.text = string.Format("{0}—{1}", tStart.ToString(DataManager.GetStringLangById(510001060)), tEnd.ToString(DataManager.GetStringLangById(510001060)));
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the form is hidden are dropped; a later click fetches the
        // activity again.
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (args.Type == MPETypes.GET_ACTIVITY_SUCC || args.Type == MPETypes.ACTIVITY_PRIZE_UPDATE_STATE)
        {
            m_act = GameSession.Instance.m_Activity_UpgradeAwardRank;
            Dirty(true);
        }
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
