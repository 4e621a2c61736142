/*
 * Shows the single-item exchange activity. OnOpen asks the server for the treasure list and starts
 * a one-second countdown tick, and a GET_TREASURE_SUCC event marks the view dirty while it is
 * active. OnReset then reads ServerDataCache.one_treasureCache: it picks the first entry that has
 * any requirement, shows the icon and owned count of that entry's first required item, fills in
 * the activity dates, countdown and description, and feeds the whole cache to the grid. Clicking
 * the owned item opens either an item tip or a money tip.
 */
using UnityEngine;
using ZalleVik;
using System;

public class NewExchangeView : TableForm
{
    public UIItemGrid oneExchangeGrid;
    public UILabel lbl_des;
    public UISprite sp_icon_own;
    public UILabel lbl_ownCount;

    /// <summary>
    /// The cache entry whose first required item is shown as the player's holding; it is set in
    /// OnReset and also used by OnClickOwnItem.
    /// </summary>
    private Treasure needItem;
    public uint ownCount;

    public UILabel lblGameTime;
    public UILabel lblGameTime1;
    public Activity m_act;

    public static NewExchangeView Instance;

    protected override void OnOpen()
    {
        base.OnOpen();
        GameSession.Instance.SendTreasureGetList();
        // The first tick runs after one second and then every second; OnClose cancels it by the
        // same method name.
        InvokeRepeating("ShowTime", 1f, 1f);
    }

    protected override void OnClose()
    {
        base.OnClose();
        CancelInvoke("ShowTime");
    }

    void ShowTime()
    {
        // m_act is set only in OnReset, so until then the countdown label is blank.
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

        // An empty cache returns before anything is set, so the view waits for the requested list
        // to arrive.
        if (ServerDataCache.Instance.one_treasureCache.Count == 0) return;

        m_act = GameSession.Instance.m_ActivityExchange;

        // Scans in cache order and stops at the first entry whose first required item id is
        // nonzero, or that needs gold, bound gold, gold stock or silver, checked in that order.
        for (int i = 0; i < ServerDataCache.Instance.one_treasureCache.Count; i++)
        {
            if (((Treasure)ServerDataCache.Instance.one_treasureCache[i]).m_vecRequireItemId[0] != 0)
            {
                needItem = (Treasure)ServerDataCache.Instance.one_treasureCache[i];
                break;
            }
            else
            {
                if (((Treasure)ServerDataCache.Instance.one_treasureCache[i]).m_unRequireGold != 0)
                {
                    needItem = (Treasure)ServerDataCache.Instance.one_treasureCache[i];
                    break;
                }
                if (((Treasure)ServerDataCache.Instance.one_treasureCache[i]).m_unRequireBindGold != 0)
                {
                    needItem = (Treasure)ServerDataCache.Instance.one_treasureCache[i];
                    break;
                }
                if (((Treasure)ServerDataCache.Instance.one_treasureCache[i]).m_unRequireGoldStock != 0)
                {
                    needItem = (Treasure)ServerDataCache.Instance.one_treasureCache[i];
                    break;
                }
                if (((Treasure)ServerDataCache.Instance.one_treasureCache[i]).m_unRequireSilver != 0)
                {
                    needItem = (Treasure)ServerDataCache.Instance.one_treasureCache[i];
                    break;
                }
            }
        }
        DataManager.GetItemIconPath(needItem.m_vecRequireItemId[0], sp_icon_own);
        ownCount = Hero.MyHero.GetItemStorage().GetItemCount(needItem.m_vecRequireItemId[0]);

        lbl_ownCount.text = string.Format("{0}", ownCount);


        // Start and end are converted from the activity's integer times and formatted with the
        // same localized pattern.
        DateTime t_start = UnityHelper.ConvertIntDatetime((uint)m_act.mTimeStart);
        DateTime t_end = UnityHelper.ConvertIntDatetime((uint)m_act.mTimeEnd);
        lblGameTime.text = string.Format("{0}—{1}", t_start.ToString(DataManager.GetStringLangById(510001060)), t_end.ToString(DataManager.GetStringLangById(510001060)));
        // Set here as well so the countdown appears at once instead of after the first one-second
        // tick.
        lblGameTime1.text = UnityHelper.GetShowDiffTime(m_act);

        lbl_des.text = m_act.mDes;
        // The grid receives the entire cache, including entries the scan above skipped.
        oneExchangeGrid.DataProvider = ServerDataCache.Instance.one_treasureCache;
    }

    void OnClickOwnItem()
    {
        // A null pItem means the id stands for a currency, so the money tip is shown for its
        // currencyType instead of an item tip.
        UIGameItemData item = Item.CreateGameItemData(needItem.m_vecRequireItemId[0]);
        if (item.pItem != null)
        {
            GameTipItem itemForm = MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
            itemForm.SetItem(item.pItem, (byte)ItemOperateInvoker.Type.NONE, true);
        }
        else
        {
            GameTipMoney moneyForm = MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
            moneyForm.SetMoney(item.currencyType);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are dropped while inactive, so a list arriving after close does not trigger a
        // redraw.
        if (!gameObject.activeSelf)
            return;

        if (args.Type == MPETypes.GET_TREASURE_SUCC)
        {
            Dirty(true);
        }
    }
}
