/*
 * Shows one spend or login-count reward activity. ShowData maps the show type to an activity held
 * by GameSession, then fills the prizes, start and end dates, level requirement, current value and
 * description. While the form is open, ShowTime refreshes the remaining time each second, and a
 * GET_ACTIVITY_SUCC event redraws the form with the stored type.
 */
using System;
using ZalleVik;

public class ConsumeRewardView : TableForm
{
    public UIItemGrid gridReward;
    public UILabel lbllv;
    public UILabel lblcontent;
    public UILabel lblMoney;
    public UILabel lblGameTime;
    public UILabel lblGameTime1;

    ACTIVITY_SHOW_TYPE m_actiType;
    Activity m_act;

    protected override void OnOpen()
    {
        base.OnOpen();
        InvokeRepeating("ShowTime", 1, 1);
    }

    protected override void OnClose()
    {
        base.OnClose();
        CancelInvoke("ShowTime");
    }

    public void ShowData(ACTIVITY_SHOW_TYPE acttype)
    {
        m_actiType = acttype;
        switch (acttype)
        {
            case ACTIVITY_SHOW_TYPE.ACTIVITY_TYPE_GOLD_CONSUME:
                m_act = GameSession.Instance.m_ActivityConsumeAll;
                break;
            case ACTIVITY_SHOW_TYPE.ACTIVITY_TYPE_GOLD_CONSUME_EVERYDAY:
                m_act = GameSession.Instance.m_ActivityConsumeEvDay;
                break;
            case ACTIVITY_SHOW_TYPE.ACTIVITY_TYPE_ACCUMULATE_LOAD_COUNT:
                m_act = GameSession.Instance.m_Activity_accumulate_load_count;
                break;
            case ACTIVITY_SHOW_TYPE.ACTIVITY_TYPE_CONTINUE_LOAD_COUNT_DAY:
                m_act = GameSession.Instance.m_Activity_continue_load_count;
                break;
            // Any other type has no activity here, so only the prize grid is cleared and the
            // labels keep their old text.
            default:
                m_act = null;
                break;
        }
        if (m_act == null)
        {
            gridReward.DataProvider = null;
            return;
        }
        gridReward.DataProvider = m_act.mPrizes;
        DateTime tStart = UnityHelper.ConvertIntDatetime((uint)m_act.mTimeStart);
        DateTime tEnd = UnityHelper.ConvertIntDatetime((uint)m_act.mTimeEnd);
        // Both dates use the same localized format string and are joined with a dash, start first.
        lblGameTime.text = string.Format("{0}—{1}", tStart.ToString(DataManager.GetStringLangById(510001060)), tEnd.ToString(DataManager.GetStringLangById(510001060)));
        lblGameTime1.text = UnityHelper.GetShowDiffTime(m_act);
        // A level limit of 0 or below shows a fixed localized text. Otherwise the limit fills a
        // localized format; for example, 30 is placed into its placeholder.
        if (m_act.mLevelLimit <= 0)
        {
            lbllv.text = DataManager.GetStringLangById(510001099);
        }
        else
        {
            lbllv.text = string.Format(DataManager.GetStringLangById(510001101), m_act.mLevelLimit);
        }
        // The activity's current value is shown as a plain number, unformatted.
        lblMoney.text = m_act.mCurVal.ToString();
        lblcontent.text = string.Format(DataManager.GetStringLangById(510001104), m_act.mDes);
    }

    void ShowTime()
    {
        if (m_act != null)
        {
            lblGameTime1.text = UnityHelper.GetShowDiffTime(m_act);
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Hidden forms ignore activity updates, so only an active form redraws.
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (args.Type == MPETypes.GET_ACTIVITY_SUCC)
        {
            ShowData(m_actiType);
        }
    }
}
