using System;
using Xunit;

// Job 41: the guild freight, opened by the guild steward's button in the guild's own base.
public class FreightTests : IDisposable
{
    public FreightTests() { Client.EnterWorld(); }

    public void Dispose() { GuildShopTests.LeaveSteward(); Items.Bag(); }

    // Eight goods as the server lists them, each an id and its state (FREIGHT_STATE: 0 unfilled,
    // 1 filled); the rest are unknown ids. Good 94101 asks for three of item 942001.
    static object[] Goods(params uint[] states)
    {
        object[] goods = new object[16];
        for (int i = 0; i < 8; i++)
        {
            goods[2 * i] = i < states.Length ? 94101u : 0u;
            goods[2 * i + 1] = i < states.Length ? states[i] : 0u;
        }
        return goods;
    }

    // The hero's freight counts its filled goods; a good the bag cannot fill leads to where its item is
    // got, and is filled once the bag holds enough; a guild mate's freight that is all filled gets no help.
    [Fact]
    public void TheStewardOpensTheFreightWhoseGoodIsFilledOnceTheBagHoldsEnough()
    {
        PvpNet.Receive(MSG_ID.MSG_GANG_INFO, 1, PvpNet.Gang(Hero.MyHero.InstanceID.UID, "Wolves", 3, "Ann", 1), 1, PvpNet.Member(PvpNet.Me, "Me", 3));
        Items.Bag(901, 942001, 20, 1);
        int mark = Client.Mark();
        GuildShopTests.OpenFromSteward("5", "FreightView");
        Assert.NotEmpty(Client.Since(mark, (int)MSG_ID.MSG_GET_GANGGOODS_INFO_REQ));
        Packets.Receive(MSG_ID.MSG_GET_GANGGOODS_INFO_RESP, (int)GANGGOODS_STATE.GGS_ACTIVED, 3600u, Goods(1, 1, 0));
        Client.Shows("FreightView/lblinfo2: Filled: 2/8", "FreightView/gridInfo/0/lblNum: 3/1", "FreightView/gridInfo/1/lblNum: 3/3");

        Client.Click("FreightView/gridInfo/0/OnClickFill");
        Client.Shows("ItemGuideView/lblItemName: Healing Draught", "ItemGuideView/lblHaveNum: 1");
        Client.Click("ItemGuideView/OnClickClose");
        Packets.Receive(Opcodes.SMSG_ITEM_UPDATE_COUNT_RESP, 20u, 901UL, 3u);
        Client.Frames(2);
        Client.Shows("FreightView/gridInfo/0/lblNum: 3/3");
        mark = Client.Mark();
        Client.Click("FreightView/gridInfo/0/OnClickFill");
        Assert.EndsWith(Packets.Hex(94101u), Client.Since(mark, (int)MSG_ID.MSG_FILL_GANGGOODS_REQ).Trim());

        Packets.Receive(MSG_ID.MSG_GET_GANGGOODS_OTHERINFO_RESP, 0, 77UL, (int)GANGGOODS_STATE.GGS_ACTIVED, 3600, Goods(1, 1));
        Assert.Equal("All of this freight is already filled.", Client.Hint(true));
    }
}
