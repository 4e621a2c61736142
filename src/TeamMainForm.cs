/*
 * The team panel lists the hero's team members, padded with empty entries up to
 * TeamDef.MAX_TEAM_MEMBER. From it the leader can toggle auto-matching or advertise the team in
 * server chat. OnReset rebuilds the list from Hero.MyHero.m_Team, and a TEAM_UPDATE event marks
 * the form dirty. The match button's label follows the shared TeamHandler.m_isMathing flag.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class TeamMainForm : TableForm
{
    /// <summary>
    /// Set on Awake and cleared on destroy only by the same instance, so a newer form's reference
    /// is not wiped.
    /// </summary>
    public static TeamMainForm Instance;

    public UIItemGrid memberGrid;
    public UIButton btn_atuoMatch;
    /// <summary>
    /// True when some other member who is not a robot is offline; it is recomputed on every reset.
    /// </summary>
    public bool isOtherOutLine = false;

    private List<UIItemData> m_members = new List<UIItemData>();
    /// <summary>
    /// Starts at -10 so that a speak at time 0 already passes the 10 second check, because 0 minus
    /// -10 is 10, which is not below 10.
    /// </summary>
    private float m_lastSpeakTime = -10f;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnReset()
    {
        base.OnReset();
        m_members.Clear();
        isOtherOutLine = false;
        Team team = Hero.MyHero.m_Team;
        if (team != null)
        {
            foreach (KeyValuePair<ulong, Character_Info> kv in team.m_members)
            {
                Character_Info info = kv.Value;
                GameUITeamInfo.TeamMember member = new GameUITeamInfo.TeamMember();
                member.guid = info.guid;
                member.Name = info.name;
                member.level = info.lastLevel;
                member.cls = info.cls;
                member.IsLeader = info.guid == team.m_leaderGuid;
                member.IsOnline = info.isOnline;
                member.isRobot = info.isRobot;
                member.weapon = info.weaponId;
                member.weaponEffectId = info.weaponEffectId;
                m_members.Add(member);
                // The hero itself is skipped, and robots never count as offline.
                if (info.guid != Hero.MyHero.Guid && !info.isOnline && !info.isRobot)
                {
                    isOtherOutLine = true;
                }
            }
        }
        // Blank TeamMember entries fill the free slots; with two members and a maximum of four,
        // two blanks are added.
        while (m_members.Count < TeamDef.MAX_TEAM_MEMBER)
        {
            m_members.Add(new GameUITeamInfo.TeamMember());
        }
        memberGrid.DataProvider = m_members;
        ShowMatchText();
    }

    public void ShowMatchText()
    {
        // Both branches use the same button and sprite; only the label's string id depends on the
        // matching state.
        if (TeamHandler.m_isMathing)
            UnityHelper.ShowOrHideBtn(btn_atuoMatch, true, DataManager.GetStringLangById(510001166), "AnNiu(Da)");
        else
            UnityHelper.ShowOrHideBtn(btn_atuoMatch, true, DataManager.GetStringLangById(510001167), "AnNiu(Da)");
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the form is hidden.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (args.Type == MPETypes.TEAM_UPDATE)
        {
            Dirty(true);
        }
    }

    // The leader starts or stops matching players for the team's target.
    public void OnClickAutoMatch()
    {
        Team team = Hero.MyHero.m_Team;
        // Only the leader may toggle matching; anyone else gets a message box.
        if (team == null || team.m_leaderGuid != Hero.MyHero.Guid)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001135), true);
            return;
        }
        if (TeamHandler.m_isMathing)
        {
            GameSession.Instance.m_TeamHandler.SendTeamMatchCancel();
        }
        else
        {
            // The team's current target is sent as the match goal.
            GameSession.Instance.m_TeamHandler.SendTeamMatch((uint)team.m_teamTarget, false);
        }
        // The label is refreshed from TeamHandler.m_isMathing as it stands right after the send
        // call.
        ShowMatchText();
    }

    // A challenge started by the leader ends the matching shown here.
    public void ResetAutoMacth()
    {
        TeamHandler.m_isMathing = false;
        ShowMatchText();
    }

    // Posts the team's target to the server channel with a join link, at most once in 10 seconds.
    public void OnClickSpeak()
    {
        Team team = Hero.MyHero.m_Team;
        if (team == null || team.m_leaderGuid != Hero.MyHero.Guid)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000096), true);
            return;
        }
        // A speak at 12.0 s blocks further speaks until 22.0 s.
        if (Time.time - m_lastSpeakTime < 10f)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000095), true);
            return;
        }
        // The time is stamped before the message goes out, so the cool-down starts even when
        // nothing further happens.
        m_lastSpeakTime = Time.time;
        // The link is "map" followed by the hero's guid, carried in the chat url tag.
        string link = "map" + Hero.MyHero.Guid;
        string txt = string.Format("[url={0}][{1}]【{2}】[-][/url]{3}", link, "FFFF7F",
            UnityHelper.ShowTeamTargetName(team.m_teamTarget), DataManager.GetStringLangById(510000613));
        GameSession.Instance.m_ChatSocialHandler.SendChatMessage(ChatDef.MessageType.tServer, 0, txt);
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000097), true);
    }
}
