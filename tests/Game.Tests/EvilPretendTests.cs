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

    // The server's clock at that time of day (module_config row 89 opens 12:00-14:00 and 19:00-21:00).
    static void At(int hour)
    {
        Hero.MyHero.GameServerTime = UnityHelper.DateTimeToUnixTimestamp(new System.DateTime(2024, 5, 6, hour, 30, 0));
    }

    [Fact]
    public void TheChallengeShowsItsAttemptsAndStaysShutOutsideItsHours()
    {
        Client.EnterWorld();
        uint now = Hero.MyHero.GameServerTime;
        At(10);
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
        Hero.MyHero.GameServerTime = now;
    }

    // In its hours the hunt shows instance 590's rewards and finds its maps.
    [Fact]
    public void InItsHoursTheHuntShowsItsRewardsAndFindsItsMaps()
    {
        Client.EnterWorld();
        uint now = Hero.MyHero.GameServerTime;
        At(12);
        MainUILayer.Instance.PushForm("EvilPretendForm");
        Client.Frames(2);
        Client.Shows("EvilPretendForm/rewardGrid/0/m_lblNumber: 5000", "EvilPretendForm/rewardGrid/2/m_lblName: Forge Stone",
            "EvilPretendForm/rewardGrid/3/m_lblName: Jade Charm");
        Client.Click("EvilPretendForm/OnClickFind");
        Client.Shows("EvilPretendForm/mapGrid/0/mapName: Haunted Mine");
        MainUILayer.Instance.PopForm();
        Hero.MyHero.GameServerTime = now;
    }
}
