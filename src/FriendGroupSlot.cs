/*
 * Shows one collapsible row of the friend-group list: a group label, a nested grid of that group's
 * friends, and edit and delete actions behind a tip popup. Nested selections go to
 * FriendForm.Instance, so that form must be awake before this Awake runs. Clicking the row records
 * the nested grid's selected index in the static ind, which FriendForm uses when it opens a group.
 */
using UnityEngine;
using ZalleVik;

public class FriendGroupSlot : UIItemSlot
{
    public GameObject openFlag;
    public UILabel lbl_name;
    public UIItemGrid grid;
    public GameObject go_addFlag;
    public GameObject go_editorBtn;
    public FriendGroupItemData data;
    public GameObject go_tip;
    protected override void Awake()
    {
        openFlag.SetActive(false);
        grid._OnSelect += new ZalleVik.UIItemGrid.OnSelect(FriendForm.Instance.OnFriendItemChange);
    }
    /// <summary>
    /// Null data hides the row. The nested grid is switched on just long enough to take its data,
    /// then hidden so the group starts collapsed. MyFriend shows online, total and cap, for example
    /// "Name (3/10/50)"; other groups show online and total.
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
        go_editorBtn.SetActive(false);
        // Only OtherGroup rows get the edit button.
        if (data.type == Friend_LeftType.OtherGroup)
        {
            go_editorBtn.SetActive(true);
        }
        if (data.type == Friend_LeftType.CreateBtn)
         {
             lbl_name.text = string.Format("{0}", data.name);
             go_addFlag.SetActive(true);
         }
        else if (data.type == Friend_LeftType.MyFriend)
        {
            lbl_name.text = string.Format("{0} ({1}/{2}/{3})", data.name, data.onlineCount, data.allCount, Social_Game.m_FriendMaxNum);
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

    /// <summary>
    /// Shared by every group slot, so it holds the index from the most recently clicked group.
    /// </summary>
    public static int ind = 0;
    public override void OnClickItem()
    {
        base.OnClickItem();
        ind = grid.SelectIndex;
    }
}
