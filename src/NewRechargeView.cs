/*
 * Shows either the cumulative recharge activity or the daily recharge activity from GameSession.
 * ShowData picks the activity by type and binds its prizes to the reward grid. It also fills the
 * date range, remaining time, level requirement, current amount and description labels. While the
 * view is open, ShowTime runs every second to update the remaining-time label, and closing the
 * view cancels it. ShowData must have run before the timer fires, because ShowTime reads the
 * activity it stored. When activity data arrives, the view redraws the same type without moving
 * the scroll.
 */
using UnityEngine;
using System;
using ZalleVik;

public class NewRechargeView : TableForm
{
    public static NewRechargeView Instance;
    public UIItemGrid gridReward;
    public UILabel lbllv;
    public UILabel lblTime;
    public UILabel lblcontent;
    public UILabel lblMoney;
    public UILabel lblGameTime;
    public UILabel lblGameTime1;

    /// <summary>
    /// Kept from the last ShowData call so the timer and the event handler can redraw the same
    /// activity.
    /// </summary>
    ACTIVITY_SHOW_TYPE m_actiType;
    Activity m_act;
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    protected override void OnOpen()
    {
        base.OnOpen();
        // First call after one second, then every second. The method is looked up by the name
        // string, so renaming ShowTime requires changing this string and the one in OnClose.
        InvokeRepeating("ShowTime", 1, 1);
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Stops the repeating update so it does not keep running while the view is closed.
        CancelInvoke("ShowTime");
    }

    void OnDestroy()
    {
    }

    protected override void OnReset()
    {
        base.OnReset();
        // A reset of this view also flags the parent activity form dirty, but only if that form
        // exists.
        if (NewActivityForm.Instance != null)
        {
            NewActivityForm.Instance.Dirty(true);
        }
    }

    public void ShowData(ACTIVITY_SHOW_TYPE acttype, bool isReposition = true)
    {
        m_actiType = acttype;
        // Every type other than RechargeActivity is shown as the daily recharge activity.
        if (acttype == ACTIVITY_SHOW_TYPE.ACTIVITY_TYPE_RechargeActivity)
        {   //累充
            m_act = GameSession.Instance.m_Activity_rechargeActivity;
        }
        else
        {   //每日累充
            m_act = GameSession.Instance.m_Activity_rechargeDaily;
        }
        gridReward.DataProvider = m_act.mPrizes; 
        // The scroll goes back to the start only when asked. The event-driven refresh passes false
        // to keep the player's position.
        if (isReposition)
        {
            gridReward.GetComponent<UIScrollView>().SetDragAmount(0, 0, false);
        }
        // Both stored times are converted and formatted with the same localized pattern, then
        // joined with a dash.
        DateTime tStart = UnityHelper.ConvertIntDatetime((uint)m_act.mTimeStart);
        DateTime tEnd = UnityHelper.ConvertIntDatetime((uint)m_act.mTimeEnd);
        lblGameTime.text = string.Format("{0}—{1}", tStart.ToString(DataManager.GetStringLangById(510001060)), tEnd.ToString(DataManager.GetStringLangById(510001060)));
        lblGameTime1.text = UnityHelper.GetShowDiffTime(m_act);
        
        // A limit of zero or less shows the no-limit text. A limit of 30, for example, is
        // formatted into the level string.
        if (m_act.mLevelLimit <= 0)
        {
            lbllv.text = DataManager.GetStringLangById(510001099);
        }
        else
        {
            lbllv.text = string.Format(DataManager.GetStringLangById(510001101), m_act.mLevelLimit);
        }


        // The extra time label is shown only for the daily activity and hidden otherwise.
        if (acttype == ACTIVITY_SHOW_TYPE.ACTIVITY_TYPE_RechargeDaily)
        {
            lblTime.text = string.Format(DataManager.GetStringLangById(510001102));
            lblTime.gameObject.SetActive(true);
        }
        else
        {
            lblTime.gameObject.SetActive(false);
        }
        lblMoney.text = string.Format(DataManager.GetStringLangById(510001103), m_act.mCurVal.ToString());
        lblcontent.text = string.Format(DataManager.GetStringLangById(510001104), m_act.mDes);
        
        // The parent grid is repositioned after the texts change so its children are laid out
        // again.
        lblcontent.GetComponentInParent<UIGrid>().Reposition();
    }

    void ShowTime()
    {
        lblGameTime1.text = UnityHelper.GetShowDiffTime(m_act);
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeSelf) return;
        if (args.Type == MPETypes.GET_ACTIVITY_SUCC)
        {
            // Redraws with the type last shown, keeping the current scroll position.
            ShowData(m_actiType, false);
        }
    }
}
