/*
 * Checks the ranking views against rank-list packets built by RankList in place of the server's
 * answer. Each test opens a view by clicking and confirms the client asked for that list type by
 * counting sent requests whose body is the type's hex. It then feeds the packet and reads the
 * screen. The module-level test changes a shared config entry and restores it, and the point-race
 * test reaches its view through the quest NPC.
 */
using Xunit;
using ZalleVik;

// The ranking view, opened from the main menu, filled from the rank-list packet.
public class RankingTests
{
    /// <summary>
    /// rows alternates name and power, so the row count is rows.Length / 2. The pair at index i
    /// gets rank i/2 + 1 and guid 100 + i, so Dave as the fifth pair (i = 8) gets rank 5 and guid
    /// 108.
    /// </summary>
    static NetPacket RankList(int type, params object[] rows)
    {
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_GET_RANKINGLIST_RESP);
        p.Write(type);
        p.Write((uint)0);
        p.Write(0);
        p.Write(rows.Length / 2);
        for (int i = 0; i < rows.Length; i += 2)
        {
            // rank, guid, class, level, power, 0, 0; name, gang
            foreach (uint v in new uint[] { (uint)(i / 2 + 1), 100u + (uint)i, 1, 30, (uint)rows[i + 1], 0, 0 })
            {
                p.Write(v);
            }
            p.Write((string)rows[i]);
            p.Write("Gang");
        }
        return p;
    }

    static void Close()
    {
        if (Client.IsOpen("RankingView"))
        {
            Client.Click("RankingView/OnClickClose");
        }
    }

    [Fact]
    public void TheRankingMenuShowsThePowerListWithThePlayersOwnRank()
    {
        string me = Client.EnterWorld();
        // Counted before the click so the check after it sees exactly one new request for list
        // type 1.
        int sent = Client.Count("CMSG_GET_RANKINGLIST(", "bytes: " + Packets.Hex(1));
        Client.Click("MainView/m_menu/OnClickRanking");
        Client.Frames(3);
        Assert.Equal(sent + 1, Client.Count("CMSG_GET_RANKINGLIST(", "bytes: " + Packets.Hex(1)));
        // The player's own name is placed fourth, which the view must report as their rank.
        Client.Receive(RankList(1, "Alice", 5000u, "Bob", 4900u, "Carol", 4800u, me, 4200u, "Dave", 4100u));
        string screen = Client.Screen();
        Assert.Contains("Alice", screen);
        Assert.Contains("4200", screen);
        Assert.Contains("My rank: 4", screen);
        // The first three are shown again as cards above the list; a tap on one opens that player's menu.
        Client.Shows("topgridRank/1000/name: Alice", "topgridRank/1001/fight: Power: 4900", "topgridRank/1002/level: 30");
        // Card 1001 is the second of the top three, so it opens Bob's menu.
        Client.Click("RankingView/FightinglView/topgridRank/1001");
        Client.Shows("PlayerMenuForm/lblName: Bob");
        Client.Click("PlayerMenuForm/OnClickClose");
        // A tap on a row of the full list below the top three opens that player's menu too.
        Client.Click("RankingView/FightinglView/gridRank/1004");
        Client.Shows("PlayerMenuForm/lblName: Dave");
        int mark = Client.Mark();
        Client.Click("PlayerMenuForm/OnClickPlayerInfo");
        // The info request carries Dave's guid 108, which is 0x6c, as little-endian bytes.
        Assert.Contains("bytes: 6c000000", Client.Since(mark, (int)Command.CS_CHARACTER_CHECK_OTHER_PLAYER));
        Client.CloseAll();
    }

    // The guild tab (list 2) hides the player's own rank and shows the guilds' list.
    [Fact]
    public void TheGuildTabShowsTheGuildList()
    {
        Client.EnterWorld();
        Client.Click("MainView/m_menu/OnClickRanking");
        Client.Wait("RankingView");
        int sent = Client.Count("CMSG_GET_RANKINGLIST(", "bytes: " + Packets.Hex(2));
        Client.Click("RankingView/OnClickGangRank");
        Assert.Equal(sent + 1, Client.Count("CMSG_GET_RANKINGLIST(", "bytes: " + Packets.Hex(2)));
        Client.Receive(RankList(2, "Iron Wolves", 0u, "Red Hawks", 0u));
        Client.Shows("FightinglView/lblTitleName3: Guild master", "FightinglView/gridRank/1000/lbl1: Iron Wolves", "FightinglView/gridRank/1001/lbl1: Red Hawks");
        Assert.DoesNotContain("My rank", Client.Screen());
        Close();
    }

    [Fact]
    public void RankingIsLockedBelowTheModuleLevel()
    {
        Client.EnterWorld();
        // Raises module 114's minimum level above the hero's. The finally puts it back to 1 so
        // later tests in the same client are not locked out.
        Struct_ModuleConfig.mTemplateList[114].minLv = 99;
        try
        {
            Client.Click("MainView/m_menu/OnClickRanking");
            Assert.False(Client.IsOpen("RankingView"));
            Assert.Contains("Opens at level 99", Client.Shown());
        }
        finally
        {
            Struct_ModuleConfig.mTemplateList[114].minLv = 1;
        }
    }

    [Fact]
    public void TheElderShowsThePointRaceWithItsPrizesAndThePlayersPlace()
    {
        string me = Client.EnterWorld();
        ActivityList.Activities(ActivityList.Activity(6, 12, "Point Race", 1));
        NpcTests.SpawnElder();
        Client.Receive(QuestTests.Accept(1001, 0));
        Client.Click(NpcTests.Elder.ToString());
        Assert.True(Client.RunUntil(() => Client.ServerLog.Contains("CMSG_QUEST_GET_QUESTS"), 10), Client.ServerLog);
        Client.Receive(NpcTests.QuestList(1001, QUEST_STATUS.QMGR_QUEST_NOT_FINISHED));
        Client.Wait("NpcView");
        int asks = Client.Count("CMSG_GET_RANKINGLIST(", "bytes: " + Packets.Hex(14));
        Client.Click("NpcView/OnClickShowGame");
        Client.Wait("IntegralActivityMainView");
        // Opening the point-race view must send one list request for type 14.
        Client.Sent("bytes: " + Packets.Hex(14), asks);
        Client.Receive(RankList(14, "Ann", 900u, me, 500u));
        // Waits because the grid fills after the packet arrives. The player is the second pair, so
        // their row gets index 1001.
        Assert.True(Client.RunUntil(() => Client.Screen().Contains("rankGrid/1001/lblname: " + me), 10), Client.Screen());
        Client.Shows("lblSelfInfo1: My rank: 2", "lblDes: Point Race for all", "rewardGrid/1000/rankDes: Reach 10");
        Client.CloseAll();
        QuestTests.Drop(1001);
    }
}
