using System;
using Xunit;

public class EscortTests : IDisposable
{
    public EscortTests() { Client.EnterWorld(); }

    public void Dispose() { Client.CloseAll(); }

    static void Status(int state, int seconds)
    {
        Packets.Receive(OpCode.SMSG_UPDATE_BIAOJUSTATUS, 0u, state, 0, seconds, (byte)0);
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
}
