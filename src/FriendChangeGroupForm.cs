/*
 * Lets the player create a new friend group or edit an existing one. The member grid lists friends
 * who are in no group and are not on the ignore list. OnOpen puts the form in create mode, and
 * SetItem switches it to edit mode by storing the group and requesting a refresh. OnReset then
 * fills the name input from that group. On send, the name is checked to be non-empty, then a
 * create or edit request goes out with guidList and the typed name. The input is cleared and the
 * form closes.
 */
using UnityEngine;
using ZalleVik;
using System.Collections.Generic;

public class FriendChangeGroupForm : TableForm
{
    public static FriendChangeGroupForm Instance;
    public UIItemGrid memGrid;
    public UILabel titleName;
    public FriendGroupItemData leftTypedata;
    public List<uint> guidList = new List<uint>();
    public UILabel lbl_addCount;
    public UIInput m_input_chat;

    protected override void OnOpen()
    {
        // Clearing the stored group puts the form in create mode, so a reopened form does not keep
        // editing a previously chosen group.
        leftTypedata = null;
        lbl_addCount.text = string.Format(DataManager.GetStringLangById(98335140), string.Empty);
        base.OnOpen();
        // Ids from the previous session are dropped so they are not sent with the next create or
        // edit request.
        guidList.Clear();
        //添加未分组且未屏蔽的好友数据
        List<UIItemData> tempList = new List<UIItemData>();
        for (int i = 0; i < Hero.MyHero.m_Social._FriendList.Count; ++i)
        {
            var item = (SocialItemData)Hero.MyHero.m_Social._FriendList[i];
            // A friend is skipped if it already belongs to a group or is on the ignore list. For
            // example, a friend with m_groupId 3 is left out, and an ungrouped friend also on the
            // ignore list is left out.
            if ((0 != item.m_groupId) || (null != Hero.MyHero.m_Social.GetIgnoreItem(item.m_socialGuid)))
            {
                continue;
            }
            tempList.Add(Hero.MyHero.m_Social._FriendList[i]);
        }
        RefreshList(tempList);

        titleName.text = DataManager.GetStringLangById(520000577);
    }

    public void SetItem(FriendGroupItemData pItem)
    {
        leftTypedata = pItem;
        titleName.text = DataManager.GetStringLangById(520000578);
        // Flags the form dirty so the base form refreshes it. In edit mode, OnReset then copies
        // the group's name into the input.
        Dirty(true);
    }

    protected override void OnReset()
    {
        base.OnReset();
        // The input is prefilled only in edit mode. In create mode it keeps its current text,
        // which OnClickSendMsg clears after sending.
        if (null != leftTypedata)
        {
            m_input_chat.value = leftTypedata.name;
        }
    }

    private void RefreshList(List<UIItemData> list)
    {
        // Copying into a new list gives the grid a list of its own rather than the caller's.
        List<UIItemData> temp = new List<UIItemData>(list.ToArray());
        memGrid.DataProvider = temp;        
    }

    public void OnClickSendMsg()
    {
        // Only an exactly empty name is rejected; text made only of spaces passes.
        if (m_input_chat.value == string.Empty)
        {//为空
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335141), true);
            return;
        }

        //发送创建或编辑组
        if (null == leftTypedata)
        {
            Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendCreateSocialGroup(this.guidList, m_input_chat.value);
        }
        else
        {
            Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendEditSocialGroup(this.guidList, m_input_chat.value, leftTypedata.groupId);
        }

        // Cleared before closing so the next open in create mode starts with a blank name.
        this.m_input_chat.value = string.Empty;

        this.OnClickClose();

    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_CHANGE_GROUP;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    private void OnClickClose()
    {
        ZalleVik.Form.SafeClose(FormType.FORM_TYPE_CHANGE_GROUP);
    }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }


    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while this form's GameObject is inactive.
        if (!gameObject.activeSelf) return;
        if (args.Type == MPETypes.EQUIP_EXCHANGE_SUC)
        {            
        }
    }
}
