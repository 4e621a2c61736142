/*
 * A form that lists the current activities from the server data cache and shows the selected
 * activity's prizes, description and time. OnReset rebuilds the list, keeps the current selection
 * when it is still present and otherwise falls back to the first entry, and then ShowActivity
 * fills the detail widgets. Grid clicks change the selection, and activity events mark the form
 * dirty while it is shown.
 */
using System.Collections.Generic;
using ZalleVik;

public class ActivityView : TableForm
{
    public UIItemGrid activityGrid;
    public UIItemGrid prizeGrid;
    public UILabel lblDes;
    public UILabel lblTime;

    private List<UIItemData> m_activities = new List<UIItemData>();
    private Activity m_select;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_ACTIVITY;
    }

    public override bool ReOpen()
    {
        return true;
    }

    // The first real activity in the cache, or null when there is none to show.
    public static Activity GetActivity()
    {
        // Uses the same filter as OnReset, so when this returns null the form's list is empty too.
        List<UIItemData> cache = ServerDataCache.Instance._activityCache;
        for (int i = 0; i < cache.Count; i++)
        {
            Activity act = cache[i] as Activity;
            if (act != null && act.IsRealActivity())
            {
                return act;
            }
        }
        return null;
    }

    protected override void Awake()
    {
        base.Awake();
        activityGrid._OnSelect += OnSelectActivity;
    }

    void OnDestroy()
    {
        activityGrid._OnSelect -= OnSelectActivity;
    }

    protected override void OnReset()
    {
        base.OnReset();
        // The same list instance is cleared and refilled, then handed to the grid again.
        m_activities.Clear();
        List<UIItemData> cache = ServerDataCache.Instance._activityCache;
        for (int i = 0; i < cache.Count; i++)
        {
            Activity act = cache[i] as Activity;
            if (act != null && act.IsRealActivity())
            {
                m_activities.Add(act);
            }
        }
        activityGrid.DataProvider = m_activities;
        // If the selected activity has left the cache, the first remaining one is shown instead;
        // with an empty cache the selection becomes null and the details are blanked.
        if (m_select == null || !m_activities.Contains(m_select))
        {
            m_select = m_activities.Count > 0 ? (Activity)m_activities[0] : null;
        }
        ShowActivity();
    }

    void OnSelectActivity(UIItemSlot selected)
    {
        if (selected == null)
        {
            return;
        }
        m_select = selected.GetItemData<Activity>();
        ShowActivity();
    }

    void ShowActivity()
    {
        if (m_select == null)
        {
            prizeGrid.DataProvider = null;
            lblDes.text = string.Empty;
            lblTime.text = string.Empty;
            return;
        }
        prizeGrid.DataProvider = m_select.mPrizes;
        lblDes.text = m_select.mDes;
        lblTime.text = UnityHelper.GetShowDiffTime(m_select);
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (args.Type == MPETypes.GET_ACTIVITY_SUCC || args.Type == MPETypes.ACTIVITY_PRIZE_UPDATE_STATE)
        {
            Dirty(true);
        }
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
