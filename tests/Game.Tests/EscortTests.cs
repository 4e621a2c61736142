using System;
using Xunit;

public class EscortTests : IDisposable
{
    public EscortTests() { Client.EnterWorld(); }

    public void Dispose() { Client.CloseAll(); }

    static void Status(int state, int seconds, uint cart = 0)
    {
        Packets.Receive(OpCode.SMSG_UPDATE_BIAOJUSTATUS, cart, state, 0, seconds, (byte)0);
    }

    [Fact]
    public void ARunningCartShowsItsTimeInTheEscortTips()
    {
        Status(1, 125);
        Client.Click("MainView/OnClickYunBiaoInfo");
        Client.Wait("BiaoJuTips");
        Client.Frames(2);
        Assert.Contains("2 min 5 s left", Client.Screen());
    }

    [Fact]
    public void AFreeCartHasNoTipsToShow()
    {
        Status(0, 0);
        Client.Click("MainView/OnClickYunBiaoInfo");
        Assert.False(Client.IsOpen("BiaoJuTips"));
        Assert.Contains("tip: You are not escorting a cart.", Client.Message());
    }

    // biaoju_proto: the tips take the running cart's target from its row.
    [Fact]
    public void EachCartShowsItsOwnTarget()
    {
        Status(1, 300, 2);
        Client.Click("MainView/OnClickYunBiaoInfo");
        Client.Wait("BiaoJuTips");
        Client.Shows("BiaoJuTips/m_biaoTargetName: Green Valley Smith");
        Client.CloseAll();
        Status(1, 300, 4);
        Client.Click("MainView/OnClickYunBiaoInfo");
        Client.Wait("BiaoJuTips");
        Client.Shows("BiaoJuTips/m_biaoTargetName: Green Valley Elder Rowan");
        Status(0, 0);
    }
}
