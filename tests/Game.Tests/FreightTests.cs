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
}
