using Xunit;
using ZalleVik;

// Job 22: teams, the team form and the team hall.
public class TeamTests
{
    static object[] Member(ulong guid, string name, byte level, bool online)
    {
        return new object[] { guid, name, 1u, (byte)0, 0u, 0u, level, (byte)100, (byte)100, 900u, online, false, 0u, 0u, 0u, 0u };
    }

    // A team of the hero and others, led by the leader, with the goal given.
    public static void MakeTeam(ulong leader, TeamDef.TeamTargetType goal, params object[][] others)
    {
        System.Collections.Generic.List<object> f = new System.Collections.Generic.List<object>
        {
            leader, 0u, (uint)goal, 1u, 60u, (byte)(others.Length + 1)
        };
        f.AddRange(Member(Hero.MyHero.Guid, Hero.MyHero.Name, 1, true));
        foreach (object[] o in others) f.AddRange(o);
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_CREATE, f.ToArray());
    }

    public static void LeaveTeam()
    {
        if (Hero.MyHero.m_Team != null) Packets.Receive(GAME_OPCODE.SMSG_TEAM_DISBAND, false);
        Client.CloseAll();
    }

    [Fact]
    public void ANewTeamOpensTheTeamFormWithItsMembers()
    {
        Client.EnterWorld();
        MakeTeam(Hero.MyHero.Guid, TeamDef.TeamTargetType.TTT_BIAO_CHE, Member(77, "Tom", 35, false));
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_CREATE_REASON, (byte)TeamDef.TEAMCREATERES.TEAM_CREATE_REASON_CREATE);
        Client.Frames(2);
        Client.Shows("You have made a team.", "MyTeamForm/lbl_name: Escort raid", "MyTeamForm/lbl_level: Lv 1-60",
            "lbl_name: " + Hero.MyHero.Name, "memberGrid/1/lbl_name: Tom", "memberGrid/1/lbl_level: Lv 35");
        LeaveTeam();
        Assert.Null(Hero.MyHero.m_Team);
        Assert.False(Client.IsOpen("MyTeamForm"));
    }

    [Fact]
    public void AnInvitationAskedAndAcceptedAnswersTheInviterButNotOneFromTheHero()
    {
        Client.EnterWorld();
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_INVITE, Hero.MyHero.Guid, Hero.MyHero.Name, true, "");
        Client.Shows("The invitation was sent.");
        Assert.False(Client.IsOpen("MessageBox"));
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_INVITE, 88ul, "Sue", true, "");
        Client.Shows("Sue invites you to a team.");
        int mark = Client.Mark();
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Assert.Contains("bytes: 580000000101", Client.Since(mark, (int)OpCode.CMSG_TEAM_INVITE_RESPOND));
    }

    [Fact]
    public void AMemberLeavingDropsFromTheFormAndTheHeroLeavingClosesIt()
    {
        Client.EnterWorld();
        MakeTeam(Hero.MyHero.Guid, TeamDef.TeamTargetType.TTT_BIAO_CHE, Member(77, "Tom", 35, true));
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_CREATE_REASON, (byte)TeamDef.TEAMCREATERES.TEAM_CREATE_REASON_CREATE);
        Client.Frames(2);
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_MEMBER_QUIT, 77ul, false);
        Client.Frames(2);
        Assert.DoesNotContain("memberGrid/1/lbl_name", Client.Screen());
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_DISBAND, true, false);
        Client.Shows("The team will be disbanded.");
        Assert.NotNull(Hero.MyHero.m_Team);
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_MEMBER_QUIT, Hero.MyHero.Guid, false);
        Client.Frames(2);
        Assert.False(Client.IsOpen("MyTeamForm"));
        LeaveTeam();
    }

    [Fact]
    public void EnteringTheGoalIsForTheLeaderAndAnEscortRaidNeedsTwoToFourOfLevelThirty()
    {
        Client.EnterWorld();
        MakeTeam(99, TeamDef.TeamTargetType.TTT_BIAO_CHE, Member(99, "Lee", 40, true));
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_MY_TEAM);
        Client.Frames(2);
        Client.Click("MyTeamForm/OnClickEnter");
        Client.Shows("Only the leader can do that.");
        MakeTeam(Hero.MyHero.Guid, TeamDef.TeamTargetType.TTT_BIAO_CHE);
        Client.Frames(2);
        Client.Click("MyTeamForm/OnClickEnter");
        Client.Shows("An escort raid needs at least two members.");
        MakeTeam(Hero.MyHero.Guid, TeamDef.TeamTargetType.TTT_BIAO_CHE, Member(77, "Tom", 35, true));
        Client.Frames(2);
        Client.Click("MyTeamForm/OnClickEnter");
        Client.Shows(Hero.MyHero.Name + "'s level is too low.");
        LeaveTeam();
    }

    [Fact]
    public void AKickVoteIsAnsweredYes()
    {
        Client.EnterWorld();
        Packets.Receive((GAME_OPCODE)OpCode.SMSG_VOTE_TO_ALL, "Tom");
        Client.Shows("Vote to kick Tom from the team?");
        int mark = Client.Mark();
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Assert.Contains("bytes: 01", Client.Since(mark, (int)OpCode.CMSG_VOTE_REPLY));
    }
}
