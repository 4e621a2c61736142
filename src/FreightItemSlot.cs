/*
 * Shows one gang freight order in a list slot: the needed item, the hero's held count against the
 * required count, and help and fill buttons. A state of 0 marks an open order; any other value
 * shows the finished mark. Help posts a gang chat message and stamps the order id's time in the
 * gang handler's shared m_LastHelpTime. For 60 seconds afterwards, ShowTime runs each second to
 * show a countdown and then calls Dirty(true). Fill opens an item guide when the hero is short, or
 * sends a fill request for their own or another member's order.
 */
using System;
using static Hero;
using ZalleVik;
using UnityEngine;

public class FreightData : UIItemData
{
    /// <summary>
    /// Order id, used as the key in m_LastHelpTime and in the fill requests.
    /// </summary>
    public uint id;
    public uint itemid;
    /// <summary>
    /// Overwritten on every reset with the hero's bag count of itemid.
    /// </summary>
    public uint num;
    public uint maxNum;
    public uint state;
    public bool bSelf;
}

public class FreightItemSlot : UIItemSlot
{
    public UISprite icon;
    public UISprite iconQunlity;
    public UILabel lblName;
    public UILabel lblNum;
    public UIButton btnhelp;
    public UIButton btnFill;
    public UISprite iconFinish;

    private FreightData data;

    void Start()
    {

    }

    void OnDestroy()
    {

    }

    protected override void OnReset()
    {
        base.OnReset();

        data = GetItemData<FreightData>();

        if (data == null)
        {
            return;
        }

        DataManager.GetItemIconPath(data.itemid, icon);
        DataManager.GetItemQualitySprite(data.itemid, iconQunlity);
        lblName.text = DataManager.GetItemName(data.itemid);
        data.num = Hero.MyHero.GetItemStorage().GetItemCount(data.itemid, false);

        bool bShow = (data.state == 0) ? true : false;
        // Open orders show the held count against maxNum; finished orders pass maxNum for both.
        UnityHelper.SetText(lblNum, data.maxNum, bShow ? data.num : data.maxNum);

        // The help button only appears on the hero's own open orders once m_numFill reaches 5; in
        // every other case it is hidden.
        if (data.bSelf && GameSession.Instance.m_GangHandler.m_numFill >= 5)
        {
            btnhelp.gameObject.SetActive(bShow);
            if (bShow)
            {
                float time;
                if (GameSession.Instance.m_GangHandler.m_LastHelpTime.TryGetValue(data.id, out time))
                {
                    //还在CD时间，需要显示CD时间条
                    if (Time.time - time < 60.0f)
                    {
                        // CancelInvoke first keeps repeated resets from stacking timers. The early
                        // return leaves btnFill and iconFinish as they were.
                        CancelInvoke();
                        InvokeRepeating("ShowTime", 0, 1.0f);
                        return;
                    }
                    UnityHelper.ShowOrHideBtn(btnhelp, true, DataManager.GetStringLangById(510000830), "AnNiu(Da)");
                }
                else
                {
                    UnityHelper.ShowOrHideBtn(btnhelp, true, DataManager.GetStringLangById(510000830), "AnNiu(Da)");
                }
            }
        }
        else
        {
            btnhelp.gameObject.SetActive(false);
        }

        btnFill.gameObject.SetActive(bShow);
        iconFinish.gameObject.SetActive(!bShow);
    }

    private void ShowTime()
    {
        float time;
        if (GameSession.Instance.m_GangHandler.m_LastHelpTime.TryGetValue(data.id, out time))
        {
            // The cast truncates toward zero. A stamp at 100.0 with Time.time at 130.4 gives
            // (int)29.6 = 29, shown as "29S"; "0S" lasts until the remainder reaches -1.
            int sec = (int)(time + 60.0f - Time.time);
            if (sec < 0)
            {
                CancelInvoke();
                // The cooldown is over, so the timer stops and Dirty(true) is called, letting
                // OnReset restore the normal help button.
                Dirty(true);
                return;
            }

            string str = string.Format("{0}S", sec);
            UnityHelper.ShowOrHideBtn(btnhelp, true, str, "AnNiu_2");
        }
        else
        {
            CancelInvoke();
            Dirty(true);
        }
    }

    private void OnClickHelp()
    {
        float time;
        if (GameSession.Instance.m_GangHandler.m_LastHelpTime.TryGetValue(data.id, out time))
        {
            // Clicks within 60 seconds of the last help, boundary included, are ignored.
            if (Time.time - time <= 60.0f)
            {
                return;
            }
        }

        // Builds the link text from the hero's Guid and the order id; it is passed into the chat
        // string below.
        string itemLink = "genggoods_" + MyHero.Guid + "_" + data.id;
        string content = string.Format(DataManager.GetStringLangById(98307001), data.maxNum, lblName.text, itemLink, "FFFF7F", DataManager.GetStringLangById(510000832));

        GameSession.Instance.m_ChatSocialHandler.SendChatMessage(ChatDef.MessageType.tGang, 0, content);

        //记录上次点击帮助按钮的时间
        GameSession.Instance.m_GangHandler.m_LastHelpTime[data.id] = Time.time;

        // The new stamp makes the next reset enter the countdown branch.
        Dirty(true);
    }

    private void OnClickFill()
    {
        // Below the required count, the click opens the item guide for the needed item; otherwise
        // it sends a fill for the hero's own order or for another member's.
        if (data.num < data.maxNum)
        {
            ItemGuideView form = (MainUILayer.Instance.PushForm("ItemGuideView") as ItemGuideView);
            form.Show(data.itemid);
        }
        else
        {
            if (data.bSelf)
            {
                GameSession.Instance.m_GangHandler.SendGangGoodsFill(data.id);
            }
            else
            {
                GameSession.Instance.m_GangHandler.SendGangGoodsFillOther(data.id);
            }
        }
    }

    private void OnClickIcon()
    {
        // Like the fill button, a shortfall opens the item guide. Only a fully stocked order shows
        // the item tip, built from a one-count item.
        if (data.num < data.maxNum)
        {
            ItemGuideView form = (MainUILayer.Instance.PushForm("ItemGuideView") as ItemGuideView);
            form.Show(data.itemid);
            return;
        }

        GameTipItem form1 = (MainUILayer.Instance.PushForm("GameTips") as GameTipItem);
        UIGameItemData uiGameData = Item.CreateGameItemData(data.itemid, 1);

        form1.SetItem(uiGameData.pItem, 7, true);
    }

    private void OnClickCom()
    {

    }

}
