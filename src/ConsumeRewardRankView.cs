/*
 * Shows the ranking page of either the spend ranking or the recharge ranking activity. ShowData
 * picks the activity, the rank list and the player's own rank and amount from GameSession and
 * ServerDataCache, then fills the prize grid, dates and description. While the form is open,
 * ShowTime refreshes the remaining-time label each second, and a GET_ACTIVITY_SUCC event re-runs
 * ShowData with the last type.
 */
using System;
using ZalleVik;

public class ConsumeRewardRankView : TableForm
{
    public UIItemGrid gridReward;
    public UIItemGrid gridRank;
    public UILabel lblcontent;
    public UILabel lblMyRank;
    public UILabel lblMyMoney;
    public UILabel lblGameTime;
    public UILabel lblGameTime1;

    /// <summary>
    /// Last type passed to ShowData, reused when activity data arrives again.
    /// </summary>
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
        // Any type other than ACTI_TYPE_ConsumeRewardRandAll is treated as the recharge ranking.
        bool isConsume = acttype == ACTIVITY_SHOW_TYPE.ACTI_TYPE_ConsumeRewardRandAll;
        m_act = isConsume ? GameSession.Instance.m_Activity_consumeRewardRandAll : GameSession.Instance.m_Activity_rechargeRewardRandAll;
        int rankType = isConsume ? (int)RANKLIST_TYPE.RANKLIST_CONSUMERMOUNT : (int)RANKLIST_TYPE.RANKLIST_RECHARGEMOUNT;
        gridRank.DataProvider = ServerDataCache.Instance._rankListCache[rankType];

        int myRank = isConsume ? (int)ServerDataCache.Instance.myRankConsume : (int)ServerDataCache.Instance.myRankRecharge;
        // A rank of 0 or below shows a localized text instead of a number.
        lblMyRank.text = myRank > 0 ? myRank.ToString() : DataManager.GetStringLangById(400000193);
        lblMyMoney.text = (isConsume ? ServerDataCache.Instance.myMoneyConsume : ServerDataCache.Instance.myMoneyRecharge).ToString();

        // The rank list and the player's own figures are filled even when the activity is missing;
        // only the prize grid is cleared, and the time labels keep their old text.
        if (m_act == null)
        {
            gridReward.DataProvider = null;
            return;
        }
        gridReward.DataProvider = m_act.mPrizes;
        DateTime tStart = UnityHelper.ConvertIntDatetime((uint)m_act.mTimeStart);
        DateTime tEnd = UnityHelper.ConvertIntDatetime((uint)m_act.mTimeEnd);
        lblGameTime.text = string.Format("{0}—{1}", tStart.ToString(DataManager.GetStringLangById(510001060)), tEnd.ToString(DataManager.GetStringLangById(510001060)));
        lblGameTime1.text = UnityHelper.GetShowDiffTime(m_act);
        lblcontent.text = string.Format(DataManager.GetStringLangById(510001104), m_act.mDes);
    }

    void ShowTime()
    {
        if (m_act != null)
        {
            // Only the countdown label is refreshed each second; the other labels change only
            // through ShowData.
            lblGameTime1.text = UnityHelper.GetShowDiffTime(m_act);
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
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
