/*
 * Shows the multi-item exchange activity. Opening the form requests the treasure list and starts a
 * per-second refresh of the remaining time. A GET_TREASURE_SUCC event while the form is active
 * marks the form dirty. OnReset fills the period, description and grid from the server data cache
 * and the session's exchange activity.
 */
using UnityEngine;
using System;

using ZalleVik;

public class NewMulExchangeView : TableForm 
{
    public UIItemGrid mulExchangeGrid;

    public UILabel lbl_des;

    private Treasure needItem;

    public UILabel lblGameTime;

    public UILabel lblGameTime1;

    public Activity m_act;

    public static NewMulExchangeView Instance;

    protected override void OnOpen()
    {
        base.OnOpen();
        GameSession.Instance.SendTreasureGetList();
        // The first tick comes after one second, and ShowTime blanks the label until OnReset has
        // set m_act.
        InvokeRepeating("ShowTime", 1f, 1.0f);
    }

    protected override void OnClose()
    {
        base.OnClose();
        CancelInvoke("ShowTime");
    }

    void ShowTime()
    {
        if (m_act != null)
        {
            lblGameTime1.text = UnityHelper.GetShowDiffTime(m_act);
        }
        else
        {

            lblGameTime1.text = string.Empty;
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
        // With an empty cache nothing is updated, and m_act keeps its previous value.
        if (ServerDataCache.Instance.mul_treasureCache.Count == 0)
        {
            return;
        }
        m_act = GameSession.Instance.m_ActivityMulExchange;
        DateTime st = UnityHelper.ConvertIntDatetime((uint)m_act.mTimeStart);
        DateTime et = UnityHelper.ConvertIntDatetime((uint)m_act.mTimeEnd);
        lblGameTime.text = string.Format("{0}—{1}", st.ToString(DataManager.GetStringLangById(510001060u)), et.ToString(DataManager.GetStringLangById(510001060u)));
        lblGameTime1.text = UnityHelper.GetShowDiffTime(m_act);
        // The first cached treasure is kept as the needed item, and the whole cache becomes the
        // grid's data.
        needItem = (Treasure)(object)ServerDataCache.Instance.mul_treasureCache[0];

        lbl_des.text = m_act.mDes;
        mulExchangeGrid.DataProvider = ServerDataCache.Instance.mul_treasureCache;
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if(this.gameObject.activeSelf == false)
        {
            return;
        }
        if(args.Type == MPETypes.GET_TREASURE_SUCC)
        {
            this.Dirty(true);
        }
    }
}
