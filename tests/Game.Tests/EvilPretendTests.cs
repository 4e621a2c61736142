using Xunit;
using ZalleVik;

// The evil-pretend team challenge: finding its maps from the team form, its attempts.
public class EvilPretendTests
{
    // The hunt is the team hall's goal 37 (module 24): a team made for it there, once the server makes it, is led to its
    // maps in the hunt's hours, and refused out of them.
    [Fact]
    public void TheHuntingLeaderFindsTheMapsInTheHuntsHoursAndWalksToOne()
    {
        Client.EnterWorld();
        Client.Level(30);
        uint now = Hero.MyHero.GameServerTime;
        At(12);
        try
        {
            Client.Form<MainView>("MainView").m_toggleTeam.value = true;
            Client.Click("MainView/OnClickTeamTable");
            Client.Click("TeamHallForm/leftScoll/leftGrid/1004");
            Client.Click("TeamHallForm/leftScoll/leftGrid/1004/grid/1000");
            int mark = Client.Mark();
            Client.Click("TeamInfoForm/OnClickCreate");
            Assert.Contains("bytes: 25000000", Client.Since(mark, (int)OpCode.SMSG_RAID_TEAM_REQEST));
            TeamTests.MakeTeam(Hero.MyHero.Guid, (TeamDef.TeamTargetType)37);
            Packets.Receive(GAME_OPCODE.SMSG_TEAM_CREATE_REASON, (byte)TeamDef.TEAMCREATERES.TEAM_CREATE_REASON_CREATE);
            Client.Frames(2);
            Client.Shows("MyTeamForm/lbl_name: Mine run");
            At(10);
            Client.Click("MyTeamForm/OnClickEnter");
            Assert.Equal("It is not open at this time.", Client.Hint(true));
            Assert.False(Client.IsOpen("EvilPretendFindView"));
            At(12);
            Client.Click("MyTeamForm/OnClickEnter");
            Client.Shows("EvilPretendFindView/mapGrid/1000/mapName: Haunted Mine");
            int walks = Client.Count("CMSG_MOVE_START_PATH(");
            Client.Click("EvilPretendFindView/mapGrid/1000");
            Client.Sent("CMSG_MOVE_START_PATH(", walks);
            Assert.Equal(3072u, Hero.MyHero.MyMoveToAction.NpcId);
            Assert.False(Client.IsOpen("EvilPretendFindView"));
            Assert.False(Client.IsOpen("MyTeamForm"));
            Client.Stand();
        }
        finally
        {
            Hero.MyHero.GameServerTime = now;
            TeamHallForm.curSelectTeamType = TeamDef.TeamTargetType.TTT_ALL;
            Client.Level(1);
            TeamTests.LeaveTeam();
        }
    }

    // The server's clock at that time of day (the hunt, module_config rows 24 and 89, opens 12:00-14:00 and 19:00-21:00).
    internal static void At(int hour)
    {
        Hero.MyHero.GameServerTime = UnityHelper.DateTimeToUnixTimestamp(new System.DateTime(2024, 5, 6, hour, 30, 0));
    }

    // Nothing in the program opens EvilPretendForm (it has no form type, no caller and no guide row),
    // so it is pushed by its prefab name. Outside its hours the hunt refuses to find its maps; in its
    // evening hours it finds them.
    [Fact]
    public void TheHuntShowsItsAttemptsAndRewardsAndFindsItsMapsOnlyInItsHours()
    {
        Client.EnterWorld();
        uint now = Hero.MyHero.GameServerTime;
        At(10);
        int mark = Client.Mark();
        MainUILayer.Instance.PushForm("EvilPretendForm");
        Assert.Contains("bytes: ", Client.Since(mark, (int)OpCode.CMSG_GET_SYS_USETIMES_LIMITTIMES));
        Client.Receive(Packets.Make(OpCode.SMSG_GET_SYS_USETIMES_LIMITTIMES, (uint)SysLimitedModuleType.EVIL_DISGUISE, 1, 3));
        Client.Frames(2);
        Client.Shows("EvilPretendForm/challengeNum: Attempts left 2/3", "EvilPretendForm/openLevel: Opens at Lv 30",
            "EvilPretendForm/teamNum: Make a team first.", "rewardGrid/1000/m_lblNumber: 5000", "rewardGrid/1002/m_lblName: Forge Stone");
        // The help times come on the same reply and leave the hunt's attempts as they are.
        Client.Receive(Packets.Make(OpCode.SMSG_GET_SYS_USETIMES_LIMITTIMES, (uint)SysLimitedModuleType.HELP_TIMES, 2, 8));
        Client.Frames(2);
        Client.Shows("EvilPretendForm/challengeNum: Attempts left 2/3");
        Client.Hint(true);
        Client.Click("EvilPretendForm/OnClickFind");
        Assert.Equal("The hunt is not open now.", Client.Hint(true));
        Assert.DoesNotContain("mapGrid/1000", Client.Screen());
        MainUILayer.Instance.PopForm();

        At(19);
        MainUILayer.Instance.PushForm("EvilPretendForm");
        Client.Frames(2);
        Client.Click("EvilPretendForm/OnClickFind");
        Assert.Equal(string.Empty, Client.Hint(true));
        Client.Shows("EvilPretendForm/mapGrid/1000/mapName: Haunted Mine");
        MainUILayer.Instance.PopForm();
        Hero.MyHero.GameServerTime = now;
    }
}
