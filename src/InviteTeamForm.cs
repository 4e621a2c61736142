/*
 * Runs the team-invite window, which has three tabs: friends, gang and nearby. Each tab handler
 * shows the same "NewInvitePlayerView" table and stores the chosen Invite_Type in selectType. It
 * then scrolls that view back to the top and raises INVITE_TYPE_UPDATE, so listeners can reload
 * the list for the new type. Opening the window always starts on the friend tab.
 */
using UnityEngine;
using System;
using ZalleVik;
using Object = UnityEngine.Object;

public class InviteTeamForm : TableForm
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance and never cleared here.
    /// </summary>
    public static InviteTeamForm Instance;
    public UIToggle toggleFirst;
    /// <summary>
    /// 所选择的好友类型
    /// </summary>
    public Invite_Type selectType;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_NEW_TEAM_INVITE;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_NEW_TEAM_INVITE);
    }
    protected override void Awake()
    {
        base.Awake();
        InviteTeamForm.Instance = this;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // The friend type is forced on every open, so an earlier tab choice is not kept.
        // toggleFirst is then switched on so the first toggle matches the selected tab.
        selectType = Invite_Type.Friend;
        OnClickFriend();
        if (toggleFirst != null)
        {
            toggleFirst.value = true;
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    /// <summary>
    /// 好友
    /// </summary>
    public void OnClickFriend()
    {
        // The table is switched before selectType is set and before the event is raised. Listeners
        // can therefore read selectType once INVITE_TYPE_UPDATE arrives.
        SetNextTable("NewInvitePlayerView");
        selectType = Invite_Type.Friend;
        if (NewInvitePlayerView.Instance != null)
        {
            NewInvitePlayerView.Instance.sv.SetDragAmount(0, 0, false);
        }

        MPEventManager.Instance.AddNewEvent(MPETypes.INVITE_TYPE_UPDATE);
    }

    /// <summary>
    /// 帮派
    /// </summary>
    public void OnClickGang()
    {
        SetNextTable("NewInvitePlayerView");
        selectType = Invite_Type.Gang;
        if (NewInvitePlayerView.Instance != null)
        {
            NewInvitePlayerView.Instance.sv.SetDragAmount(0, 0, false);
        }

        MPEventManager.Instance.AddNewEvent(MPETypes.INVITE_TYPE_UPDATE);
    }

    /// <summary>
    /// 附近
    /// </summary>
    public void OnClickNear()
    {
        SetNextTable("NewInvitePlayerView");
        selectType = Invite_Type.Near;
        if (NewInvitePlayerView.Instance != null)
        {
            NewInvitePlayerView.Instance.sv.SetDragAmount(0, 0, false);
        }

        MPEventManager.Instance.AddNewEvent(MPETypes.INVITE_TYPE_UPDATE);
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the form's GameObject is inactive.
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        if (args.Type == MPETypes.EQUIP_EXCHANGE_SUC)
        {

        }
    }
}
