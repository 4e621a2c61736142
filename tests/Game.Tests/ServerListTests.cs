/*
 * Checks how the global session's packets fill ServerDataCache's server-list config. The first
 * test reads what the login left there and ties the recommended server to the ones both sessions
 * use. The second calls HandlePacket directly with a hand-built list page and then undoes what it
 * added.
 */
using Xunit;

// The server list, the recommended servers and the last server, as the global session fills
// ServerDataCache.
public class ServerListTests
{
    [Fact]
    public void TheLoginFillsTheRecommendedServersAndPicksTheOneItEntered()
    {
        Client.EnterWorld();
        ServerListConfig config = ServerDataCache.Instance._serverListConfig;
        Assert.Equal(1u, config.TotalServerNum);
        Assert.Equal(1, config.pageSize);
        // Exactly one recommended server is expected, on loopback and in normal status, and it
        // must be the one both sessions entered.
        ServerItem recommended = Assert.IsType<ServerItem>(Assert.Single(config._recommand));
        Assert.Equal("127.0.0.1", recommended.gsIp);
        Assert.Equal((uint)GameServerRegister.ServerStatusType.eServerStat_Normal, recommended.gsStatus);
        Assert.Equal(recommended.gsLogicId, Hero.MyHero.GlobalServerSession.currentServer.gsLogicId);
        Assert.Equal((int)recommended.gsLogicId, Hero.MyHero.GameServerSession.GsLoginId);
    }

    // A page of LC_GET_SERVER_LIST_RESP: the first server's index, the total, then the servers;
    // an entry with logic id 0 is empty and carries nothing more.
    [Fact]
    public void AServerListPageLandsUnderItsPageAndTheTotalSetsThePageCount()
    {
        Client.EnterWorld();
        ServerListConfig config = ServerDataCache.Instance._serverListConfig;
        uint total = config.TotalServerNum;
        NetPacket page = NetPacket.CreateNetPacket((ushort)GLOBAL_OPCODE.LC_GET_SERVER_LIST_RESP);
        // The page starts with first index 30 and total 61. The total gives 3 pages, and index 30
        // files this page under key 1.
        page.Write((uint)30);
        page.Write((uint)61);
        page.Write((byte)2);
        page.Write((uint)31);
        page.Write((uint)7);
        page.Write("North 31");
        page.Write("10.0.0.31");
        page.Write((ushort)7031);
        // Four zero uints sit between the port and the last-online flag.
        for (int i = 0; i < 4; i++)
        {
            page.Write((uint)0);
        }
        page.Write(true);
        page.Write((uint)GameServerRegister.ServerStatusType.eServerStat_Mainten);
        // The second entry's logic id of 0 ends that entry, and the fields after it close the
        // packet.
        page.Write((uint)0);
        page.Write((uint)0);
        page.Write(false);
        page.Write((uint)0);
        page.Content.Position = 0;
        try
        {
            Hero.MyHero.GlobalServerSession.HandlePacket(page);
            Assert.Equal(3, config.pageSize);
            Assert.Equal(2, config._serverList[1].Count);
            ServerItem north = (ServerItem)config._serverList[1][0];
            Assert.Equal("North 31", north.gsName);
            Assert.Equal((ushort)7031, north.gsListenPort);
            Assert.True(north.isLastOnline);
            Assert.Equal((uint)GameServerRegister.ServerStatusType.eServerStat_Mainten, north.gsStatus);
            Assert.Equal(0u, ((ServerItem)config._serverList[1][1]).gsLogicId);
            // Position equal to Length shows the handler read every field, no more and no fewer.
            Assert.Equal(page.Content.Length, page.Content.Position);
        }
        finally
        {
            // Restores the shared config so later tests see the login's list.
            config._serverList.Remove(1);
            config.TotalServerNum = total;
        }
    }
}
