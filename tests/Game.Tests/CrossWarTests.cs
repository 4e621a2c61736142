using System;
using System.Text.RegularExpressions;
using Xunit;

// The client's side of the cross-server war, the login handed over by the game server
// and the battle result; the cross server itself is the game-server stand-in's port.
public class CrossWarTests : IDisposable
{
    public CrossWarTests() { Client.EnterWorld(); }

    public void Dispose()
    {
        Hero.MyHero.DisConnectCrossServer();
        Client.CloseAll();
    }

    [Fact]
    public void TheHandedOverAddressAndTokenOpenACrossLogin()
    {
        string port = Regex.Match(Client.ServerLog, @"game session on 127\.0\.0\.1:(\d+)").Groups[1].Value;
        int connections = Client.Count("++ game connection"), logins = Client.Count("CMSG_CROSS_LOGIN");
        PvpNet.Receive(OpCode.CROSS_REQUEST_SERVER_RESP, "127.0.0.1", uint.Parse(port), "tok");
        Client.Sent("CMSG_CROSS_LOGIN", logins);
        Assert.Equal(connections + 1, Client.Count("++ game connection"));
        Assert.EndsWith("746f6b", Client.Last("CMSG_CROSS_LOGIN"));
        Assert.True(Hero.MyHero.m_bCross);
    }

    // The rows open sorted by kills; a sort button of either camp sorts its rows again by its count.
    [Fact]
    public void TheBattleResultSplitsPlayersByCampPutsTopKillersFirstMarksLeadersAndReSortsOnAButton()
    {
        Func<ulong, int, int, uint, string, object[]> row = (guid, kills, deaths, camp, name) => new object[] { guid, kills, 0, deaths, 0, camp, 1u, name, 0u, 0u, 30u };
        // Result byte 0: the defenders won, the hero's camp (0).
        PvpNet.Receive(OpCode.CROSS_BATTLE_INFO_RESP, (byte)0, 5u, 21u, 31u,
            row(20, 1, 3, 1, "Ann"), row(21, 6, 0, 1, "Bob"), row(31, 2, 1, 2, "Cy"), row(32, 0, 4, 2, "Dee"), row(40, 9, 0, 3, "Odd"), 0u);
        Client.Wait("CrossWarResultView");
        CrossHandler cross = Hero.MyHero.GameServerSession.m_crossHandler;
        Assert.Equal(new[] { "Bob", "Ann" }, cross.m_lstResultBlue.ConvertAll(r => ((CrossResult)r).name));
        Assert.True(((CrossResult)cross.m_lstResultBlue[0]).isleader && ((CrossResult)cross.m_lstResultRed[0]).isleader);
        CrossWarResultView view = Client.Form<CrossWarResultView>("CrossWarResultView");
        Assert.Equal("2", view.lblNum[0].text);
        Assert.Equal("2", view.lblNum[1].text);
        Assert.True(view.gbResult.activeSelf);
        Assert.Equal("lbl_success_2", view.iconResult.spriteName);
        Client.Shows("gridblue/1000/playerName: Bob", "gridblue/1000/killNum: 6", "gridblue/1000/level: 30", "gridblue/1001/playerName: Ann",
            "gridred/1000/playerName: Cy", "gridred/1000/deadNum: 1", "gridred/1001/playerName: Dee");
        Assert.True(Client.Form<CrossWarResultView>("CrossWarResultView").gridblue.transform.Find("1000/leaderObj").gameObject.activeSelf);
        Assert.False(Client.Form<CrossWarResultView>("CrossWarResultView").gridblue.transform.Find("1001/leaderObj").gameObject.activeSelf);
        Client.Click("CrossWarResultView/OnClickdeadnum");
        Client.Shows("gridblue/1000/playerName: Ann", "gridblue/1000/deadNum: 3", "gridblue/1001/playerName: Bob", "gridred/1000/playerName: Cy");
        Client.Click("CrossWarResultView/OnClickdeadnumR");
        Client.Shows("gridred/1000/playerName: Dee", "gridred/1000/deadNum: 4", "gridred/1001/playerName: Cy");
    }

    // The practice battle's result: the hero's row from the server, first with the most kills, and the practice
    // guards (creature_prototype 603005-603014 against, 603019-603028 beside the hero, each with 0 or 1 kill at
    // random) by their names.
    [Fact]
    public void ThePracticeBattlesResultListsTheHeroAndThePracticeGuards()
    {
        PvpNet.Receive(OpCode.CROSS_LEARN_BATTLE_INFO_RESP, 4u, 2u, 0u);
        Client.Wait("CrossWarResultView");
        Client.Shows("gridblue/1000/playerName: " + Hero.MyHero.Name, "gridblue/1000/killNum: 4", "gridblue/1010/playerName: ",
            "gridred/1009/playerName: ", "playerName: Azure Guard X", "playerName: Crimson Guard I", "playerName: Crimson Guard X");
    }
}
