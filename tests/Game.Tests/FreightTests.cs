using Xunit;

// The guild freight, opened by the guild steward's button in the guild's own base.
public class FreightTests
{
    public FreightTests() { Client.EnterWorld(); }

    // The hero enters a map: the server's instance guid is server 1, the map id and the instance
    // (a guild map's instance is the guild's id).
    internal static void Enter(uint mapId, uint instance)
    {
        Packets.Receive(Command.SC_SEER_ENTERMAP_BEGIN_ID, 1UL | ((ulong)mapId << 16) | ((ulong)instance << 32));
        Assert.True(Client.RunUntil(() => !Client.IsOpen("LoadingForm"), 30), Client.Screen());
    }

    // The steward's freight button (npc_guide 9002, check_gang) asks for the freight; it opens the freight view
    // only for a member of the guild whose map the hero is in. It counts the filled goods; a good the bag cannot
    // fill leads to where its item is got, and is filled once the bag holds enough; a guild mate's freight that
    // is all filled gets no help.
    [Fact]
    public void TheStewardsFreightOpensForTheGuildsMemberAndFillsAGoodOnceTheBagHoldsEnough()
    {
        PvpNet.JoinGuild(3, 3);
        Items.Bag(901, 942001, 20, 1);
        try
        {
            GuildShopTests.EnterGuildMap();
            Assert.Equal("guildhall", Hero.MyHero.mapSceneName);
            PvpNet.LeaveGuild();
            NpcTests.Talk(GuildShopTests.Steward);
            int asks = Client.Count("CMSG_GANG_GOOEDS_INFO");
            Client.Click("NpcView/gbBtnGuide/grideBtn/1005");
            Client.Sent("CMSG_GANG_GOOEDS_INFO", asks);
            Client.Frames(2);
            Assert.False(Client.IsOpen("FreightView"));

            PvpNet.JoinGuild(3, 3);
            NpcTests.Talk(GuildShopTests.Steward);
            Client.Click("NpcView/gbBtnGuide/grideBtn/1005");
            Client.Wait("FreightView");
            Packets.Receive(MSG_ID.MSG_GET_GANGGOODS_INFO_RESP, (int)GANGGOODS_STATE.GGS_ACTIVED, 3600u, 94101u, 0u, 94102u, 1u, 94103u, 1u,
                0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u);
            Client.Shows("FreightView/gridInfo/1000/lblName: Healing Draught", "gridInfo/1000/lblNum: 3/1", "gridInfo/1001/lblName: Red Potion",
                "gridInfo/1002/lblName: Sun Stone", "FreightView/lblinfo2: Filled: 2/8");

            Client.Click("FreightView/gridInfo/1000/OnClickFill");
            Client.Shows("ItemGuideView/lblItemName: Healing Draught", "ItemGuideView/lblHaveNum: 1");
            Client.Click("ItemGuideView/OnClickClose");
            Packets.Receive(Opcodes.SMSG_ITEM_UPDATE_COUNT_RESP, 20u, 901UL, 3u);
            Client.Frames(2);
            Client.Shows("FreightView/gridInfo/1000/lblNum: 3/3");
            int mark = Client.Mark();
            Client.Click("FreightView/gridInfo/1000/OnClickFill");
            Assert.EndsWith(Packets.Hex(94101u), Client.Since(mark, (int)MSG_ID.MSG_FILL_GANGGOODS_REQ).Trim());

            Packets.Receive(MSG_ID.MSG_GET_GANGGOODS_OTHERINFO_RESP, 0, 77UL, (int)GANGGOODS_STATE.GGS_ACTIVED, 3600, 94101u, 1u, 94102u, 1u,
                0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u);
            Assert.Equal("All of this freight is already filled.", Client.Hint(true));
        }
        finally
        {
            GuildShopTests.LeaveSteward();
            Items.Bag();
        }
    }
}
