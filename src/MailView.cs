/*
 * Runs the mail window. It lists received mail, shows the chosen mail's text and attachments,
 * collects money and items, deletes mail, and composes outgoing mail with up to five bag items
 * attached. It also keeps a recent-contacts and friend-group panel. The fields m_mainType and
 * m_subType hold the view state: click handlers set them and call Dirty(true), and OnReset reads
 * them to show or hide panels. Server replies arrive in OnMPEventHandler, which refreshes grids,
 * shows mail content, or claims attachments while a collect-all walk runs. OnOpen adds grid
 * handlers and OnClose removes the same ones, so the two must stay paired.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using ZalleVik;

public class MailView : TableForm 
{
    /// <summary>
    /// Set in Awake to the most recently awoken instance; the event handler reaches the attachment
    /// grid and ShowMailContent through it.
    /// </summary>
    public static MailView mInstance;
    public UIItemGrid MailGrid;
    public GameObject GBGetMail;
    public GameObject GBSendMail;
    public UILabel lblSenderName;
    public UILabel lblGetMailSubject;
    public UILabel lblGetMailContent;
    public UILabel lblMailNum;
    public UILabel lblSendToUser;
    public UILabel lblMailSubject;
    public UILabel lblMailContent;
    public GameObject gbBag;
    public UIItemGrid gridBag;
    public UIInput inputSendNum;
    public UIToggle bagFirstTog;
    public UILabel itemEquipNum;
    public UILabel itemPropertyNum;
    public UILabel itemOtherNum;
    public GameObject GBFriend;
    public UIItemGrid FriendGrid;
    public UIItemGrid GridAttachGet;
    public List<UIItemData> _FriendList = new List<UIItemData>();
    /// <summary>
    /// The mail list entry picked in MailGrid. It is null until a mail is picked and again after a
    /// delete; reply, reward and delete all check it.
    /// </summary>
    public MailDef.MailListInfo selectMail;
    /// <summary>
    /// The grid slot of selectMail. Its icon sprite is swapped on selection, and its attachment
    /// flags are rewritten after attachments are collected.
    /// </summary>
    [HideInInspector] public MailItemSlot selectMailItemslot;
    /// <summary>
    /// Attachments queued for the outgoing mail, one entry per bag slot with the count to send. It
    /// is cleared on open and whenever the bag changes.
    /// </summary>
    public List<UIItemData> m_send_List = new List<UIItemData>();
    public int m_selectAttachIndex;
    public GameObject gbGetAttr;
    public GameObject gbDelMail;
    public UIItemGrid gridSendItem;
    public GameObject gbNoShow;
    public UIToggle toggleFriend;

    public GameObject go_Normal;
    public GameObject go_Last;

    public UIToggle[] togs;

    public UIItemGrid lastGrid;
    public UIItemGrid leftGrid;
    /// <summary>
    /// The contact picked in the recent or friend grids. SendChatMessage whispers to it, and
    /// CheckWhisper compares against it.
    /// </summary>
    private SocialItemData selectData;
    public List<UIItemData> m_bagList = new List<UIItemData>();

    public UILabel lbl_curPlayerName;
    private FriendGroupSlotMail curTypeSlot;
    [HideInInspector] public FriendGroupSlotMail[] allItemInfo;
    public UIInput MaiHeadInput1;
    public UIInput MaiHeadInput2;
    public UIInput MaiHeadInput3;
    /// <summary>
    /// One FriendGroupItemData per social group, rebuilt by PrepareFriendIngoreData and bound to
    /// leftGrid.
    /// </summary>
    public List<UIItemData> leftDataStruct = new List<UIItemData>();
    /// <summary>
    /// True while WatingGetMail runs. During that time, MAIL_RECEIVE claims money and items instead
    /// of displaying the mail.
    /// </summary>
    private bool m_getAllMailStart = false;
    /// <summary>
    /// Chooses which top panel OnReset shows: the received-mail list or the compose panel.
    /// </summary>
    private enum WndMainType
    {
        None = 0,
        GetMail,
        SendMail,
    }
    /// <summary>
    /// In send mode, chooses whether the friend list or the bag listing sits beside the compose
    /// panel.
    /// </summary>
    private enum WndSubType
    {
        None = 0,
        Friend,
        Bag,
    }

  
    private WndMainType m_mainType = WndMainType.None;
    private WndSubType m_subType = WndSubType.None;
    /// <summary>
    /// The bag page last read by ReadBagData. The listing is rebuilt from it whenever the queue or
    /// the bag changes.
    /// </summary>
    private ItemPrototype.PageClass m_pageclass;

    /// <summary>
    /// Hooks the group and contact grids once for the object's lifetime, then opens the
    /// recent-contacts tab with go_Last shown.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mInstance = this;



        leftGrid._OnSelect += new UIItemGrid.OnSelect(OnFriendGroupChange);
        lastGrid._OnSelect += new UIItemGrid.OnSelect(OnFriendItemChange);
        OnClickLastTog();
        ShowNormalUI(false);
        togs[0].value = true;
    }

    protected override void Start()
    {
        base.Start();
    }

    public override bool ReOpen()
    {
        return true;
    }

    /// <summary>
    /// Clears the contact selection, requests the mail list, hooks the mail, bag and attachment
    /// grids, and switches to the received-mail view.
    /// </summary>
    protected override void OnOpen()
    {
        selectData = null;
        curTypeSlot = null;

        // The reply is not awaited. The grid is bound below to whatever list the handler holds
        // now, then bound again when MAIL_REQ_LIST arrives.
        Hero.MyHero.GameServerSession.m_MailHandler.SendRqstMailList();
        MailGrid._OnSelect += new UIItemGrid.OnSelect(OnSelectMail);
        gridBag._OnSelect += new UIItemGrid.OnSelect(OnSelectBagItem);
        OnClickGetMailMenu();

        base.OnOpen();


        // Cleared on each open so MAIL_RECEIVE starts out displaying content rather than claiming
        // it.
        m_getAllMailStart = false;

        gridSendItem._OnSelect += new UIItemGrid.OnSelect(GridAttachSelect);

        lastGrid.AutoSelect = true;
        leftGrid.AutoSelect = true;
        MaiHeadInput1.value = DataManager.GetStringLangById(98335282);
        MaiHeadInput2.value = DataManager.GetStringLangById(98335284);
        MaiHeadInput3.value = DataManager.GetStringLangById(98335285);

        // The grid is given the handler's own maillist object. OnSelectMail relies on this,
        // because it indexes that list with the slot's nIndex.
        MailGrid.DataProvider = Hero.MyHero.GameServerSession.m_MailHandler.maillist;
        // Drops any attachments queued during an earlier opening.
        m_send_List.Clear();

    }

    /// <summary>
    /// Applies the view state. In get mode, it selects slot 0 when nothing is selected; otherwise
    /// it re-clicks the current slot so the selection survives the refresh.
    /// </summary>
    protected override void OnReset()
    {
        if (m_mainType == WndMainType.GetMail)
        {
            GBFriend.SetActive(false);
            gbBag.SetActive(false);
            NGUITools.SetActive(GBSendMail, false);
            MailGrid.gameObject.transform.parent.gameObject.SetActive(true);
            if (MailGrid.SelectItem == null)
            {
                MailGrid.SelectItemSlot(0);
            }
            else
            {
                MailGrid.SelectItem.OnClickItem();
            }
            // For three mails the label reads "(3/50)". The second number is fixed in the code.
            lblMailNum.text = string.Format("({0}/{1})", Hero.MyHero.GameServerSession.m_MailHandler.maillist.Count, 50);
            if (Hero.MyHero.GameServerSession.m_MailHandler.maillist.Count > 0)
            {
                NGUITools.SetActive(GBGetMail, true);
                NGUITools.SetActive(MailGrid.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(GBGetMail, false);
                NGUITools.SetActive(MailGrid.gameObject, false);
            }
            // gbNoShow is shared with the friend and bag views, so its text is set again by
            // whichever view is shown.
            ShowNoMail();
        }
        else if (m_mainType == WndMainType.SendMail)
        {
            NGUITools.SetActive(GBGetMail, false);
            NGUITools.SetActive(GBSendMail, true);
            MailGrid.gameObject.transform.parent.gameObject.SetActive(false);
            // Friend sub-mode scrolls the list back to the top. It lists friends only when
            // toggleFriend is on; otherwise the grid gets an empty list.
            if (m_subType == WndSubType.Friend)
            {
                GBFriend.SetActive(true);
                gbBag.SetActive(false);
                UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(FriendGrid.gameObject);
                if (scrollView != null)
                {
                    scrollView.SetDragAmount(0, 0, false);
                }
                // A new local list is built on each reset, so the grid never keeps the previous
                // friend list object.
                List<UIItemData> _FriendList = new List<UIItemData>();
                if (toggleFriend.value)
                {
                    // ShowNoFriend runs only when the toggle is on. With the toggle off, gbNoShow
                    // keeps the state set by the previous view.
                    ShowNoFriend(Hero.MyHero.m_Social._FriendList.Count, DataManager.GetStringLangById(510000972));
                    foreach (SocialItemData data in Hero.MyHero.m_Social._FriendList)
                    {
                        _FriendList.Add(data);
                    }
                }

                FriendGrid.DataProvider = _FriendList;
                FriendGrid.gameObject.GetComponent<UIScrollView>().ResetPosition();
            }
            else if (m_subType == WndSubType.Bag)
            {
                GBFriend.SetActive(false);
                gbBag.SetActive(true);
                gbNoShow.SetActive(false);
                // OnClicktype1 opens the equipment page and sets bagFirstTog, so entering bag mode
                // always starts on the first page.
                OnClicktype1();
            }
            // The queued attachments are bound again on every send-mode reset.
            gridSendItem.DataProvider = m_send_List;
        }
    }

    /// <summary>
    /// Shows the shared placeholder with the empty-mailbox text when maillist is empty; otherwise
    /// hides it.
    /// </summary>
    private void ShowNoMail()
    {
        if(Hero.MyHero.GameServerSession.m_MailHandler.maillist.Count>0)
        {
            gbNoShow.SetActive(false);
        }
        else
        {
            gbNoShow.SetActive(true);
            gbNoShow.GetComponentInChildren<UILabel>().text = DataManager.GetStringLangById(510000971);
        }
    }
    /// <summary>
    /// Shows the shared placeholder with the given text when friendCount is zero or less; otherwise
    /// hides it.
    /// </summary>
    private void ShowNoFriend(int friendCount,string txt)
    {
        if (friendCount > 0)
        {
            gbNoShow.SetActive(false);
        }
        else
        {
            gbNoShow.SetActive(true);
            gbNoShow.GetComponentInChildren<UILabel>().text = txt;
        }
    }
    private void OnClickShowFriend()
    {
        OnClickSendMailMenu();
    }

    /// <summary>
    /// Stays in send mode but swaps the friend list for the bag listing.
    /// </summary>
    private void OnClickCloseFriend()
    {
        m_mainType = WndMainType.SendMail;
        m_subType = WndSubType.Bag;
        Dirty(true);
    }

    /// <summary>
    /// Fills the send count with the listed number, which ReadBagData sets to the full stack size.
    /// For example, a stack of 20 gives "20". OnClickBagSure checks the entered count against that
    /// same number.
    /// </summary>
    public void OnSelectBagItem(UIItemSlot selected)
    {
        if (selected != null)
        {
            UIGameItemData data = selected.GetItemData<UIGameItemData>();
            if (data != null)
            {
                inputSendNum.value = data.number.ToString();
            }
        }
    }
    /// <summary>
    /// The slot's nIndex indexes maillist directly, which holds because the grid is bound to that
    /// list. The read request's reply comes back as MAIL_RECEIVE. The icon is switched to the read
    /// sprite at once, without waiting for the reply.
    /// </summary>
    public void OnSelectMail(UIItemSlot selected)
    {
        if (selected != null && Hero.MyHero.GameServerSession.m_MailHandler.maillist.Count > 0 && selected.nIndex >= 0)
        {
            selectMail = Hero.MyHero.GameServerSession.m_MailHandler.maillist[selected.nIndex] as MailDef.MailListInfo;
            selectMailItemslot = selected as MailItemSlot;

            Hero.MyHero.GameServerSession.m_MailHandler.SendReceiveMail((uint)selectMail.id);

            selectMailItemslot.IconState.spriteName = "chat_youjian2";
            selectMailItemslot.IconState.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Clicking a queued attachment removes it by grid index. The bag listing is then rebuilt so
    /// the slot reappears at its full count.
    /// </summary>
    public void GridAttachSelect(UIItemSlot selected)
    {
        if(selected != null && selected.nIndex >= 0)
        {
            m_send_List.RemoveAt(selected.nIndex);
            gridSendItem.DataProvider = m_send_List;

            ReadBagData(m_pageclass);
        }
    }

    /// <summary>
    /// Removes the handlers added in OnOpen. The leftGrid and lastGrid handlers added in Awake stay
    /// attached.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        gridSendItem._OnSelect -= new UIItemGrid.OnSelect(GridAttachSelect);
        MailGrid._OnSelect -= new UIItemGrid.OnSelect(OnSelectMail);
        gridBag._OnSelect -= new UIItemGrid.OnSelect(OnSelectBagItem);
    }

    void OnClickClose()
    {

        ZalleVik.Form.SafeClose(FormType.FORM_TYPE_MAIL);
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_MAIL;
    }

    //////////Send Part//////////

    void OnClickSendMail()
    {
        // The receiver must be non-blank after trimming. The subject, which is not trimmed, must
        // be 1 to 9 characters, so a 10-character subject is rejected. The body is not checked.
        if(lblSendToUser.text.Trim().Length == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000291),true);
            return;
        }

        if (lblMailSubject.text.Length == 0 || lblMailSubject.text.Length > 9)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000292), true);
            return;
        }

        MailDef.MailContent var = new MailDef.MailContent();

        var.subject = lblMailSubject.text;
        var.receiver = lblSendToUser.text;
        var.body = lblMailContent.text;

        var.type = (int)MailDef.MAIL_TYPE.MAIL_TYPE_NORMAL;

        UIGameItemData gameItemData = null;
        int i = 0;

        // Packs queued items into parallel arrays at indices 0 to i-1. Entries that are not
        // UIGameItemData are skipped without using an index, and has_items is set to the number
        // packed.
        foreach (UIItemData itemData in m_send_List)
        {
            gameItemData = itemData as UIGameItemData;
            if (gameItemData != null)
            {
                // Only the low part of the GUID is sent, alongside the bag slot, the real-item
                // attach type and the count.
                var.attach[i] = ObjectDef.GET_LOW_GUID((ulong)gameItemData.GUID);
                var.attach_slot[i] = (int)gameItemData.slotid;
                var.attach_type[i] = (int)MailDef.MAIL_ATTACH_TYPE.MAT_REAL_ITEM;
                var.attach_num[i] = (int)gameItemData.number;
                i++;
            }

        }
        var.has_items = i;
        Hero.MyHero.GameServerSession.m_MailHandler.SendSendMail(lblSendToUser.text, var);
        // The text fields are cleared without waiting for the server; MAIL_SEND_SUC clears them
        // again through ClearSendMail. m_send_List is not cleared here.
        lblSendToUser.text = string.Empty;
        lblMailSubject.text = string.Empty;
        lblMailContent.text = string.Empty;
    }


    /// <summary>
    /// Only normal mail can be replied to. The type is taken from mContent, the content last
    /// received from the server. The receiver is filled from the selected list entry's sender.
    /// </summary>
    void OnClickReply()
    {
        if (Hero.MyHero.GameServerSession.m_MailHandler.mContent.type == (int)MailDef.MAIL_TYPE.MAIL_TYPE_NORMAL)
        {
            OnClickSendMailMenu();
            if (selectMail != null)
            {
                lblSendToUser.text = selectMail.sender;
            }
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000973) ,true);
        }
    }
    /// <summary>
    /// Money and items are requested separately, each only if mContent reports some. The collect
    /// and delete buttons are swapped at once, and MAIL_GET_ATTACH refreshes the list later.
    /// </summary>
    void OnClickGetReward()
    {
        if (selectMail == null)
        {
            return;
        }
        MailDef.MailContent dataReceived = Hero.MyHero.GameServerSession.m_MailHandler.mContent;

        if (dataReceived != null)
        {
            if (dataReceived.has_moneys > 0)
            {
                Hero.MyHero.GameServerSession.m_MailHandler.SendReceiveMailMoney(dataReceived.id);
            }
            if (dataReceived.has_items > 0)
            {
                Hero.MyHero.GameServerSession.m_MailHandler.SendReceiveMailAttaches(dataReceived.id);
            }
        }

        gbGetAttr.SetActive(false);
        gbDelMail.SetActive(true);

    }
    /// <summary>
    /// Opening the compose view always resets the sub-panel to the friend list.
    /// </summary>
    void OnClickSendMailMenu()
    {
        m_mainType = WndMainType.SendMail;
        m_subType = WndSubType.Friend;
        Dirty(true);
    }
    void OnClickGetMailMenu()
    {
        m_mainType = WndMainType.GetMail;
        Dirty(true);
    }

    /// <summary>
    /// When the last loaded content still holds money or items, a warning string is prefixed to the
    /// confirm text. DelMail runs only if the player presses OK.
    /// </summary>
    void OnClickDelMail()
    {
        if(selectMail == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000079),true);
            return;
        }

        string msg = string.Empty;

        if (Hero.MyHero.GameServerSession.m_MailHandler.mContent.has_moneys > 0 || Hero.MyHero.GameServerSession.m_MailHandler.mContent.has_items > 0)
        {
            msg = DataManager.GetStringLangById(400000294);
        }
        msg += DataManager.GetStringLangById(400000295);

        MessageManager.Instance.PopMsgBox(msg,
            DataManager.GetCommandName(CommandName.eOK), new Response(DelMail),
            DataManager.GetCommandName(CommandName.eCancel), null);

    }
    /// <summary>
    /// Sends the delete by the selected id, clears the content labels and drops the selection. The
    /// list refreshes on MAIL_DEL_SUC.
    /// </summary>
    private void DelMail(MessageBox messageBox)
    {
        Hero.MyHero.GameServerSession.m_MailHandler.SendDeleteMail((uint)selectMail.id, false);
        ClearGetMail();

        selectMail = null;
    }

    /// <summary>
    /// An empty list only shows a hint. On confirm, DelAllMail sends id 0 with the delete-all flag
    /// set.
    /// </summary>
    void OnClickDelAllMail()
    {
        if(Hero.MyHero.GameServerSession.m_MailHandler.maillist.Count == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000296), true);
            return;
        }
        string msg = DataManager.GetStringLangById(400000297);

        MessageManager.Instance.PopMsgBox(msg,
            DataManager.GetCommandName(CommandName.eOK), new Response(DelAllMail),
            DataManager.GetCommandName(CommandName.eCancel), null);
    }
    private void DelAllMail(MessageBox messageBox)
    {
        Hero.MyHero.GameServerSession.m_MailHandler.SendDeleteMail(0, true);
        ClearGetMail();
        
        selectMail = null;
    }

    /// <summary>
    /// The flag is set before the coroutine starts, so every MAIL_RECEIVE reply caused by the walk
    /// is claimed rather than displayed.
    /// </summary>
    void OnClickGetAllMail()
    {
        m_getAllMailStart = true;

        StartCoroutine(WatingGetMail());
    }

    /// <summary>
    /// Renders mContent. For the three system types, the body goes through BuildStringFromJson;
    /// other bodies are shown as raw text. The subject always goes through BuildStringFromJson and
    /// is placed into a localized template.
    /// </summary>
    public void ShowMailContent()
    {
        if (Hero.MyHero.GameServerSession.m_MailHandler.mContent.type == (int)MailDef.MAIL_TYPE.MAIL_TYPE_SYS_DELUPDATE || Hero.MyHero.GameServerSession.m_MailHandler.mContent.type == (int)MailDef.MAIL_TYPE.MAIL_TYPE_SYS_EXC || Hero.MyHero.GameServerSession.m_MailHandler.mContent.type == (int)MailDef.MAIL_TYPE.MAIL_TYPE_SYS_REWARD)
        {
            lblGetMailContent.text = DataManager.BuildStringFromJson(Hero.MyHero.GameServerSession.m_MailHandler.mContent.body);
            lblGetMailSubject.text = string.Format(DataManager.GetStringLangById(510000974), DataManager.BuildStringFromJson(Hero.MyHero.GameServerSession.m_MailHandler.mContent.subject));
        }
        else
        {
            lblGetMailContent.text = Hero.MyHero.GameServerSession.m_MailHandler.mContent.body;
            lblGetMailSubject.text = string.Format(DataManager.GetStringLangById(510000974), DataManager.BuildStringFromJson(Hero.MyHero.GameServerSession.m_MailHandler.mContent.subject));
        }
        // System and gang types get fixed localized sender names in green. Other types look up the
        // sender in maillist by mail id and turn white. If no entry matches, "unknown" stays in
        // place. The result is then placed into a template.
        lblSenderName.text = "unknown";
        lblSenderName.color = Color.green;
        if (Hero.MyHero.GameServerSession.m_MailHandler.mContent.type == (int)MailDef.MAIL_TYPE.MAIL_TYPE_SYS_DELUPDATE)
        {
            lblSenderName.text = DataManager.GetStringLangById(510000976);
        }
        else if (Hero.MyHero.GameServerSession.m_MailHandler.mContent.type == (int)MailDef.MAIL_TYPE.MAIL_TYPE_GANG)
        {
            lblSenderName.text = DataManager.GetStringLangById(510000977);
        }
        else if (Hero.MyHero.GameServerSession.m_MailHandler.mContent.type == (int)MailDef.MAIL_TYPE.MAIL_TYPE_SYS_EXC ||
            Hero.MyHero.GameServerSession.m_MailHandler.mContent.type == (int)MailDef.MAIL_TYPE.MAIL_TYPE_SYS_REWARD)
        {
            lblSenderName.text = DataManager.GetStringLangById(510000978);
        }
        else
        {
            foreach (MailDef.MailListInfo tmpinfo in Hero.MyHero.GameServerSession.m_MailHandler.maillist)
            {
                if (tmpinfo.id == Hero.MyHero.GameServerSession.m_MailHandler.mContent.id)
                {
                    lblSenderName.text = tmpinfo.sender;
                    break;
                }
            }
            lblSenderName.color = Color.white;
        }
        lblSenderName.text = string.Format(DataManager.GetStringLangById(510000979), lblSenderName.text);

        // Money entries come before items. A currency slot counts only when both its type and its
        // amount are above zero. Example: has_moneys 1, money[0] 2 and money_num[0] 100 give one
        // entry of 100 with CurrencyType value 2. Each loop is skipped entirely when its has_ flag
        // is zero.
        List<UIItemData> _itemInfo = new List<UIItemData>();
        //add money
        for (int i = 0; Hero.MyHero.GameServerSession.m_MailHandler.mContent.has_moneys > 0 && i < MailDef.MAX_CURRENCY_NUM; i++)
        {
            if (Hero.MyHero.GameServerSession.m_MailHandler.mContent.money[i] > 0 && Hero.MyHero.GameServerSession.m_MailHandler.mContent.money_num[i] > 0)
            {
                UIGameItemData gameMoneyData = new UIGameItemData();
                gameMoneyData.currencyType = (CurrencyType)((int)Hero.MyHero.GameServerSession.m_MailHandler.mContent.money[i]);
                gameMoneyData.number = Hero.MyHero.GameServerSession.m_MailHandler.mContent.money_num[i];

                _itemInfo.Add(gameMoneyData);
            }
        }
        //add item
        for (int i = 0; Hero.MyHero.GameServerSession.m_MailHandler.mContent.has_items > 0 && i < MailDef.MAX_ATTACH_NUM; i++)
        {
            if (Hero.MyHero.GameServerSession.m_MailHandler.mContent.attach_num[i] > 0 && Hero.MyHero.GameServerSession.m_MailHandler.mContent.attach_slot[i] > 0)
            {
                // attach_slot is passed in the position that OnClickBagSure fills with an item id.
                // An entry is added only when both its count and attach_slot are above zero.
                UIGameItemData gameItemData = Item.CreateGameItemData((uint)Hero.MyHero.GameServerSession.m_MailHandler.mContent.attach_slot[i], (uint)Hero.MyHero.GameServerSession.m_MailHandler.mContent.attach_num[i]);

                _itemInfo.Add(gameItemData);

            }

        }

        // The collect and delete buttons are shown one at a time: collect when anything is listed,
        // delete otherwise.
        if (_itemInfo.Count > 0)
        {
            gbDelMail.SetActive(false);
            gbGetAttr.SetActive(true);
        }
        else
        {
            gbGetAttr.SetActive(false);
            gbDelMail.SetActive(true);
        }
        GridAttachGet.DataProvider = _itemInfo;
    }

    void ClearGetMail()
    {
        lblGetMailContent.text = string.Empty;
        lblSenderName.text = string.Empty;
        lblGetMailSubject.text = string.Empty;
    }
    void ClearSendMail()
    {
        lblMailContent.text = string.Empty;
        lblSendToUser.text = string.Empty;
        lblMailSubject.text = string.Empty;
    }

    /// <summary>
    /// Walks the bag slots from PACKLOC_BACK up to the capacity. It skips empty and bound items and
    /// proto type 12, and keeps items of quality 4 or more whose page class matches the requested
    /// type.
    /// </summary>
    private void ReadBagData(ItemPrototype.PageClass type)
    {
        if (Hero.MyHero == null || Hero.MyHero.GetItemStorage() == null)
        {
            return;
        }

        m_pageclass = type;

        List<UIItemData> _itemInfo = new List<UIItemData>();

        for (uint i = (uint)BagDepot.PackLocType.PACKLOC_BACK; i < (uint)BagDepot.PackLocType.PACKLOC_BACK + Hero.MyHero.GetItemStorage().GetBagCapacity(); i++)
        {
            Item item = Hero.MyHero.GetItemStorage().GetItem(i);
            if (item == null || item.IsBinded() || item.m_pProto.type == 12)
                continue;

            if (item.GetQuality() >= 4
                && type == Item.GetPageClass((ItemPrototype._CLASS)item.m_pProto.type, (ItemPrototype._SUB_CLASS)item.m_pProto.subType))
            {

                // The search resets gameItemData to null after each miss, so it ends non-null only
                // when this slot is already queued.
                UIGameItemData gameItemData = null;
                foreach (UIItemData itemData in m_send_List)
                {
                    gameItemData = itemData as UIGameItemData;
                    if (gameItemData !=null && gameItemData.slotid == item.GetSlot())
                    {
                        break;
                    }
                    gameItemData = null;
                }
                if(gameItemData == null)
                {
                    uint overlap = item.GetOverlap();
                    UIGameItemData data = new UIGameItemData();
                    data.number = overlap;
                    data.pItem = item;
                    data.GUID = (uint)(item.GetGuid());
                    data.slotid = item.GetSlot();

                    _itemInfo.Add(data);
                }
                else
                {
                    // A queued slot is listed again only while its queued count is below the stack
                    // size, and it is listed with the full stack. For example, 3 queued from a
                    // stack of 10 is listed as 10, while all 10 queued hides it.
                    uint overlap = item.GetOverlap();
                    if(gameItemData.number < overlap)
                    {
                        UIGameItemData data = new UIGameItemData();
                        data.number = overlap;
                        data.pItem = item;
                        data.GUID = (uint)(item.GetGuid());
                        data.slotid = item.GetSlot();

                        _itemInfo.Add(data);
                    }

                }

            }
        }
        gridBag.DataProvider = _itemInfo;
        // The three page counters come from BagForm and do not depend on the page being listed.
        itemEquipNum.text = string.Format(DataManager.GetStringLangById(510000980), BagForm.PrepareItemNumDataByPurpleAbove(ItemPrototype.PageClass.e_PageEquip, false));
        itemPropertyNum.text = string.Format(DataManager.GetStringLangById(510000981), BagForm.PrepareItemNumDataByPurpleAbove(ItemPrototype.PageClass.e_PageItem));
        itemOtherNum.text = string.Format(DataManager.GetStringLangById(510000982), BagForm.PrepareItemNumDataByPurpleAbove(ItemPrototype.PageClass.e_PageOther));

        // Scrolls the bag listing back to its start after each rebuild.
        var scroller = gridBag.GetComponentInParent<UIScrollView>();
        if (scroller != null)
        {
            scroller.ResetPosition();
        }
    }

    /// <summary>
    /// The three bag tabs map in order to the equipment, item and other pages.
    /// </summary>
    void OnClicktype1()
    {
        ReadBagData(ItemPrototype.PageClass.e_PageEquip);
        bagFirstTog.value = true;
    }
    void OnClicktype2()
    {
        ReadBagData(ItemPrototype.PageClass.e_PageItem);
    }
    void OnClicktype3()
    {
        ReadBagData(ItemPrototype.PageClass.e_PageOther);
    }

    /// <summary>
    /// At most 5 slots can be queued, and the limit is checked before the selection. A count that
    /// is zero or does not parse gives a hint and resets the input to "1". A count above the listed
    /// number is rejected. A slot already queued has its count replaced, not added: 3 queued then 5
    /// confirmed leaves 5.
    /// </summary>
    void OnClickBagSure()
    {
        if(m_send_List.Count == 5)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98304001), true);
            return;
        }
        if(gridBag.SelectItem != null)
        {
            uint sendNum = 0;
            // If the text fails to parse, sendNum stays 0 and the check below rejects it, so empty or
            // non-numeric input is treated the same as zero.
            uint.TryParse(inputSendNum.value.Trim(),out sendNum);
            if(sendNum <= 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000983), true);

                inputSendNum.value = "1";
                return;
            }
            UIGameItemData gameItemData = gridBag.SelectItem.GetItemData<UIGameItemData>();

            if(sendNum > gameItemData.number)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000984), true);
                return;
            }

            UIGameItemData pendingItemData = null;
            foreach (UIItemData itemData in m_send_List)
            {
                pendingItemData = itemData as UIGameItemData;
                if(pendingItemData != null && pendingItemData.slotid == gameItemData.slotid)
                {
                    pendingItemData.number = sendNum;
                    break;
                }
                pendingItemData = null;

            }
            if(pendingItemData == null)
            {
                // If CreateGameItemData returns null, nothing is queued and no hint is shown.
                UIGameItemData data = Item.CreateGameItemData(gameItemData.pItem.GetItemId(), sendNum);
                if(data != null)
                {
                    data.GUID = gameItemData.GUID;
                    data.slotid = gameItemData.slotid;

                    m_send_List.Add(data);
                }
            }

            gridSendItem.DataProvider = m_send_List;
            ReadBagData(m_pageclass);
        }
    }

    /// <summary>
    /// Events are ignored while the object is inactive. Any item add, remove or update drops all
    /// queued attachments and rebuilds the listing from storage.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {

        if(!gameObject.activeSelf)
        {
            return;
        }
        if (MPETypes.ITEM_ADD == args.Type || MPETypes.ITEM_REMOVE == args.Type || MPETypes.ITEM_UPDATE == args.Type)
        {
            m_send_List.Clear();
            gridSendItem.DataProvider = m_send_List;
            ReadBagData(m_pageclass);
        }

        // A fresh mail list scrolls to the top and is bound again.
        if (args.Type == MPETypes.MAIL_REQ_LIST)
        {
            UIScrollView mScrollV = NGUITools.FindInParents<UIScrollView>(MailGrid.gameObject);
            if (mScrollV != null)
            {
                mScrollV.SetDragAmount(0, 0, false);
            }
            MailGrid.DataProvider = Hero.MyHero.GameServerSession.m_MailHandler.maillist;
            Dirty(true);
        }
        else if (args.Type == MPETypes.MAIL_SEND_SUC)
        {
            ClearSendMail();
        }
        else if (args.Type == MPETypes.MAIL_DEL_SUC)
        {
            Dirty(true);
        }
        else if (args.Type == MPETypes.MAIL_GET_ATTACH)
        {
            // After attachments are collected, the slot's attachment icon is hidden and the
            // content grid emptied. The list is re-sorted with the handler's Compare, and the
            // selection is cleared, because the sort can move entries under their grid indices.
            if (selectMailItemslot != null)
            {
                selectMailItemslot.iconAttatch.gameObject.SetActive(false);
            }

            mInstance.GridAttachGet.DataProvider = null;
            if (selectMailItemslot != null)
            {
                // The flags follow what the mail still holds, so the collect-all walk skips it only
                // once both its items and its money are taken.
                selectMailItemslot.info.hasAttachment = Hero.MyHero.GameServerSession.m_MailHandler.mContent.has_items;
                selectMailItemslot.info.hasMoneys = Hero.MyHero.GameServerSession.m_MailHandler.mContent.has_moneys;
            }
            Hero.MyHero.GameServerSession.m_MailHandler.maillist.Sort(Hero.MyHero.GameServerSession.m_MailHandler.Compare);

            MailGrid.SelectItem = null;

            UIScrollView mScrollV = NGUITools.FindInParents<UIScrollView>(MailGrid.gameObject);
            if (mScrollV != null)
            {
                mScrollV.SetDragAmount(0, 0, false);
            }

            MailGrid.DataProvider = Hero.MyHero.GameServerSession.m_MailHandler.maillist;
            Dirty(true);
        }
        else if (args.Type == MPETypes.MAIL_RECEIVE)
        {
            // Normally a received mail is displayed. During the collect-all walk, its money and
            // items are requested instead and nothing is displayed.
            if(!m_getAllMailStart)
            {
                mInstance.ShowMailContent();
            }
            else
            {
                //自动获取
                MailDef.MailContent dataReceived = Hero.MyHero.GameServerSession.m_MailHandler.mContent;

                if (dataReceived != null)
                {
                    if (dataReceived.has_moneys > 0)
                    {
                        Hero.MyHero.GameServerSession.m_MailHandler.SendReceiveMailMoney(dataReceived.id);
                    }
                    if (dataReceived.has_items > 0)
                    {
                        Hero.MyHero.GameServerSession.m_MailHandler.SendReceiveMailAttaches(dataReceived.id);
                    }
                }

                
            }
        }

    }

    /// <summary>
    /// Walks maillist by index. For each entry flagged with items or money, it sends a read request
    /// and waits 0.5 s. The count is read again on each pass, and sorting on MAIL_GET_ATTACH can
    /// reorder entries during the waits. The closing hint pops after the loop without waiting for
    /// replies.
    /// </summary>
    public IEnumerator WatingGetMail()
    {
        for (int i = 0; i < Hero.MyHero.GameServerSession.m_MailHandler.maillist.Count; ++i)
        {
            MailDef.MailListInfo mailInfo = Hero.MyHero.GameServerSession.m_MailHandler.maillist[i] as MailDef.MailListInfo;
            if (mailInfo.hasAttachment > 0 || mailInfo.hasMoneys > 0)
            {
                Hero.MyHero.GameServerSession.m_MailHandler.SendReceiveMail((uint)mailInfo.id);
                yield return new WaitForSeconds(0.5f);
            }
        }

        m_getAllMailStart = false;

        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000298), true);

    }
    #region JJJJJJJJJJJJJ

    /// <summary>
    /// Shows the recent-contacts panel, rebuilds it sorted, and resets its scroll.
    /// </summary>
    public void OnClickLastTog()
    {

        ShowNormalUI(false);
        togs[0].value = true;
        PrepareRecentContant(true);
        ResetLastGridView();

    } 
    /// <summary>
    /// Shows the friend-group panel and rebuilds the groups with sorted members.
    /// </summary>
    void OnClickNoramlTog()
    {
        ShowNormalUI(true);
        togs[1].value = true;
        PrepareFriendIngoreData(true);
    }

    void OnClickFriendTog()
    {
        Dirty(true);
    }
    /// <summary>
    /// Adds a group with id 0 to the shared _groupList if none exists. It then builds groups in
    /// reverse list order. For example, [5, 7] becomes [5, 7, 0] and is shown as 0, 7, 5. Each
    /// group lists its non-ignored friends, optionally sorted, with total and online counts.
    /// </summary>
    private void PrepareFriendIngoreData(bool needSort = false)
    {
       if(Hero.MyHero.m_Social==null)
        {
            return;
        }

        leftDataStruct.Clear();
        bool hasDefaultGroup = false;
        for (int i = 0; i < Hero.MyHero.m_Social._groupList.Count; i++)
        {
            SocialGroupItemData data = Hero.MyHero.m_Social._groupList[i] as SocialGroupItemData;
            if (data.groupid == 0)
            {
                hasDefaultGroup = true;
                break;
            }
        }
        if (!hasDefaultGroup)
        {
            SocialGroupItemData data = new SocialGroupItemData();
            data.groupid = 0;
            data.groupname = DataManager.GetStringLangById(98322009);
            Hero.MyHero.m_Social._groupList.Add(data);
        }
        for (int i = Hero.MyHero.m_Social._groupList.Count - 1; i >= 0; i--)
        {
            FriendGroupItemData sData = new FriendGroupItemData();
            SocialGroupItemData spData = Hero.MyHero.m_Social._groupList[i] as SocialGroupItemData;
            sData.groupId = spData.groupid;
            sData.name = spData.groupname;
            if (spData.groupid == 0)
            {
                sData.type = Friend_LeftType.MyFriend;
            }
            else
            {
                sData.type = Friend_LeftType.OtherGroup;
            }
            List<UIItemData> friendsData = new List<UIItemData>();
            for (int j = 0; j < Hero.MyHero.m_Social._FriendList.Count; j++)
            {
                SocialItemData fData = Hero.MyHero.m_Social._FriendList[j] as SocialItemData;
                if (fData.m_groupId == spData.groupid && Hero.MyHero.m_Social.GetIgnoreItem(fData.m_socialGuid) == null)
                {
                    friendsData.Add(fData);
                }
            }
            if (needSort)
            {
                friendsData.Sort(SocialItemData.CompareItem);
            }

            sData.gridList = friendsData;
            sData.allCount = (uint)friendsData.Count;
            uint count = 0;
            foreach (SocialItemData data in friendsData)
            {
                if (data.m_isOnline)
                    count++;
            }
            sData.onlineCount = count;
            leftDataStruct.Add(sData);

        }

        leftGrid.DataProvider = leftDataStruct;

    }
    /// <summary>
    /// Reuses the grid's current list object when there is one, clearing it in place. It drops the
    /// hero's own entry and ignored contacts, then optionally sorts.
    /// </summary>
    private void PrepareRecentContant(bool needSort = false)
    {
        List<UIItemData> wShowList;
        if (lastGrid.DataProvider == null)
        {
            wShowList = new List<UIItemData>();
        }
        else
        {
            wShowList = lastGrid.DataProvider;
        }
        wShowList.Clear();
        for (int i = 0; i < Hero.MyHero.m_Social._RecentContactList.Count; i++)
        {
            SocialItemData wTmpItem = Hero.MyHero.m_Social._RecentContactList[i] as SocialItemData;
            if (wTmpItem.m_socialGuid == Hero.MyHero.GuidLow || Hero.MyHero.m_Social.GetIgnoreItem(wTmpItem.m_socialGuid) != null)
            {
                continue;
            }
            wShowList.Add(wTmpItem);
        }
        if (needSort)
        {
            wShowList.Sort(SocialItemData.CompareItem);
        }
        lastGrid.DataProvider = wShowList;
    }


    /// <summary>
    /// Repositions the recent grid, then resets its scroll view.
    /// </summary>
    private void ResetLastGridView()
    {
        lastGrid.Reposition();
        lastGrid.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }


    /// <summary>
    /// Repositions the group grid, then resets its scroll view. This runs after a group is opened
    /// or closed.
    /// </summary>
    private void ResetScView()
    {
        leftGrid.Reposition();
        leftGrid.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }


    /// <summary>
    /// Exactly one of go_Normal and go_Last is active.
    /// </summary>
    void ShowNormalUI(bool isShow)
    {
        go_Normal.SetActive(isShow);
        go_Last.SetActive(!isShow);
    }


    //显示右侧聊天的内容
    public void OnFriendItemChange(UIItemSlot selected)
    {
        // Selections are ignored while hidden. Each pending offline chat is turned into a whisper
        // entry in the chat cache, then the slot is marked read and the red-tip state is checked
        // again.
        if (!gameObject.activeInHierarchy) return;
        if (selected != null)
        {
            selectData = selected.GetItemData<SocialItemData>();

            ShowRightInfo();
            FriendSlot wCurSlot = selected as FriendSlot;
            if (selectData.m_hasChatOffline == true)
            {
                GlobalGangId wTmpGangId = null;
                // A gang id is built only when the contact has one, using the hero's own server
                // id.
                if (selectData.m_gangId != 0)
                {
                    wTmpGangId = new GlobalGangId();
                    wTmpGangId._gsId = Hero.MyHero.m_globalGangId._gsId;
                    wTmpGangId._gangId = selectData.m_gangId;
                }
                for (int i = 0; i < selectData.m_chatOfflines.Count; i++)
                {
                    ChatMsgItem wChatOffline = ChatCache.CreateChatMsgItem((int)ChatDef.MessageType.tWhisper,
                        selectData.m_strName, ObjectDef.MAKE_GUID((ulong)ObjectDef.GUID_HIGH.HUMAN, selectData.m_socialGuid),
                        selectData.m_chatOfflines[i], Hero.MyHero.Guid, (int)selectData.m_vip, wTmpGangId, (uint)selectData.m_class,(uint)selectData.m_level);
                    wChatOffline.m_hasRed = true;
                    ServerDataCache.Instance._chatCache.AddChatCache(wChatOffline);
                }
                wCurSlot.SetHasRead();
                RedHintPointMgr.HasOfflineChatRedTip();//在这里查询有没有离线消息需要推送（保证红点和离线信息显示拥有相同的数据基础）
            }
            Dirty(true);
        }
        else
        {
            selectData = null;
            ShowRightInfo();
        }

    }
    /// <summary>
    /// Accordion behaviour: choosing a group collapses all others, but only when the chosen slot's
    /// object is active, then toggles the chosen grid. Opening it clicks its first member. A
    /// CreateBtn entry also pushes the group form.
    /// </summary>
    public void OnFriendGroupChange(UIItemSlot selected)
    {
        if (!gameObject.activeInHierarchy) return;
        if (selected != null)
        {
            curTypeSlot = selected as FriendGroupSlotMail;
            //切换分组

            FriendGroupItemData wData = curTypeSlot.GetItemData<FriendGroupItemData>() as FriendGroupItemData;
            if (wData.type == Friend_LeftType.CreateBtn)
            {
                FriendChangeGroupForm wTmpForm = MainUILayer.Instance.PushForm("FriendChangeGroupForm") as FriendChangeGroupForm;
            }

            //另外的都关掉

            allItemInfo = leftGrid.GetComponentsInChildren<FriendGroupSlotMail>(true);
            // Assumes the slot array order matches the grid's nIndex values.
            if (allItemInfo.Length > 0)
            {
                if (allItemInfo[selected.nIndex].gameObject.activeSelf)
                {
                    for (int k = 0; k < allItemInfo.Length; k++)
                    {
                        if (k != selected.nIndex)
                        {
                            allItemInfo[k].grid.gameObject.SetActive(false);
                            allItemInfo[k].openFlag.SetActive(false);
                        }
                    }
                }

            }

            // If the opened group has no member slots, its open flag is not set.
            if (!curTypeSlot.grid.gameObject.activeSelf)
            {
                curTypeSlot.grid.gameObject.SetActive(true);
                UIItemSlot[] childSlots = curTypeSlot.grid.GetComponentsInChildren<UIItemSlot>();
                if (childSlots.Length > 0)
                {
                    childSlots[0].OnClickItem();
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
    /// Shows the selected contact's name, or blank when none is selected.
    /// </summary>
    public void ShowRightInfo()
    {
        if (selectData != null)
        {
            lbl_curPlayerName.text = selectData.m_strName;
        }
        else
        {
            lbl_curPlayerName.text = string.Empty;
        }
    }
    //根据聊天发送私聊
    public void SendChatMessage(string content)
    {
        // Empty text or no selected contact sends nothing; otherwise the text is whispered to that
        // contact's social guid.
        if (string.IsNullOrEmpty(content))
        {
            return;
        }
        if (selectData == null)
        {
            return;
        }
        GameSession.Instance.m_ChatSocialHandler.SendChatMessage(ChatDef.MessageType.tWhisper, selectData.m_socialGuid, content);
    }
    /// <summary>
    /// fromGuid is cast to uint, keeping its low 32 bits, before the comparison. So a full guid
    /// matches when its low half equals m_socialGuid.
    /// </summary>
    public bool CheckWhisper(ulong fromGuid)
    {
        if (selectData != null && selectData.m_socialGuid == (uint)fromGuid)
        {
            return true;
        }
        else
            return false;
    }

    #endregion
}
