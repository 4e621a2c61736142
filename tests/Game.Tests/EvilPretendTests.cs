using Xunit;
using ZalleVik;

// Job 25: the evil-pretend team challenge: finding its maps from the team form, its attempts.
public class EvilPretendTests
{
    [Fact]
    public void TheHuntingLeaderFindsTheMapsAndWalksToOne()
    {
        Client.EnterWorld();
        TeamTests.MakeTeam(Hero.MyHero.Guid, TeamDef.TeamTargetType.TTT_MINE_REFRESH);
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_CREATE_REASON, (byte)TeamDef.TEAMCREATERES.TEAM_CREATE_REASON_CREATE);
        Client.Frames(2);
        Client.Click("MyTeamForm/OnClickEnter");
        Client.Shows("EvilPretendFindView/mapGrid/0/mapName: Haunted Mine");
        Client.Click("EvilPretendFindView/mapGrid/0");
        Assert.Equal(3072u, Hero.MyHero.MyMoveToAction.NpcId);
        Assert.False(Client.IsOpen("EvilPretendFindView"));
        Assert.False(Client.IsOpen("MyTeamForm"));
        TeamTests.LeaveTeam();
    }

    [Fact]
    public void TheChallengeShowsItsAttemptsAndStaysShutOutsideItsHours()
    {
        Client.EnterWorld();
        int mark = Client.Mark();
        MainUILayer.Instance.PushForm("EvilPretendForm");
        Assert.Contains("bytes: ", Client.Since(mark, (int)OpCode.CMSG_GET_SYS_USETIMES_LIMITTIMES));
        Client.Receive(Packets.Make((ushort)OpCode.SMSG_GET_SYS_USETIMES_LIMITTIMES, 1u, 1, 3));
        Client.Frames(2);
        Client.Shows("EvilPretendForm/challengeNum: Attempts left 2/3", "EvilPretendForm/openLevel: Opens at Lv 30",
            "EvilPretendForm/teamNum: Make a team first.");
        Client.Click("EvilPretendForm/OnClickFind");
        Client.Shows("The hunt is not open now.");
        Assert.False(Client.Form<EvilPretendForm>("EvilPretendForm").tips.activeSelf);
        MainUILayer.Instance.PopForm();
    }
}
