/*
 * Window for the integral activity. On open it requests ranking list 14 and redraws the rank grid
 * from the server cache every two seconds until it closes. On reset it shows the owned count of
 * the required item and the activity's prizes, time span and description. Ranking and activity
 * events mark it dirty, and the ranking event also asks for the list again. Instance points at the
 * live window between Awake and OnDestroy.
 */
using System;
using ZalleVik;

public class IntegralActivityMainView : TableForm
{
    /// <summary>
    /// One id serves both the request sent in OnOpen and the key RefreshRank reads from the rank
    /// cache.
    /// </summary>
    public const int RANK_TYPE = 14;

    public static IntegralActivityMainView Instance;

    public UIItemGrid rankGrid;
    public UIItemGrid rewardGrid;
    public UILabel lblSelfInfo1;
    public UILabel lblItemNum;
    public UILabel lblGameTime;
    public UILabel lblDes;

    // The item handed in for points is the one the integral activity requires.
    public static uint Itemid
    {
        get
        {
            Activity act = GameSession.Instance.m_IntegralActivity;
            return act != null ? act.mRequireItemId : 0;
        }
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_INTEGRAL_ACTIVITY_MAIN_VIEW;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    void OnDestroy()
    {
        // Cleared only when it still points at this window, so a newer instance set in its own
        // Awake is not wiped.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        GameSession.Instance.SendGetRankingList(RANK_TYPE);
        // The rank reply raises no event, so the list is redrawn every two seconds while open.
        InvokeRepeating("RefreshRank", 2, 2);
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Stops the two-second redraw started in OnOpen.
        CancelInvoke("RefreshRank");
    }

    protected override void OnReset()
    {
        base.OnReset();
        RefreshRank();
        // The owned count uses Itemid, which is 0 when no activity is loaded.
        lblItemNum.text = Hero.MyHero.GetItemStorage().GetItemCount(Itemid, false).ToString();
        Activity act = GameSession.Instance.m_IntegralActivity;
        // With no activity, the prize grid and text labels are blanked so values from a previous
        // activity do not linger.
        if (act == null)
        {
            rewardGrid.DataProvider = null;
            lblGameTime.text = string.Empty;
            lblDes.text = string.Empty;
            return;
        }
        rewardGrid.DataProvider = act.mPrizes;
        // Start and end are stored as numbers and converted with UnityHelper, then both are
        // formatted with the same localized pattern.
        DateTime tStart = UnityHelper.ConvertIntDatetime((uint)act.mTimeStart);
        DateTime tEnd = UnityHelper.ConvertIntDatetime((uint)act.mTimeEnd);
        lblGameTime.text = string.Format("{0}—{1}", tStart.ToString(DataManager.GetStringLangById(510001060)), tEnd.ToString(DataManager.GetStringLangById(510001060)));
        lblDes.text = act.mDes;
    }

    void RefreshRank()
    {
        // A ranked hero's row writes the rank into lblSelfInfo1 when it is drawn.
        lblSelfInfo1.text = DataManager.GetStringLangById(400000193);
        rankGrid.DataProvider = ServerDataCache.Instance._rankListCache[RANK_TYPE];
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // A hidden window ignores events, so nothing is requested for it while it is not shown.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (args.Type == MPETypes.JIFEN_RANKINGLIST_UPDATE_LIST)
        {
            GameSession.Instance.SendGetRankingList(RANK_TYPE);
            Dirty(true);
        }
        else if (args.Type == MPETypes.GET_ACTIVITY_SUCC)
        {
            Dirty(true);
        }
    }

    void OnClickAddItem()
    {
        MainUILayer.Instance.PushForm("AddItemWnd");
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
