/*
 * Runs a tabbed social panel whose mail, friend and master tabs each load a sub-table and set the
 * header text, with red dots on the mail and friend tabs. While open it listens to red-hint events
 * and hero attribute changes, and OnClose detaches both handlers. The static GoToChat opens the
 * panel on the friend tab with a given contact.
 */
using ZalleVik;
using UnityEngine;

public class SocialForm : TableForm
{
    public GameObject mailRedPoint;
    public GameObject friendRedPoint;

    public UILabel lbl_name;

    /// <summary>
    /// Set in Awake and not cleared on close, so it refers to the most recently awakened panel.
    /// </summary>
    private static SocialForm instance;
    public static SocialForm Instance
    {
        get
        {
            return instance;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // These subscriptions are paired with the removals in OnClose; opening again without
        // closing would add a second handler.
        MPEventManager.Instance.onMPRedHintEvent += OnRedHintMPEventHandler;

        // Flags may have changed while closed, so both dots are recomputed on open.
        ShowMailRedTip();
        ShowFriendRedTip();

        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;
    }

    void myOnAtrDataChanged(uint attrId)
    {
        // Changes arriving while the panel is hidden are ignored.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // Only these four attribute ids lead to Dirty(true); all others are dropped.
        if (attrId == (uint)ValueTypes.ATTR_MKK || attrId == (uint)ValueTypes.ATTR_WDH || attrId == (uint)ValueTypes.ATTR_MSW || attrId == (uint)ValueTypes.ATTR_BPSJ)
        {
            Dirty(true);
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
        RefreshCurrencyNum();
    }

    public override bool ReOpen()
    {
        // Always returns true.
        return true;
    }

    protected override void OnClose()
    {
        base.OnClose();
        MPEventManager.Instance.onMPRedHintEvent -= OnRedHintMPEventHandler;

        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SOCIAL;
    }

    private void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_SOCIAL);
    }

    public void OnClickMailTog()
    {
        this.SetNextTable("MailView", true);
        lbl_name.text = DataManager.GetStringLangById(510000140);
    }

    public void OnClickNewFriendTog()
    {
        this.SetNextTable("FriendForm", true);
        lbl_name.text = DataManager.GetStringLangById(510000163);

    }

    public void OnClickMaster()
    {
        // The request is sent before the MasterForm table is set.
        GameSession.Instance.m_masterHandler.SendMasterMyApprenticeInfo();
        Form form = this.SetNextTable("MasterForm", true);
        lbl_name.text = DataManager.GetStringLangById(98335114);

    }

    public void ShowMailRedTip()
    {
        if (mailRedPoint != null)
        {
            // The dot shows if any one of the three mail flags is set.
            mailRedPoint.SetActive(
                RedHintPointMgr.GetRedHintFlags(MPETypes.HasMailRedTip)
                || RedHintPointMgr.GetRedHintFlags(MPETypes.HasNewMailRedTip)
                || RedHintPointMgr.GetRedHintFlags(MPETypes.HasMailGiftRedTip)
            );
        }
    }

    public void ShowFriendRedTip()
    {
        if (friendRedPoint != null)
        {
            // The dot shows if any one of these three flags is set.
            friendRedPoint.SetActive(
                RedHintPointMgr.GetRedHintFlags(MPETypes.HasApplyFriendRedTip) ||
                RedHintPointMgr.GetRedHintFlags(MPETypes.RED_HINT_BEGIN) || 
                RedHintPointMgr.GetRedHintFlags(MPETypes.HasWhisperMsgRedTip));
        }
    }
    
    protected void OnRedHintMPEventHandler(MPEventArgs args)
    {
        // Each flag type refreshes only the dot it feeds; other event types do nothing.
        switch (args.Type)
        {
            case MPETypes.HasMailRedTip:
            case MPETypes.HasNewMailRedTip:
            case MPETypes.HasMailGiftRedTip:
                ShowMailRedTip();
                break;
            case MPETypes.HasApplyFriendRedTip:
            case MPETypes.RED_HINT_BEGIN:
            case MPETypes.HasWhisperMsgRedTip:
                ShowFriendRedTip();
                break;
            default:
                break;
        }
    }
    public static void GoToChat(SocialItemData data)
    {
        bool isFriend = false;
        // A contact whose guid is already listed is swapped for the stored entry, so chat opens on
        // that object; otherwise the passed data is appended.
        for (int i = 0; i < Hero.MyHero.m_Social._RecentContactList.Count; i++)
        {
            SocialItemData friend = (SocialItemData)Hero.MyHero.m_Social._RecentContactList[i];
            if (friend.m_socialGuid == data.m_socialGuid)
            {
                isFriend = true;
                data = friend;
                break;
            }
        }
        if (!isFriend)
        {
            Hero.MyHero.m_Social._RecentContactList.Add(data);
        }
        SocialForm form = (SocialForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SOCIAL);
        // Selecting the friend tab first is what makes ActiveForm the FriendForm below.
        form.OnClickNewFriendTog();
        FriendForm friendForm = form.ActiveForm() as FriendForm;
        friendForm.ShowRecentContant(data);
    }
}
