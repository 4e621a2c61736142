using System;
using Xunit;

public class CommanderTests : IDisposable
{
    public CommanderTests() { Client.EnterWorld(); }

    public void Dispose() { Client.CloseAll(); }

    static GangCommanderForm Open(uint players, uint crystals, uint bossPoints)
    {
        int infos = Client.Count("CMSG_BTCOMMDER_INFO(");
        Client.Click("MainView/OnClickCommander");
        Client.Wait("GangCommanderView");
        Client.Sent("CMSG_BTCOMMDER_INFO(", infos);
        Packets.Receive(OpCode.SMSG_COMMANDER_INFO, 0, players, crystals, bossPoints, 0u);
        return Client.Form<GangCommanderForm>("GangCommanderView");
    }

    [Fact]
    public void TheCommanderSeesTheBattleAndHealsOnlyWithCrystals()
    {
        Open(3, 0, 2);
        Assert.Contains("teamNum: 3/20", Client.Screen());
        Assert.Contains("coreNum: 1/2", Client.Screen());
        int heals = Client.Count("CMSG_BTCOMMDER_ADDHP");
        Client.Click("GangCommanderView/OnClickAddHp");
        Assert.Contains("tip: Not enough crystals to heal.", Client.Message());
        Packets.Receive(OpCode.SMSG_COMMANDER_UPDATE_RESOURCE, 2u, 4u);
        Assert.Contains("crystalNum: 1/4", Client.Screen());
        Client.Click("GangCommanderView/OnClickAddHp");
        Client.Sent("CMSG_BTCOMMDER_ADDHP", heals);
    }

    [Fact]
    public void ARequestForPlayersWaitsAMinuteAndNeedsRoom()
    {
        Open(20, 1, 1);
        int orders = Client.Count("CMSG_BTCOMMDER_ORDER");
        Client.Click("GangCommanderView/OnClickRequest");
        Assert.Contains("tip: The battle already has 20 players.", Client.Message());
        Packets.Receive(OpCode.SMSG_COMMANDER_INFO, 0, 19u, 1u, 1u, 0u);
        Client.Click("GangCommanderView/OnClickRequest");
        Client.Sent("CMSG_BTCOMMDER_ORDER", orders);
        Client.Click("GangCommanderView/OnClickRequest");
        Assert.Contains("tip: Wait a minute before the next request.", Client.Message());
        Assert.Equal(orders + 1, Client.Count("CMSG_BTCOMMDER_ORDER"));
    }

    [Fact]
    public void TheTeamsShowTheirMembersAndTheChangeViewListsThem()
    {
        Open(2, 0, 1);
        Packets.Receive(OpCode.SMSG_COMMANDER_INFO, 0, 2u, 0u, 1u, 1u, 0u, 2u, 501u, "Ann", 1u, 400u, 30u, 502u, "Bob", 2u, 300u, 25u);
        Client.Shows("mapCommandObj/teamGrid/0/teamNum: Team 1", "teamGrid/0/teamFight: 700", "teamGrid/0/member0/lbllv0: 30",
            "teamGrid/0/member1/lbllv1: 25", "teamGrid/0/noOrderLbl: No orders");
        Assert.DoesNotContain("lbllv2", Client.Screen());
        Client.Click("GangCommanderView/OnClickChangeTeam");
        Client.Shows("GangCommanderView/formName: Change Team", "teamChangeGrid/0/memberGrid/0/infoObj/name: Ann",
            "teamChangeGrid/0/memberGrid/1/infoObj/fighting: 300");
        Assert.False(Client.Form<GangCommanderForm>("GangCommanderView").mapCommandObj.activeSelf);
    }
}
