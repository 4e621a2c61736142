using System;
using Xunit;

// The battle commander. On the league's main battlefield (map_info 9301), the battle's short report that
// names the hero its commander shows the main view's commander button, which opens GangCommanderView on the teams
// the server lists.
public class CommanderTests : IDisposable
{
    public CommanderTests()
    {
        Client.EnterWorld();
        DungeonTests.Enter(9301, "leaguewar", "League: Main City");
    }

    public void Dispose()
    {
        Client.CloseAll();
        DungeonTests.Enter(1, "map01", "Green Valley");
        Hero.MyHero.IsAutoAction = false;
    }

    // The report (LeagueHandler.HandleGangBattleInfoSimpleResp: kills, crystals, start, no chariots,
    // the commander), the button, and the server's answer to the form's request: players, crystals,
    // boss points, then the teams (count, and each one's target and members).
    static void Open(uint players, uint crystals, uint bossPoints, params object[] teams)
    {
        Packets.Receive(GAME_OPCODE.SMSG_GANG_BATTLE_INFO_SIMPLE_RESP, (ushort)3, (ushort)0, 0f, (ushort)1, (ushort)0, 0f, 0u, 0u, 0u, PvpNet.Me);
        Assert.True(Client.Form<MainView>("MainView").commanderBtnObj.activeSelf);
        int infos = Client.Count("CMSG_BTCOMMDER_INFO(");
        Client.Click("MainView/OnClickCommander");
        Client.Wait("GangCommanderView");
        Client.Sent("CMSG_BTCOMMDER_INFO(", infos);
        Packets.Receive(OpCode.SMSG_COMMANDER_INFO, 0, players, crystals, bossPoints, teams);
    }

    [Fact]
    public void TheCommanderSeesTheTeamsAndHealsOnlyWithCrystals()
    {
        Open(2, 0, 1, 1u, 0u, 2u, 501u, "Ann", 1u, 400u, 30u, 502u, "Bob", 2u, 300u, 25u);
        Client.Shows("GangCommanderView/formName: Battle command", "teamNum: 2/20", "coreNum: 1/1", "mapCommandObj/teamGrid/1000/teamNum: Team 1",
            "teamGrid/1000/teamFight: 700", "teamGrid/1000/member0/lbllv0: 30", "teamGrid/1000/member1/lbllv1: 25", "teamGrid/1000/noOrderState/noOrderLbl: No orders");
        Assert.DoesNotContain("lbllv2", Client.Screen());
        int heals = Client.Count("CMSG_BTCOMMDER_ADDHP");
        Client.Click("GangCommanderView/OnClickAddHp");
        Assert.Equal("Not enough crystals to heal.", Client.Hint(true));
        Packets.Receive(OpCode.SMSG_COMMANDER_UPDATE_RESOURCE, 2u, 4u);
        Assert.Contains("crystalNum: 1/4", Client.Screen());
        Client.Click("GangCommanderView/OnClickAddHp");
        Client.Sent("CMSG_BTCOMMDER_ADDHP", heals);

        Client.Click("GangCommanderView/OnClickChangeTeam");
        Client.Shows("GangCommanderView/formName: Change Team", "teamChangeGrid/1000/memberGrid/1000/infoObj/name: Ann",
            "teamChangeGrid/1000/memberGrid/1001/infoObj/fighting: 300");
        Assert.False(Client.Form<GangCommanderForm>("GangCommanderView").mapCommandObj.activeSelf);
        int changes = Client.Count("CMSG_BTCOMMDER_UPDATE_TEAM(");
        Client.Click("GangCommanderView/OnClickEnsureChange");
        Client.Sent("CMSG_BTCOMMDER_UPDATE_TEAM(", changes);
        Assert.EndsWith(Packets.Hex(1, 5, 501, 502, 0, 0, 0), Client.Last("CMSG_BTCOMMDER_UPDATE_TEAM("));
    }

