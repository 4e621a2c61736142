/*
 * Popup of actions on one team member, positioned over that member's slot. SetItem stores the
 * member and slot, moves the content panel and marks the form dirty. OnReset then shows exactly
 * one of three tip panels, chosen by whether the local hero leads the team and whether the member
 * is the leader. Each click handler either sends a team, social or inspect request, or opens a
 * confirmation box whose callback later reads curMemberData. Robot members get a message instead
 * of the request.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TeamLeaderTipForm : ZalleVik.Form
{
    /// <summary>
    /// Set in Awake so other code can reach the live form.
    /// </summary>
    public static TeamLeaderTipForm Instance = null;
    public GameUITeamInfo.TeamMember curMemberData;
    public GameObject leaderTip;
    public GameObject memberTip;
    public GameObject memberApplyTip;
    private int gridIndex;
    public Transform contentPos;

    public override ZalleVik.FormType GetFormType()
    {
        return ZalleVik.FormType.FORM_TYPE_TEAM_LEADER_TIP;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
    }

    //设置Item
    public void SetItem(GameUITeamInfo.TeamMember m_data, int m_index)
    {
        gridIndex = m_index;

        // Clamps only the upper end, so slots past the fourth share the last position; a negative
        // index passes through unchanged.
        if (gridIndex >= 4) gridIndex = 3;

        // Slots sit 210 units apart from -200. Index 2 gives x = 220, and index 5 clamps to 3,
        // giving x = 430.
        contentPos.localPosition = new Vector3(-200 + gridIndex * 210, -35, 0);

        curMemberData = m_data;
        Dirty(true);
    }

    protected override void OnReset()
    {
        base.OnReset();
        // Before SetItem no member is set, so no panel is toggled.
        if (curMemberData != null)
        {
            // 自己是队长
            if (Hero.MyHero.Guid == Hero.MyHero.m_Team.m_leaderGuid)
            {
                // When the local hero leads, the leader panel is shown whichever member was
                // picked.
                leaderTip.SetActive(true);
                memberTip.SetActive(false);
                memberApplyTip.SetActive(false);
            }
            else
            {
                // 队长显示申请队长
                if (curMemberData.guid == Hero.MyHero.m_Team.m_leaderGuid)
                {
                    memberApplyTip.SetActive(true);
                    leaderTip.SetActive(false);
                    memberTip.SetActive(false);
                }
                else
                {
                    // 普通队员显示
                    memberTip.SetActive(true);
                    memberApplyTip.SetActive(false);
                    leaderTip.SetActive(false);
                }
            }
        }
    }

    //查看
    void OnClickLook()
    {
        // Unlike the leader actions, this handler has no null check. It expects SetItem to have
        // run first.
        if (curMemberData.isRobot)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98318000), true);

            OnClickClose();
            return;
        }
        // The guid is narrowed to uint for this request, while the assign and kick requests use
        // ulong.
        GameSession.Instance.m_CharacterHandler.SendCheckOtherPlayer((uint)curMemberData.guid);
        OnClickClose();
    }

    //聊天
    void OnClickChat()
    {
        if (curMemberData.isRobot)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98318001), true);

            OnClickClose();
            return;
        }
        // Pops the current main-layer form before jumping to chat. This tip form is not closed
        // here.
        ZalleVik.MainUILayer.Instance.PopForm();
        SocialForm.GoToChat(new SocialItemData() 
            { m_socialGuid = (uint)curMemberData.guid, m_strName = curMemberData.Name, m_level = curMemberData.level, m_class = curMemberData.cls });
    }

    //加好友
    void OnClickAddFriend()
    {
        if (curMemberData.isRobot)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98318002), true);

            OnClickClose();
            return;
        }
        Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialAdd((long)curMemberData.guid, (byte)0);
        OnClickClose();
    }

    //指定队长
    void OnClickSignLeader()
    {
        if (curMemberData == null) return;
        if (curMemberData.isRobot)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98318003), true);

            OnClickClose();
            return;
        }        
        // During the student-quest target, leadership cannot be assigned. Unlike the robot case,
        // the tip stays open.
        if (MyTeamForm.Instance != null && MyTeamForm.Instance.m_teamTarget == TeamDef.TeamTargetType.TTT_STUDENT_QUEST)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001173), true);
            return;
        }

        // Closes before the prompt. SignLeader reads curMemberData only when OK is pressed, so the
        // field must still hold this member then.
        OnClickClose();

        MessageManager.Instance.PopMsgBox(
            String.Format(DataManager.GetStringLangById(97100709), curMemberData.Name), DataManager.GetCommandName(CommandName.eOK), new Response(SignLeader),
            DataManager.GetCommandName(CommandName.eCancel), null);
    }

    public void SignLeader(MessageBox messageBox)
    {
        Hero.MyHero.GameServerSession.m_TeamHandler.SendAssignLeader((ulong)curMemberData.guid);
    }

    //申请队长
    void OnClickApplyLeader()
    {
        Hero.MyHero.GameServerSession.m_TeamHandler.SendApplyLeader();
        OnClickClose();
    }

    //踢出队伍
    void OnClickKickMember()
    {
        if (curMemberData == null) return;

        // Kicking yourself is ignored silently, and the form stays open.
        if (curMemberData.guid == Hero.MyHero.Guid)
            return;

        OnClickClose();

        MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000316), DataManager.GetCommandName(CommandName.eOK), new Response(KickMemeber),
            DataManager.GetCommandName(CommandName.eCancel), null);
    }

    public void KickMemeber(MessageBox messageBox)
    {
        Hero.MyHero.GameServerSession.m_TeamHandler.SendRemoveMember((ulong)curMemberData.guid);
    }

    //取消跟随
    void OnClickCancelFollow()
    {
        // Only closes the tip; no follow request is sent.
        OnClickClose();
    }

    //解散队伍
    void OnClickDisbandTeam()
    {
        // The tip stays open while asking. DisbandTeam closes it after the request is sent.
        MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(510001174), DataManager.GetCommandName(CommandName.eOK), new Response(DisbandTeam),
            DataManager.GetCommandName(CommandName.eCancel), null);
    }

    public void DisbandTeam(MessageBox messageBox)
    {
        Hero.MyHero.GameServerSession.m_TeamHandler.SendDisbandTeam();
        OnClickClose();
    }

    public void OnClickClose()
    {
        SafeClose(ZalleVik.FormType.FORM_TYPE_TEAM_LEADER_TIP);
    }
}
