/*
 * Uses SMSG_HELLO_CLIENT as a probe because its handler stores the time zone on the hero. Each
 * test puts the original zone back at the end.
 */
using Xunit;

// GameSession dispatches each server packet to the handler registered for its opcode,
// holds them while the session is blocked and replays them in order.
public class SessionDispatchTests
{
    /// <summary>
    /// Builds a hello in the order its handler reads: address, port, the hero's current server
    /// time, then the time zone to watch.
    /// </summary>
    static NetPacket Hello(int timeZone)
    {
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_HELLO_CLIENT);
        p.Write("10.0.0.1");
        p.Write((uint)4000);
        p.Write(Hero.MyHero.GameServerTime);
        p.Write(timeZone);
        return p;
    }

    [Fact]
    public void AServerPacketReachesItsHandler()
    {
        Client.EnterWorld();
        int zone = Hero.MyHero.GameServerTimeZone;
        Client.Receive(Hello(3600));
        Assert.Equal(3600, Hero.MyHero.GameServerTimeZone);
        Client.Receive(Hello(zone));
    }

    [Fact]
    public void ABlockedSessionHoldsPacketsAndReplaysThemInOrder()
    {
        Client.EnterWorld();
        GameSession session = Hero.MyHero.GameServerSession;
        int zone = Hero.MyHero.GameServerTimeZone;
        Client.Receive(Hello(0));
        session.bSessionBlock = true;
        Client.Receive(Hello(1));
        Client.Receive(Hello(2));
        // While the session is blocked neither held packet runs. Replaying them in order leaves
        // the last value, 2.
        Assert.Equal(0, Hero.MyHero.GameServerTimeZone);
        session.ExecuteWaitingPacket();
        Assert.False(session.bSessionBlock);
        Assert.Equal(2, Hero.MyHero.GameServerTimeZone);

        // A packet that arrives after the block ends first flushes what is still held.
        session.bSessionBlock = true;
        Client.Receive(Hello(3));
        session.bSessionBlock = false;
        // Hello(4) arrives unblocked and first flushes the held Hello(3), so 4 ends up set. The
        // later ExecuteWaitingPacket finds nothing left to change it.
        Client.Receive(Hello(4));
        Assert.Equal(4, Hero.MyHero.GameServerTimeZone);
        session.ExecuteWaitingPacket();
        Assert.Equal(4, Hero.MyHero.GameServerTimeZone);
        Client.Receive(Hello(zone));
    }

    [Fact]
    public void APacketThatEndsShortDoesNotStopTheOnesAfterIt()
    {
        Client.EnterWorld();
        int zone = Hero.MyHero.GameServerTimeZone;
        // This packet holds only the address, so its handler runs out of data; the hello after it
        // must still be handled.
        NetPacket cut = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_HELLO_CLIENT);
        cut.Write("10.0.0.1");
        cut.Content.Position = 0;
        Hero.MyHero.GameServerSession.QueuePacket(cut);
        Client.Receive(Hello(7200));
        Assert.Equal(7200, Hero.MyHero.GameServerTimeZone);
        Client.Receive(Hello(zone));
    }
}
