using Xunit;
using ZalleVik;

// Job 24: dungeons from the world map: browsing them and challenging alone or as a team.
public class DungeonTests
{
    static void OpenDungeons()
    {
        Client.EnterWorld();
        Client.Click("MainView/OnClickInstanceMap");
        Client.Click("WorldMap/OnClickWorldMap");
        Client.Click("WorldMap/OnClickHamatan");
    }

    static void CloseAll()
    {
        Client.CloseAll();
        Client.Level(1);
    }

    [Fact]
    public void TheWorldMapOpensTheDungeonsAndAChallengeGoesOutAlone()
    {
        Client.EnterWorld();
        Client.Level(20);
        OpenDungeons();
        Client.Shows("JihadView/m_grid_Instance/0/lbl_dungeonName: Wolf Den (Lv 10)", "JihadView/lbl_team: Not in a team");
        int mark = Client.Mark();
        Client.Click("JihadView/OnClickStartChallenge");
        Assert.Contains("bytes: 33230000", Client.Since(mark, (int)OpCode.CMSG_ONE_CAN_CHALLENGE));
        CloseAll();
    }

    [Fact]
    public void DungeonsStayShutBelowLevelTen()
    {
        Client.EnterWorld();
        Client.Level(1);
        OpenDungeons();
        Client.Shows("This opens at level 10.");
        Assert.False(Client.IsOpen("JihadView"));
        CloseAll();
    }

    [Fact]
    public void InATeamOnlyTheLeaderChallengesAndForTheWholeTeam()
    {
        Client.EnterWorld();
        Client.Level(20);
        TeamTests.MakeTeam(99, TeamDef.TeamTargetType.TTT_ALL);
        OpenDungeons();
        Client.Shows("JihadView/lbl_team: In a team");
        int mark = Client.Mark();
        Client.Click("JihadView/OnClickStartChallenge");
        Client.Shows("Only the leader can start the challenge.");
        TeamTests.MakeTeam(Hero.MyHero.Guid, TeamDef.TeamTargetType.TTT_ALL);
        Client.Click("JihadView/OnClickStartChallenge");
        Assert.Contains("bytes: 33230000", Client.Since(mark, (int)OpCode.CMSG_LEAD_TEAM_CHALLENGE));
        Assert.Single(Client.Since(mark, (int)OpCode.CMSG_LEAD_TEAM_CHALLENGE).Trim().Split('\n'));
        TeamTests.LeaveTeam();
        CloseAll();
    }

    // map_level: the dungeons up to the hero's level are paged through, one at a time; one above it
    // refuses the challenge.
    [Fact]
    public void TheDungeonsArePagedAndOneAboveTheHerosLevelIsRefused()
    {
        Client.EnterWorld();
        Client.Level(35);
        OpenDungeons();
        Client.Shows("JihadView/m_grid_Instance/0/lbl_dungeonName: Bat Cave (Lv 30)");
        int mark = Client.Mark();
        Client.Click("JihadView/OnClickStartChallenge");
        Assert.Contains("bytes: " + Packets.Hex(9021), Client.Since(mark, (int)OpCode.CMSG_ONE_CAN_CHALLENGE));
        Client.Click("JihadView/OnClickPre");
        Client.Shows("JihadView/m_grid_Instance/0/lbl_dungeonName: Wolf Den (Lv 10)");
        Client.Click("JihadView/OnClickNext");
        Client.Click("JihadView/OnClickNext");
        Client.Click("JihadView/OnClickNext");
        Client.Shows("JihadView/m_grid_Instance/0/lbl_dungeonName: Old Mine (Lv 40)");
        int sent = Client.Count("CMSG_ONE_CAN_CHALLENGE(");
        Client.Click("JihadView/OnClickStartChallenge");
        Client.Shows("Your level is too low for this dungeon.");
        Assert.Equal(sent, Client.Count("CMSG_ONE_CAN_CHALLENGE("));
        CloseAll();
    }
}
