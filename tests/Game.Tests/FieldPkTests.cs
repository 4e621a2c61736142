using System;
using Xunit;

// Job 30: the PK mode and flags from the main view, the fight area and kill messages.
public class FieldPkTests : IDisposable
{
    public FieldPkTests() { Client.EnterWorld(); }

    public void Dispose() { Client.CloseAll(); }

    [Fact]
    public void TheHeroSwitchesItsPkModeFromTheMainViewAndSetsItsFlags()
    {
        int modes = Client.Count("CMSG_CHANGE_PKMODE");
        Client.Click("MainView/OnClickGameModel");
        Client.Click("MainView/OnClickGM3");
        Client.Sent("CMSG_CHANGE_PKMODE", modes);
        Assert.EndsWith("02000000", Client.Last("CMSG_CHANGE_PKMODE"));
        Assert.Contains("MainView/lblGameMode: Villain", Client.Screen());
        Client.Click("MainView/OnClickGM1");
        Assert.Contains("MainView/lblGameMode: Peace", Client.Screen());

        Client.Click("MainView/OnClickGM4");
        Client.Wait("PkRuleView");
        int flags = Client.Count("CMSG_CHANGE_PK_FLAG");
        Client.Type("PkRuleView/input", "90");
        Client.Click("PkRuleView/OnClickEnter");
        Assert.Contains("The PK value must be from 20 to 80.", Client.Screen());
        Client.Type("PkRuleView/input", "50");
        Client.Click("PkRuleView/OnClickEnter");
        Client.Sent("CMSG_CHANGE_PK_FLAG", flags);
        Assert.EndsWith("32000000", Client.Last("CMSG_CHANGE_PK_FLAG"));
        Assert.False(Client.IsOpen("PkRuleView"));
    }

    [Fact]
    public void TheFightAreaShowsTheHerosRecordAndRankAndJoinsTheQueue()
    {
        Client.Click("MainView/OnClickPVP");
        Client.Wait("FightAreaView");
        PvpNet.Receive(Protocol._MSG_KJ_OPEN_ARENA_MENU_RESP, 3u, 5u, 200u, 9u, 4u);
        PvpNet.Receive(Protocol._MSG_KJ_UPDATE_ARENA_MENU_RESP, (byte)2, 77u, 30u, 1u, "Ann", 8u, 20u, 2u, 400u,
            Hero.MyHero.selectGUID, 1u, 1u, Hero.MyHero.Name, 5u, 9u, 4u, 200u);
        string screen = Client.Screen();
        Assert.Contains("FightAreaView/winNum: 3", screen);
        Assert.Contains("FightAreaView/maxWinNum: 5", screen);
        Assert.Contains("FightAreaView/score: 200", screen);
        Assert.Contains("FightAreaView/rank: 2", screen);
        Assert.Contains("fightPlayerGrid/0/name: Ann", screen);

        Client.Click("FightAreaView/OnClickJoinFight");
        Client.Wait("MessageBox");
        Assert.Contains("Join the fight area queue?", Client.Screen());
        int joins = Client.Count("CMSG_ARENA_JOIN_QUEUE");
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Client.Sent("CMSG_ARENA_JOIN_QUEUE", joins);
        Assert.EndsWith("0000", Client.Last("CMSG_ARENA_JOIN_QUEUE"));
    }
}
