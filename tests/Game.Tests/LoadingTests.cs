using Xunit;

// The loading form of a map change shows a loading_tips row while the map loads.
public class LoadingTests
{
    static void Enter(ulong instance)
    {
        Packets.Receive(Command.SC_SEER_ENTERMAP_BEGIN_ID, 1UL | (1UL << 16) | (instance << 32));
    }

    // Green Valley's second line, then back to the first.
    [Fact]
    public void AMapChangeShowsALoadingTipUntilTheMapHasLoaded()
    {
        Client.EnterWorld();
        Enter(2);
        try
        {
            Assert.True(Client.RunUntil(() => Client.Screen().Contains("LoadingForm/m_lbl_tip: "), 10), Client.Screen());
            Assert.Matches(@"LoadingForm/m_lbl_tip: (Talk to the elder in Green Valley for your first quests|A guild steward opens the guild shop and the guild quest board)\.", Client.Screen());
            Assert.True(Client.RunUntil(() => !Client.IsOpen("LoadingForm"), 30), Client.Screen());
        }
        finally
        {
            Enter(1);
            Assert.True(Client.RunUntil(() => !Client.IsOpen("LoadingForm"), 30), Client.Screen());
        }
    }
}
