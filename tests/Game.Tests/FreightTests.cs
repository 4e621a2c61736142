using System;
using System.Linq;
using Xunit;

public class FreightTests : IDisposable
{
    public FreightTests() { Client.EnterWorld(); }

    public void Dispose() { Client.CloseAll(); }

    // A guild mate's freight as the server sends it: eight goods, each an id and its state.
    static void MateFreight(uint state)
    {
        object[] head = { 0, 77UL, 1, 3600, 94101u, state };
        Packets.Receive(MSG_ID.MSG_GET_GANGGOODS_OTHERINFO_RESP, head.Concat(Enumerable.Repeat((object)0u, 14)).ToArray());
    }

    // State 1 is filled (FREIGHT_STATE): a mate whose goods are all filled gets no help, one with an
    // unfilled good gets the freight view, the good at its count needed over the hero's count.
    [Fact]
    public void AMatesFreightOpensForHelpOnlyWhileAGoodIsUnfilled()
    {
        MateFreight(1);
        Assert.False(Client.IsOpen("FreightView"));
        Assert.Contains("tip: All of this freight is already filled.", Client.Message());
        MateFreight(0);
        Client.Wait("FreightView");
        Assert.Contains("FreightView/gridInfo/0/lblNum: 3/0", Client.Screen());
    }

    // The hero enters a map: the server's instance guid is server 1, the map id and the instance
    // (a guild map's instance is the guild's id).
    internal static void Enter(uint mapId, uint instance)
    {
        Packets.Receive(Command.SC_SEER_ENTERMAP_BEGIN_ID, 1UL | ((ulong)mapId << 16) | ((ulong)instance << 32));
        Assert.True(Client.RunUntil(() => !Client.IsOpen("LoadingForm"), 30), Client.Screen());
    }

    // The steward's freight button (npc_guide 9002, check_gang) asks for the freight; only in the
    // guild's own map (map_info 8) does it open the freight view, which lists the goods of the reply.
    [Fact]
    public void TheStewardsFreightButtonOpensTheFreightOnlyInTheGuildsOwnMap()
    {
        PvpNet.JoinGuild(3, 3);
        try
        {
            NpcTests.Spawn(GuildShopTests.Steward);
            NpcTests.Talk(GuildShopTests.Steward);
            int asks = Client.Count("CMSG_GANG_GOOEDS_INFO");
            Client.Click("NpcView/grideBtn/5");
            Client.Sent("CMSG_GANG_GOOEDS_INFO", asks);
            Client.Frames(2);
            Assert.False(Client.IsOpen("FreightView"));

            Enter(8, 7);
            Assert.Equal("guildhall", Hero.MyHero.mapSceneName);
            NpcTests.Spawn(GuildShopTests.Steward);
            NpcTests.Talk(GuildShopTests.Steward);
            Client.Click("NpcView/grideBtn/5");
            Client.Wait("FreightView");
            Packets.Receive(MSG_ID.MSG_GET_GANGGOODS_INFO_RESP, 1, 3600u, 94101u, 1u, 94102u, 0u, 94103u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u);
            Client.Shows("FreightView/gridInfo/0/lblName: Red Potion", "gridInfo/0/lblNum: 5/0", "gridInfo/1/lblName: Sun Stone",
                "gridInfo/2/lblName: Healing Draught", "gridInfo/2/lblNum: 3/3", "FreightView/lblinfo2: Filled: 1/8");
        }
        finally
        {
            GuildShopTests.LeaveSteward();
            Enter(1, 1);
        }
    }
}
