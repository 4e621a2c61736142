/*
 * Runs a two-tab social window: a recent-contacts list in lastGrid and a collapsible list of
 * friend groups in leftGrid, where each group slot holds its own nested grid of friends. Choosing
 * a row in either list stores it in selectData. That one field then drives the right-hand header
 * (name, last-online text, intimacy hearts), the whisper history in mainChatMsgGrid, and the
 * target of outgoing whispers. Group slots send their nested selections back here through the
 * static Instance, so this Awake must run before any slot's Awake. Event callbacks rebuild only
 * the tab whose toggle is on, and red-hint events switch the unread markers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

/// <summary>
/// Kind of row in the group list. FriendGroupSlot picks its label format and buttons from it, and
/// OnFriendGroupChange opens the group form for CreateBtn.
/// </summary>
public enum Friend_LeftType
{
    MyFriend = 0,
    OtherGroup = 1,
    Black = 2,
    CreateBtn = 3,
}

public class FriendForm : TableForm
{
    /// <summary>
    /// Set in Awake. FriendGroupSlot reads it when it subscribes its nested grid.
    /// </summary>
    public static FriendForm Instance;
    public UIItemGrid leftGrid;
    [HideInInspector]
    public FriendGroupSlot[] allItemInfo;
    /// <summary>
    /// Group slot last selected, cleared on each open.
    /// </summary>
    FriendGroupSlot curTypeSlot;
    /// <summary>
    /// Current row: a SocialItemData for a player, the SysItemData at the top of the recent list,
    /// or null for nothing selected.
    /// </summary>
    UIItemData selectData;
    /// <summary>
    /// Reused list, cleared and refilled by PrepareFriendIngoreData in this order: groups in
    /// reverse of _groupList, then the blacklist entry, then the create button.
    /// </summary>
    public List<UIItemData> leftDataStruct = new List<UIItemData>();
    public UILabel lbl_curPlayerName;
    /// <summary>
    /// ShowRightInfo and its clearing loop address indices 0 to 4.
    /// </summary>
    public UISprite[] intimacyStars;
    public UILabel intimacylvl;
    public UILabel lbl_lastOnlineTime;
    /// <summary>
    /// togs[0] is the recent tab and togs[1] the group tab. Their values decide which list
    /// OnMPEventHandler rebuilds.
    /// </summary>
    public UIToggle[] togs;
    public GameObject applyfriendRedHint;
    public GameObject chatfriendRedHint;
    public GameObject go_Normal;
    public GameObject go_Last;
    public UIItemGrid lastGrid;
    public UIItemGrid m_GridFaceExpression;
    public UIFaceExpression m_FaceExpression;
    public GameObject m_FacePanel;
    public FriendSlot[] lastItemInfo;
    public UIScrollView mainChatMsgScoll;
    public UIItemGrid mainChatMsgGrid;
    public SocialItemData data;
    public UIInput m_input_chat;
    [HideInInspector]
    public string mRealWhisperSendString;
    [HideInInspector]
    public string mInsertItemString;   
    FriendSlot fs;
    /// <summary>
    /// Shares the chat grid's list and is refilled in place by ShowMsg.
    /// </summary>
    public List<UIItemData> ls = new List<UIItemData>();
    /// <summary>
    /// Appends the symbol string only while the total stays strictly below the limit, which OnOpen
    /// sets to 80. For example, 78 characters plus a 3-character symbol makes 81, so nothing is
    /// added.
    /// </summary>
    private void OnSelectFaceExpression(UIItemSlot slot)
    {
        if (slot == null)
        {
            return;
        }
        FaceExpressionItemData faceExpressionInfo = slot.GetItemData<FaceExpressionItemData>();
        if (m_input_chat != null)
        {
            string faceExpressionSymbolString = faceExpressionInfo.uiFaceExpression.GetFaceExpressionSymbolStringFromSpriteName(faceExpressionInfo.spriteName);
            if (m_input_chat.value.Length + faceExpressionSymbolString.Length < m_input_chat.characterLimit)
            {
                m_input_chat.value += faceExpressionSymbolString;
            }
        }
    }

    /// <summary>
    /// Repositions the rebuilt rows, then scrolls back to the start.
    /// </summary>
    private void ResetLastGridView()
    {
        lastGrid.Reposition();
        lastGrid.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// The group view and the recent view are shown one at a time.
    /// </summary>
    private void ShowNormalUI(bool isShow)
    {
        go_Normal.SetActive(isShow);
        go_Last.SetActive(!isShow);
    }

    /// <summary>
    /// Opens on the recent tab with nothing selected. The red-hint handler added here is removed in
    /// OnClose, so each open/close pair leaves no subscription behind.
    /// </summary>
    protected override void OnOpen()
    {
        lastGrid.AutoSelect = true;
        leftGrid.AutoSelect = true;

        curTypeSlot = null;
        selectData = null;
        base.OnOpen();
        OnClickLastTog();
        MPEventManager.Instance.onMPRedHintEvent += new MPEventManager.OnEventHandler(OnMPRedEventHandler);
        ShowApplyRedHint();
        ShowChatRedHint();
        // OnSelectFaceExpression checks against this same limit.
        m_input_chat.characterLimit = 80;
    }

    protected override void OnClose()
    {
        base.OnClose();
        MPEventManager.Instance.onMPRedHintEvent -= new MPEventManager.OnEventHandler(OnMPRedEventHandler);
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_FRIEND_FORM;
    }
    /// <summary>
    /// Registers Instance and the selection handlers, hides the face panel, and fills the
    /// expression grid from the atlas.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        leftGrid._OnSelect += new ZalleVik.UIItemGrid.OnSelect(OnFriendGroupChange);
        lastGrid._OnSelect += new ZalleVik.UIItemGrid.OnSelect(OnFriendItemChange);

        NGUITools.SetActive(m_FacePanel, false);
        m_GridFaceExpression._OnSelect += new ZalleVik.UIItemGrid.OnSelect(OnSelectFaceExpression);
        if (m_FaceExpression != null)
        {
            UIAtlas atlas = m_FaceExpression.atlas;
            int nNum = atlas.spriteList.Count;
            List<UIItemData> listData = new List<UIItemData>();
            for (int i = 0; i < nNum; ++i)
            {
                FaceExpressionItemData faceExpressionItemData = new FaceExpressionItemData();
                faceExpressionItemData.uiFaceExpression = m_FaceExpression;
                faceExpressionItemData.spriteName = atlas.spriteList[i].name;
                // 找表情，不是图片
                if (faceExpressionItemData.spriteName[0] == 'f')
                {
                    listData.Add(faceExpressionItemData);
                }
            }
            m_GridFaceExpression.DataProvider = listData;
        }
        else
        {
            // Without a face-expression component, the picker grid gets no data.
            m_GridFaceExpression.DataProvider = null;
        }
    }

    /// <summary>
    /// Rebuilds lastGrid's list in place. It drops the hero and any ignored player, optionally
    /// sorts with SocialItemData.CompareItem, then inserts one SysItemData at index 0 after
    /// sorting, so the system row always stays first. It also resets the header to the system-row
    /// text.
    /// </summary>
    void PrepareRecentContant(bool needSort = false)
    {
        intimacylvl.gameObject.SetActive(false);
        lbl_lastOnlineTime.text = string.Empty;
        lbl_curPlayerName.text = DataManager.GetStringLangById(98314005u);
        List<UIItemData> socialData = lastGrid.DataProvider;
        if (lastGrid.DataProvider == null)
        {
            socialData = new List<UIItemData>();
        }
        // Clears the grid's own list when it has one, so old rows are gone before the
        // reassignment.
        socialData.Clear();
        for (int i = 0; i < Hero.MyHero.m_Social._RecentContactList.Count; ++i)
        {
            SocialItemData social = Hero.MyHero.m_Social._RecentContactList[i] as SocialItemData;
            if (social.m_socialGuid == Hero.MyHero.GuidLow || Hero.MyHero.m_Social.GetIgnoreItem(social.m_socialGuid) != null)
            {
                continue;
            }
            socialData.Add(social);
        }
        if (needSort)
        {
            socialData.Sort(SocialItemData.CompareItem);
        }
        SysItemData sys = new SysItemData();
        socialData.Insert(0, sys);
        lastGrid.DataProvider = socialData;
    }

    // 点击最近联系人团体
    public void OnClickLastTog()
    {
        // The toggle is set first so that event refreshes in OnMPEventHandler target this tab. A
        // sorted rebuild is followed by a scroll reset.
        togs[0].value = true;
        ShowNormalUI(false);
        PrepareRecentContant(true);
        ResetLastGridView();
    }

    // 点击好友分组
    void OnClickNoramlTog()
    {
        togs[1].value = true;
        // No scroll reset here; ResetScView runs when a group is later selected.
        ShowNormalUI(true);
        PrepareFriendIngoreData(true);
    }

    // 显示最近联系人数据
    public void ShowRecentContant(SocialItemData socialData)
    {
        // 选中最近联系人
        togs[0].value = true;
        // The list is rebuilt before the selection, so the row for socialData exists in the new
        // list.
        ShowNormalUI(false);
        PrepareRecentContant(true);

        // 判断当前所选的玩家是否来自跳转
        lastGrid.SelectItemSlotWithData(socialData, true);
    }

    protected override void OnReset()
    {
        base.OnReset();
    }
    // 显示右边信息
    public void ShowRightInfo()
    {
        if (selectData != null)
        {
            SocialItemData data = selectData as SocialItemData;
            if (data != null)
            {
                if (!data.m_isOnline)
                {
                    DateTime sour = UnityHelper.ConvertIntDatetime(data.m_lastOnlineTime);
                    lbl_lastOnlineTime.text = DateStringFromNow(sour);
                }
                else
                {
                    lbl_lastOnlineTime.text = string.Empty;
                }
                lbl_curPlayerName.text = string.Format(DataManager.GetStringLangById(98335148u), data.m_strName);
                intimacylvl.gameObject.SetActive(true);
                SocialItemData sdata = Hero.MyHero.m_Social.GetFriendItem(data.m_socialGuid);
                if (sdata != null)
                {
                    intimacylvl.text = string.Format(DataManager.GetStringLangById(520000580u), sdata.m_intimacy);
                    // The first star hearts are full and the rest up to five are empty. For
                    // example, star 3 fills 0–2 and empties 3–4.
                    int star = Social_Game.GetIntimacyStar((int)sdata.m_intimacy);
                    for (int i = 0; i < star; ++i)
                    {
                        NGUITools.SetActive(intimacyStars[i].gameObject, true);
                        intimacyStars[i].spriteName = "heart";
                    }
                    for (int i = star; i < 5; ++i)
                    {
                        NGUITools.SetActive(intimacyStars[i].gameObject, true);
                        intimacyStars[i].spriteName = "heart2";
                    }
                }
                else
                {
                    intimacylvl.text = DataManager.GetStringLangById(520000579u);
                    for (int i = 0; i < intimacyStars.Length; ++i)
                    {
                        NGUITools.SetActive(intimacyStars[i].gameObject, false);
                    }
                }
            }
            else
            {
                SysItemData sysData = selectData as SysItemData;
                if (sysData != null)
                {
                    intimacylvl.gameObject.SetActive(false);
                    lbl_lastOnlineTime.text = string.Empty;
                    lbl_curPlayerName.text = DataManager.GetStringLangById(98314005u);
                }
            }
        }
        else
        {
            lbl_curPlayerName.text = string.Empty;
            intimacylvl.text = string.Empty;
            for (int i = 0; i < 5; ++i)
            {
                NGUITools.SetActive(intimacyStars[i].gameObject, false);
            }
        }
    }

    /// <summary>
    /// Buckets the time elapsed from dt to server time. Over 60 days gives the short date; 30 to 60
    /// days gives whole months, with the cast done before dividing by 30; 1 to 30 days gives whole
    /// days; at least an hour gives hours; otherwise minutes. For example, 45.5 days becomes 45,
    /// and 45/30 gives 1 month, while exactly 60 days gives 2.
    /// </summary>
    public string DateStringFromNow(DateTime dt)
    {
        TimeSpan ts = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime) - dt;

        if (ts.TotalDays > 60)
        {
            return dt.ToShortDateString();
        }
        else if (ts.TotalDays >= 30)
        {
            return string.Format(DataManager.GetStringLangById(510001313u), (uint)ts.TotalDays / 30);
        }
        else if (ts.TotalDays >= 1)
        {
            return string.Format(DataManager.GetStringLangById(510001314u), (int)Math.Floor(ts.TotalDays));
        }
        else if (ts.TotalHours >= 1)
        {
            return string.Format(DataManager.GetStringLangById(510001315u), (int)Math.Floor(ts.TotalHours));
        }
        return string.Format(DataManager.GetStringLangById(510001316u), (int)Math.Floor(ts.TotalMinutes));
    }

    /// <summary>
    /// 刷新右边聊天记录
    /// </summary>
    public void ShowMsg()
    {
        // Takes the chat grid's current list and clears it in place.
        ls = mainChatMsgGrid.DataProvider;
        if (ls == null)
        {
            ls = new List<UIItemData>();
        }
        ls.Clear();
        SocialItemData socialinfo = selectData as SocialItemData;
        if (socialinfo != null)
        {

            // Chat cache channel 2 is the same one OnFriendItemChange fills with offline messages
            // and OnMPEventHandler listens for. Only messages whose low 32-bit to or from guid
            // matches the selected player are kept, each with m_hasRed set.
            List<UIItemData> data = ServerDataCache.Instance._chatCache.GetCacheItemList(2);
            for (int i = 0; i < data.Count; ++i)
            {
                ChatMsgItem msg = data[i] as ChatMsgItem;
                if (socialinfo.m_socialGuid == (uint)msg.toGuid || socialinfo.m_socialGuid == (uint)msg.fromGuid)
                {
                    msg.m_hasRed = true;
                    ls.Add(msg);
                }
            }
            RedHintPointMgr.HasWhisperMsgRedTip();
        }
        else
        {
            SysItemData sysinfo = selectData as SysItemData;
            if (sysinfo != null)
            {
                // For the system row, the history shows the auction handler's trade list instead.
                ls.AddRange(GameSession.Instance.m_AuctionHandler.tradelst);
                RedHintPointMgr.GetLogRedPoint();

            }
        }

        mainChatMsgGrid.DataProvider = ls;
        // WaitForTripleFrame finishes the layout three frames later.
        StartCoroutine(WaitForTripleFrame());

    }

    /// <summary>
    /// 发送聊天信息
    /// </summary>
    public void OnClickSendMsg()
    {
        if (m_input_chat.value == string.Empty)
            return;

        // Input of the form "play <name> <volume>" plays a sound instead of sending anything.
        // Input whose volume is not a number is sent as ordinary text.
        string[] msgs = m_input_chat.value.Split(' ');
        float volume;
        if (msgs != null && msgs.Length == 3 && msgs[0] == "play" && msgs[1].Length > 1 && msgs[2].Length > 0 && float.TryParse(msgs[2], out volume))
        {
            AudioController.Play(msgs[1], volume);
            return;
        }
        // Merges the input into mRealWhisperSendString. If the stored text, once stripped, differs
        // from the input, the stripped text is removed from the input and the rest is appended; if
        // nothing is stored, the input is taken whole; if they match, the stored text is sent
        // unchanged. For example, stored text that strips to "ab" with input "abc" appends "c".
        if (!string.IsNullOrEmpty(mRealWhisperSendString) && !string.Equals(NGUIText.StripSymbols(mRealWhisperSendString), m_input_chat.value))
        {
            string append = m_input_chat.value.Replace(NGUIText.StripSymbols(mRealWhisperSendString), string.Empty);
            mRealWhisperSendString += append;
        }
        else if (string.IsNullOrEmpty(mRealWhisperSendString))
        {
            mRealWhisperSendString += m_input_chat.value;
        }
        SendChatMessage(mRealWhisperSendString);
        // All three buffers are emptied after sending, so the next message starts fresh.
        m_input_chat.value = string.Empty;
        mInsertItemString = string.Empty;
        mRealWhisperSendString = string.Empty;
    }

    /// <summary>
    /// Sends only when content is non-empty and a player, not the system row, is selected;
    /// otherwise it does nothing.
    /// </summary>
    public void SendChatMessage(string content)
    {
        SocialItemData item = selectData as SocialItemData;
        if (string.IsNullOrEmpty(content) || item == null)
            return;
        GameSession.Instance.m_ChatSocialHandler.SendChatMessage(ChatDef.MessageType.tWhisper, item.m_socialGuid, content);
    }
    /// <summary>
    /// Waits three end-of-frame points, then repositions. It scrolls to the bottom when the content
    /// is at least as tall as the view, and otherwise resets to the top.
    /// </summary>
    IEnumerator WaitForTripleFrame()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        mainChatMsgGrid.Reposition();
        mainChatMsgScoll.CalculateEnable();
        if (mainChatMsgScoll.bounds.size.y >= mainChatMsgScoll.panel.GetViewSize().y)
            mainChatMsgScoll.SetDragAmount(0, 1, false);
        else
            mainChatMsgScoll.ResetPosition();
    }

    /// <summary>
    /// Builds the group-list data. It ensures a group with id 0 exists, and adding one changes the
    /// hero's group list for later calls. Each group then gets its non-ignored friends with total
    /// and online counts, followed by a blacklist entry from the ignore list and finally the
    /// create-button entry. Nothing changes when m_Social is null.
    /// </summary>
    void PrepareFriendIngoreData(bool needSort = false)
    {
        if (Hero.MyHero.m_Social == null)
            return;
        leftDataStruct.Clear();
        bool found = false;
        for (int i = 0; i < Hero.MyHero.m_Social._groupList.Count; ++i)
        {
            SocialGroupItemData groupData = Hero.MyHero.m_Social._groupList[i] as SocialGroupItemData;
            if (groupData.groupid == 0)
            {
                found = true;
                break;
            }
        }
        if (!found)
        {
            SocialGroupItemData sgd = new SocialGroupItemData();
            sgd.groupid = 0;
            sgd.groupname = DataManager.GetStringLangById(98322009u);
            Hero.MyHero.m_Social._groupList.Add(sgd);
        }
        // Walks backward, so a group 0 appended just above comes first in the list.
        for (int i = Hero.MyHero.m_Social._groupList.Count - 1; i >= 0; --i)
        {
            FriendGroupItemData gi = new FriendGroupItemData();
            SocialGroupItemData groupData = Hero.MyHero.m_Social._groupList[i] as SocialGroupItemData;
            gi.groupId = groupData.groupid;
            gi.name = groupData.groupname;
            // Group 0 becomes MyFriend, whose label also shows the friend cap.
            if (groupData.groupid == 0)
            {
                gi.type = Friend_LeftType.MyFriend;
            }
            else
            {
                gi.type = Friend_LeftType.OtherGroup;
            }
            List<UIItemData> dataList = new List<UIItemData>();

            for (int j = 0; j < Hero.MyHero.m_Social._FriendList.Count; ++j)
            {
                SocialItemData social = Hero.MyHero.m_Social._FriendList[j] as SocialItemData;

                if (social.m_groupId != groupData.groupid || Hero.MyHero.m_Social.GetIgnoreItem(social.m_socialGuid) != null)
                    continue;
                dataList.Add(social);
            }
            if (needSort)
            {
                dataList.Sort(SocialItemData.CompareItem);
            }
            gi.gridList = dataList;
            gi.allCount = (uint)dataList.Count;
            uint onlineNum = 0;
            foreach (SocialItemData social in dataList)
            {
                if (!social.m_isOnline)
                    continue;
                ++onlineNum;
            }
            gi.onlineCount = onlineNum;
            leftDataStruct.Add(gi);
        }
        FriendGroupItemData blackGI = new FriendGroupItemData();
        blackGI.type = Friend_LeftType.Black;
        blackGI.name = DataManager.GetStringLangById(98322010u);
        // Ignored players live only under this entry, because the group loop skips them.
        List<UIItemData> blackDataList = new List<UIItemData>(Hero.MyHero.m_Social._IgnoreList.ToArray());
        if (needSort)
        {
            blackDataList.Sort(SocialItemData.CompareItem);
        }
        blackGI.gridList = blackDataList;
        blackGI.allCount = (uint)blackDataList.Count;
        uint blackOnlineNum = 0;
        foreach (SocialItemData black in blackDataList)
        {
            if (!black.m_isOnline)
                continue;
            ++blackOnlineNum;
        }
        blackGI.onlineCount = blackOnlineNum;
        leftDataStruct.Add(blackGI);
        FriendGroupItemData cbgi = new FriendGroupItemData();
        cbgi.type = Friend_LeftType.CreateBtn;
        cbgi.name = DataManager.GetStringLangById(98322011u);
        leftDataStruct.Add(cbgi);
        leftGrid.DataProvider = leftDataStruct;
    }

    void OnClickAddBtn()
    {
        // Pushes the friend recommendation form.
        FriendRecommandForm recielfrom = (FriendRecommandForm)MainUILayer.Instance.PushForm("FriendRecommandForm");
    }

    void ShowApplyRedHint()
    {
        applyfriendRedHint.SetActive(RedHintPointMgr.GetRedHintFlags(MPETypes.HasApplyFriendRedTip));
    }

    void ShowChatRedHint()
    {
        // Lit when any of the three flags is set. OnMPRedEventHandler re-checks on exactly those
        // three event types.
        chatfriendRedHint.SetActive(RedHintPointMgr.GetRedHintFlags(MPETypes.HasWhisperMsgRedTip)
            || RedHintPointMgr.GetRedHintFlags(MPETypes.RED_HINT_BEGIN)
            || RedHintPointMgr.GetRedHintFlags(MPETypes.HasWhisperMsgRedTipSys));
    }
    /// <summary>
    /// Subscribed only between OnOpen and OnClose.
    /// </summary>
    protected void OnMPRedEventHandler(MPEventArgs args)
    {
        if (args.Type == MPETypes.HasApplyFriendRedTip)
            ShowApplyRedHint();
        if (args.Type == MPETypes.HasWhisperMsgRedTip || args.Type == MPETypes.RED_HINT_BEGIN || args.Type == MPETypes.HasWhisperMsgRedTipSys)
            ShowChatRedHint();
    }

    /// <summary>
    /// Ignored while inactive. New channel-2 whispers refresh the history. Group and friend updates
    /// rebuild the group list only while its tab is on, and recent-contact and system updates
    /// rebuild the recent list only while that tab is on. A character update refreshes whichever
    /// tab is active, and these rebuilds keep the current order without sorting.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeInHierarchy)
            return;
        if (args.Type == MPETypes.ADD_NEW_WHISPER && (int)args.UID == 2)
        {
            ShowMsg();
        }
        if (args.Type == MPETypes.NEW_GROUP_UPDATE
            || args.Type == MPETypes.SOCIAL_REFRESH_FRIEND
            || args.Type == MPETypes.SOCIAL_CHARACTER_UPDATE)
        {
            if (togs[1].value)
            {
                PrepareFriendIngoreData(false);
            }
        }
        if (args.Type == MPETypes.SOCIAL_REFRESH_RECENTCONTACT
            || args.Type == MPETypes.SOCIAL_CHARACTER_UPDATE
             || args.Type == MPETypes.Sys_Update)
        {
            if (togs[0].value)
            {
                PrepareRecentContant(false);
            }
        }
        if (args.Type == MPETypes.SOCIAL_CHARACTER_INTIMACY_UPDATE)
        {
            ShowRightInfo();
        }
    }

    /// <summary>
    /// Works like an accordion: it collapses every other group's nested grid, then toggles the
    /// chosen one. On opening, it clicks the nested row at FriendGroupSlot.ind, or 0 when ind is
    /// -1, so a player is selected at once. An empty group opens with no selection.
    /// </summary>
    public void OnFriendGroupChange(UIItemSlot selected)
    {
        if (!gameObject.activeInHierarchy)
            return;
        if (selected != null)
        {
            curTypeSlot = selected as FriendGroupSlot;
            FriendGroupItemData data = curTypeSlot.GetItemData<FriendGroupItemData>();
            // The create button opens the group form and still falls through to the expand and
            // collapse steps.
            if (data.type == Friend_LeftType.CreateBtn)
            {
                FriendChangeGroupForm formMail = MainUILayer.Instance.PushForm("FriendChangeGroupForm") as FriendChangeGroupForm;
            }
            allItemInfo = leftGrid.GetComponentsInChildren<FriendGroupSlot>(true);
            // The other groups collapse only when the selected slot's object is active.
            if (allItemInfo.Length > 0 && allItemInfo[selected.nIndex].gameObject.activeSelf)
            {
                for (int i = 0; i < allItemInfo.Length; i++)
                {
                    if (i != selected.nIndex)
                    {
                        allItemInfo[i].grid.gameObject.SetActive(false);
                        allItemInfo[i].openFlag.SetActive(false);
                    }
                }
            }
            if (!curTypeSlot.grid.gameObject.activeSelf)
            {
                curTypeSlot.grid.gameObject.SetActive(true);
                UIItemSlot[] slotlist = curTypeSlot.grid.GetComponentsInChildren<UIItemSlot>();
                int index = 0;
                if (FriendGroupSlot.ind != -1)
                {
                    index = FriendGroupSlot.ind;
                }
                if (curTypeSlot.grid.DataProvider.Count > 0)
                {
                    // Clamps to the last row. For example, ind 5 with 3 rows selects index 2.
                    if (index > curTypeSlot.grid.DataProvider.Count - 1)
                    {
                        index = curTypeSlot.grid.DataProvider.Count - 1;
                    }
                    slotlist[index].OnClickItem();
                    curTypeSlot.openFlag.SetActive(true);
                }
            }
            else
            {
                curTypeSlot.grid.gameObject.SetActive(false);
                curTypeSlot.openFlag.SetActive(false);
            }

            ResetScView();
        }
        else
        {

            curTypeSlot = null;
        }
    }

    /// <summary>
    /// Handles selection from lastGrid and every group's nested grid. For a player, it copies any
    /// offline messages into chat cache channel 2 before rebuilding the history, so they appear in
    /// it. The gang id uses the hero's server id when the player has a gang. A null selection
    /// clears the header and history.
    /// </summary>
    public void OnFriendItemChange(UIItemSlot selected)
    {
        if (!gameObject.activeInHierarchy)
            return;
        if (selected != null)
        {
            // Set before any branch so that ShowRightInfo and ShowMsg read the new choice.
            selectData = selected.GetItemData<UIItemData>();
            SocialItemData data = selected.GetItemData<SocialItemData>();
            if (data != null)
            {
                ShowRightInfo();
                FriendSlot slot = selected as FriendSlot;
                if (data.m_hasChatOffline)
                {
                    GlobalGangId gangid = null;
                    if (data.m_gangId != 0)
                    {
                        gangid = new GlobalGangId();
                        gangid._gsId = Hero.MyHero.m_globalGangId._gsId;
                        gangid._gangId = data.m_gangId;
                    }

                    for (int i = 0; i < data.m_chatOfflines.Count; ++i)
                    {
                        ChatMsgItem chat = ChatCache.CreateChatMsgItem(2, data.m_strName, ObjectDef.MAKE_GUID((Int32)EntityType.EntityType_Player, data.m_socialGuid)
                        , data.m_chatOfflines[i], Hero.MyHero.Guid, (int)data.m_vip, gangid, data.m_class, data.m_level);
                        chat.m_hasRed = true;
                        ServerDataCache.Instance._chatCache.AddChatCache(chat);
                    }
                    slot.SetHasRead();
                    //红色提示
                    RedHintPointMgr.HasOfflineChatRedTip();
                }
                ShowMsg();
                fs = selected as FriendSlot;
                if (fs.red_hint != null)
                {
                    fs.red_hint.gameObject.SetActive(false);
                }
                Dirty(true);
            }
            else
            {
                SysItemData data1 = selected.GetItemData<SysItemData>();
                if (selectData != null)
                {
                    ShowRightInfo();
                    FriendSlot slot = selected as FriendSlot;
                    slot.SetHasRead();
                    ShowMsg();
                    Dirty(true);
                }
            }
        }
        else
        {
            selectData = null;
            ShowRightInfo();
            ShowMsg();
        }
    }

    /// <summary>
    /// Snaps to the top when the remembered nested index is -1 or 0; otherwise it only clamps
    /// within bounds instead of jumping back.
    /// </summary>
    void ResetScView()
    {
        leftGrid.Reposition();
        if (FriendGroupSlot.ind == -1 || FriendGroupSlot.ind == 0)
        {
            leftGrid.GetComponent<UIScrollView>().ResetPosition();
        }
        else
        {
            leftGrid.GetComponent<UIScrollView>().RestrictWithinBounds(false);
        }
    }
    void OnClickShowAttr()
    {
        SocialItemData socialinfo = selectData as SocialItemData;
        // With no player selected, the request uses the hero's own low guid.
        GameSession.Instance.m_CharacterHandler.SendCheckOtherPlayer(socialinfo != null ? socialinfo.m_socialGuid : Hero.MyHero.GuidLow);
    }


    /// <summary>
    /// Compares only the low 32 bits of fromGuid with the selected player's guid, and returns false
    /// when no player is selected.
    /// </summary>
    public bool CheckWhisper(ulong fromGuid)
    {
        SocialItemData socialinfo = selectData as SocialItemData;
        if (socialinfo != null && socialinfo.m_socialGuid == (uint)fromGuid)
        {
            return true;
        }
        return false;
    }
    void OnClickInsert()
    {
        // OnCloseFacePanel hides the same panel.
        NGUITools.SetActive(m_FacePanel, true);
    }

    void OnCloseFacePanel()
    {
        NGUITools.SetActive(m_FacePanel, false);
    }
}
