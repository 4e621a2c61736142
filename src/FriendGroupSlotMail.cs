/*
 * Works like FriendGroupSlot, but nested selections go to MailView.mInstance and there is no edit
 * button. Every group except the create button uses the online/total label with no cap, so
 * MailView.mInstance must exist before this Awake runs.
 */
using UnityEngine;
using ZalleVik;

public class FriendGroupSlotMail : UIItemSlot
{
    public GameObject openFlag;
    public UILabel lbl_name;
    public UIItemGrid grid;
    public GameObject go_addFlag;
    public FriendGroupItemData data;
    public GameObject go_tip;
    protected override void Awake()
    {
        openFlag.SetActive(false);
        grid._OnSelect += new ZalleVik.UIItemGrid.OnSelect(MailView.mInstance.OnFriendItemChange);
    }
    /// <summary>
    /// Null data hides the row. The grid is briefly activated to take its data and then collapsed.
    /// Only CreateBtn shows the add flag and a bare name.
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<FriendGroupItemData>();
        if (data == null)
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            grid.gameObject.SetActive(true);
            grid.DataProvider = data.gridList;
            grid.gameObject.SetActive(false);
        }
        go_tip.SetActive(false);
        go_addFlag.SetActive(false);
        if (data.type == Friend_LeftType.CreateBtn)
        {
            lbl_name.text = string.Format("{0}", data.name);
            go_addFlag.SetActive(true);
        }
        else
        {
            lbl_name.text = string.Format("{0} ({1}/{2})", data.name, data.onlineCount, data.allCount);
        }
    }
    void OnClickEditorBtn()
    {
        go_tip.SetActive(true);
    }
    void OnClickBackBtn()
    {
        go_tip.SetActive(false);
    }

    void OnClickEnterEditor()
    {
        FriendChangeGroupForm groupForm = MainUILayer.Instance.PushForm("FriendChangeGroupForm") as FriendChangeGroupForm;
        groupForm.SetItem(data);
        OnClickBackBtn();
    }
    /// <summary>
    /// Asks for confirmation, and DelGroup sends the delete only on OK.
    /// </summary>
    void OnClickDel()
    {
        string backstr = string.Format(DataManager.GetStringLangById(98335142u), data.name);
        MessageManager.Instance.PopMsgBox(backstr, DataManager.GetCommandName(CommandName.eOK), new Response(DelGroup), DataManager.GetCommandName(CommandName.eCancel), null);
        OnClickBackBtn();
    }
    void DelGroup(MessageBox messageBox)
    {
        Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendDelSocialGroup(data.groupId);
    }
}
