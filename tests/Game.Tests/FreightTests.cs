using System;
using System.Linq;
using Xunit;

public class FreightTests : IDisposable
{
    public FreightTests() { Client.EnterWorld(); }

    public void Dispose() { Client.CloseAll(); }

    // A guild mate's freight as the server sends it: eight goods, each an id and whether it is still unfilled.
    static void MateFreight(uint state)
    {
        object[] head = { 0, 77UL, 1, 3600, 94101u, state };
        Packets.Receive(MSG_ID.MSG_GET_GANGGOODS_OTHERINFO_RESP, head.Concat(Enumerable.Repeat((object)0u, 14)).ToArray());
    }

    [Fact]
    public void AMatesUnfilledFreightOpensForHelp()
    {
        MateFreight(1);
        Client.Wait("FreightView");
        Assert.Contains("FreightView/gridInfo/0", Client.Screen());
    }

    [Fact]
    public void AMatesFilledFreightOnlySaysSo()
    {
        MateFreight(0);
        Assert.False(Client.IsOpen("FreightView"));
        Assert.Contains("tip: All of this freight is already filled.", Client.Message());
    }
}