    // The call for players on the league's map (type 11) sends string 98313000 for no one team (-1), which the server
    // hands back as a notice in the chat.
    [Fact]
    public void ARequestForPlayersWaitsAMinuteAndNeedsRoom()
    {
        Open(20, 1, 1, 0u);
        int orders = Client.Count("CMSG_BTCOMMDER_ORDER");
        Client.Click("GangCommanderView/OnClickRequest");
        Assert.Equal("The battle already has 20 players.", Client.Hint(true));
        Packets.Receive(OpCode.SMSG_COMMANDER_INFO, 0, 19u, 1u, 1u, 0u);
        Client.Click("GangCommanderView/OnClickRequest");
        Client.Sent("CMSG_BTCOMMDER_ORDER", orders);
        Assert.EndsWith(Packets.Hex(uint.MaxValue, 98313000), Client.Last("CMSG_BTCOMMDER_ORDER"));
        Packets.Receive(OpCode.SMSG_COMMANDER_ORDER_RESP, 98313000u);
        Client.Shows("[Notice] Your commander calls for reinforcements in the league war!");
        Client.Click("GangCommanderView/OnClickRequest");
        Assert.Equal("Wait a minute before the next request.", Client.Hint(true));
        Assert.Equal(orders + 1, Client.Count("CMSG_BTCOMMDER_ORDER"));
    }

    // Repair mode (a crystal to spend, global_var 1) leaves only the towers and the crystal toggle to tap:
    // a tap on a team does not pick it until the toggle ends the mode.
    [Fact]
    public void RepairModeLeavesOnlyTheTowersToTap()
    {
        Open(2, 1, 1, 1u, 0u, 1u, 501u, "Ann", 1u, 400u, 30u);
        GangCommanderForm form = Client.Form<GangCommanderForm>("GangCommanderView");
        Client.Click("GangCommanderView/OnClickRepairTower");
        Assert.True(form.crystalTog.value);
        Client.Click("GangCommanderView/mapCommandObj/teamGrid/1000");
        Assert.Equal(GangCommanderForm.OperationFlagType.TypeFixTower, form.OperationFlag);
        Client.Click("GangCommanderView/OnClickRepairTower");
        Assert.False(form.crystalTog.value);
        Client.Click("GangCommanderView/mapCommandObj/teamGrid/1000");
        Assert.Equal(GangCommanderForm.OperationFlagType.TypeTeamOrder, form.OperationFlag);
    }

    // A team is picked, then a tower of the battle (creature_prototype 7301, type 11) on the map: the team is sent
    // against it, and once the server confirms, the team's row shows its order.
    [Fact]
    public void TheCommanderSendsAPickedTeamAgainstATower()
    {
        CreatureController tower = UnitRuntimeTests.SpawnCreature(Hero.MyHero.Controller.PositionReal + new UnityEngine.Vector3(3, 0, 3), 80, 7301);
        try
        {
            uint low = tower.m_Creature.GuidLow;
            Open(2, 1, 1, 1u, 0u, 1u, 501u, "Ann", 1u, 400u, 30u);
            Client.Shows("teamGrid/1000/noOrderState/noOrderLbl: No orders");
            Client.Click("GangCommanderView/mapCommandObj/teamGrid/1000");
            Assert.Equal(GangCommanderForm.OperationFlagType.TypeTeamOrder, Client.Form<GangCommanderForm>("GangCommanderView").OperationFlag);
            int orders = Client.Count("CMSG_BTCOMMDER_UPDATE_TARGET(");
            Client.Click("GangCommanderView/mapCommandObj/towerGrid/1000");
            Client.Sent("CMSG_BTCOMMDER_UPDATE_TARGET(", orders);
            Assert.EndsWith(Packets.Hex(0, low), Client.Last("CMSG_BTCOMMDER_UPDATE_TARGET("));
            Packets.Receive(OpCode.SMSG_COMMANDER_INFO, 0, 2u, 1u, 1u, 1u, low, 1u, 501u, "Ann", 1u, 400u, 30u);
            Assert.DoesNotContain("teamGrid/1000/noOrderState/noOrderLbl", Client.Screen());
        }
        finally
        {
            Client.CloseAll();
            UnitRuntimeTests.Remove(tower);
        }
    }
}
