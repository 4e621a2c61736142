/*
 * Opens the guild league through a herald item and checks its info, ranking, match record and
 * progress views. It then checks the battle report and the crystal hand-in on the battle map. Each
 * test begins with the hero in guild 7 with title 1, and Dispose closes the forms and leaves the
 * guild. Replies are positional, so Info and Fighter build their fields in the order the client
 * reads them. The battle-map tests enter map 9301 and, in finally, return to map 1 and turn auto
 * action off.
 */
using System;
using UnityEngine;
using Xunit;
using ZalleVik;

// The guild league. Nothing in the code names its form: it opens by its prefab name from an
// item guide, here the guide of a league herald used from the bag.
public class LeagueTests : IDisposable
{
    /// <summary>
    /// Item id of the herald put into the bag to open the league.
    /// </summary>
    const uint Herald = 9650001;

    public LeagueTests() { Client.EnterWorld(); PvpNet.JoinGuild(3, 1); }

    public void Dispose() { Client.CloseAll(); PvpNet.LeaveGuild(); }

    static void OpenLeague()
    {
        // The herald goes into the bag. Selecting bag row 1000 and pressing Use opens the league
        // through the item's guide.
        Items.Bag(911, Herald, 20, 1);
        Client.Click("MainView/OnClickBagView");
        Client.Click("NewInventoryView/goBagView/m_bagSlotGrid/1000");
        Client.Click("GameTips/OnClickUse");
        Client.Wait("LegionFightInfoView");
    }

    // The guild's league state (HandleLeagueInfoResp): its last rank, then the round and the match of
    // guild 7 (the hero's) against guild 8 with the online counts of each side.
    static void Info(int rank, uint start, uint majorA, uint minorA)
    {
        // majorA and minorA fill the tenth and eleventh fields of the match, the online counts
        // that the two enter buttons show.
        object[] match = { 5u, 7u, 8u, PvpNet.Me, "Hero", 1u, 0u, "", 0u, majorA, minorA, 0u, 0u };
        PvpNet.Receive(GAME_OPCODE.SMSG_LEAGUE_INFO_RESP, (uint)LegionCommand.LEAGUE_OPERATE_SUCCESS, rank, 1u, start, match);
    }

    [Fact]
    public void TheLeagueShowsTheGuildsMatchAndEntersTheSideWithRoom()
    {
        int asks = Client.Count("CMSG_LEAGUE_INFO");
        OpenLeague();
        // Opening the view asks the server for the league info.
        Client.Sent("CMSG_LEAGUE_INFO", asks);
        Info(10, Hero.MyHero.GameServerTime - 60, 25, 3);
        string screen = Client.Screen();
        Assert.Contains("lastRank: Last season: A 3", screen);
        Assert.Contains("round: Round 2", screen);
        // 25 of 25 marks the main city as full, while the houses at 3 of 25 still have room.
        Assert.Contains("majorBtnLbl: Main city 25/25", screen);
        Assert.Contains("minorBtnLbl: Houses 3/25", screen);

        Client.RunUntil(() => Time.time > 10, 30);
        int enters = Client.Count("CMSG_LEAGUE_ENTER");
        Client.Click("LegionFightInfoView/OnClickEnterMain");
        // The full side is refused with a tip.
        Assert.Contains("tip: That side is full.", Client.Message());
        Client.Click("LegionFightInfoView/OnClickEnterSub");
        Client.Sent("CMSG_LEAGUE_ENTER", enters);
        Assert.EndsWith(Packets.Hex(0, 5), Client.Last("CMSG_LEAGUE_ENTER"));
        // Exactly one enter packet went out, because the refused click added none.
        Assert.Equal(enters + 1, Client.Count("CMSG_LEAGUE_ENTER"));
    }

    [Fact]
    public void TheRankingPagesGuildsByTiersOfEightAndAnEmptyTierShowsNone()
    {
        OpenLeague();
        int asks = Client.Count("CMSG_LEAGUE_RANKLIST");
        Client.Click("SystemLegionLeagueView/OnClickRanking");
        Client.Sent("CMSG_LEAGUE_RANKLIST", asks);
        object[] ranks = new object[20];
        // Ten guilds, G1 to G10, with scores falling from 100 to 91.
        for (int i = 0; i < 10; i++) { ranks[2 * i] = "G" + (i + 1); ranks[2 * i + 1] = 100u - (uint)i; }
        PvpNet.Receive(GAME_OPCODE.SMSG_LEAGUE_RANKLIST_RESP, 10u, ranks);
        // With eight per tier, the first tier holds G1 to G8 in rows 1000 to 1007.
        Assert.Contains("groupRankingGrid/1007/gangName: G8", Client.Screen());
        Client.Click("LegionRankingView/groupLevelGrid/1001");
        // The second tier holds only G9 and G10, and its ranks restart at 1.
        Assert.Contains("groupRankingGrid/1000/gangName: G9", Client.Screen());
        Assert.Contains("groupRankingGrid/1000/gangRank: 1", Client.Screen());
        Assert.DoesNotContain("groupRankingGrid/1002/", Client.Screen());
        Client.Click("LegionRankingView/groupLevelGrid/1002");
        // The third tier has no guilds and shows no rows.
        Assert.DoesNotContain("groupRankingGrid/1000/", Client.Screen());
    }

    [Fact]
    public void ATiersMatchesListTheNewestRoundFirstAndAFailedReplyClearsThem()
    {
        OpenLeague();
        int asks = Client.Count("CMSG_LEAGUE_MATCHLIST");
        Client.Click("SystemLegionLeagueView/OnClickFightRecord");
        Client.Sent("CMSG_LEAGUE_MATCHLIST", asks);
        Assert.EndsWith(Packets.Hex(0), Client.Last("CMSG_LEAGUE_MATCHLIST"));
        object[] first = { 0u, 0u, 7u, "Wolves", 8u, "Bears", 7u, 100u };
        object[] second = { 1u, 0u, 7u, "Wolves", 9u, "Owls", 9u, 200u };
        PvpNet.Receive(GAME_OPCODE.SMSG_LEAGUE_MATCHLIST_RESP, 0u, 2u, 0u, 1u, first, 1u, 1u, second);
        // The match against Owls is listed as the second round and takes row 1000, ahead of the
        // first round.
        Assert.Contains("groupRecordGrid/1000/fightNum: Second round", Client.Screen());
        Assert.Contains("groupRecordGrid/1000/gangName2: Owls", Client.Screen());
        Assert.Contains("groupRecordGrid/1001/fightNum: First round", Client.Screen());
        // A reply with 1 in its first field brings no matches and empties the record grid.
        PvpNet.Receive(GAME_OPCODE.SMSG_LEAGUE_MATCHLIST_RESP, 1u);
        Assert.DoesNotContain("groupRecordGrid/1000/", Client.Screen());
    }

    [Fact]
    public void TheProgressGivesTheGuildsRatesAndRanksAndThePlayersOwnRecord()
    {
        OpenLeague();
        int asks = Client.Count("CMSG_LEAGUE_PLAYER_RECORD");
        Client.Click("SystemLegionLeagueView/OnClickProgress");
        Client.Sent("CMSG_LEAGUE_PLAYER_RECORD", asks);
        // The match record gives 3 wins in 4 matches, so the rate is 3/4, that is 75%.
        PvpNet.Receive(GAME_OPCODE.SMSG_LEAGUE_MATCH_RECORD_RESP, 19, 9, 4u, 3u, 0u);
        // With no matches for the player, the text replaces a win rate; the third field, 6, is the
        // kill count.
        PvpNet.Receive(GAME_OPCODE.SMSG_LEAGUE_PLAYER_RECORD_RESP, 0u, 0u, 6u, 1u, 40u);
        string screen = Client.Screen();
        Assert.Contains("myGangMatchWins: Won 3, lost 1", screen);
        Assert.Contains("myGangMatchWinRate: Win rate 75%", screen);
        Assert.Contains("myGangCurrentRank: Rank B 4", screen);
        Assert.Contains("myGangMaxRank: Best A 1", screen);
        Assert.Contains("mineMatchWinRate: No matches yet", screen);
        Assert.Contains("mineKillEnemy: Kills 6", screen);
    }

    // One player of a battle report (LeagueResult): guid, kills, best streak, deaths, guards shot,
    // side, class, name, title, contribution and crystals.
    static object[] Fighter(uint guid, short kills, byte side, string name)
    {
        return new object[] { guid, (ushort)kills, (ushort)0, (ushort)0, (ushort)0, side, 1u, name, (byte)0, 30u, 0u };
    }

    // The server takes the hero to the league's battle map (map_info 9301, the main city), where a battle report lists
    // each side by kills and marks its commander.
    [Fact]
    public void ABattleReportOnTheBattleMapListsEachSideByKillsAndMarksItsCommander()
    {
        try
        {
            DungeonTests.Enter(9301, "leaguewar", "League: Main City");
            // The header's 41 and 51 match Ann's and Cy's guids, and 3 is the number of fighters
            // that follow.
            PvpNet.Receive(GAME_OPCODE.SMSG_GANG_BATTLE_INFO_RESP, 7u, 41u, 51u, 3u,
                Fighter(41, 2, 1, "Ann"), Fighter(42, 5, 1, "Bob"), Fighter(51, 1, 2, "Cy"));
            Client.Wait("LegionLeagueResultView");
            string screen = Client.Screen();
            Assert.Contains("fightingTitle: The battle is over", screen);
            // Side 1 is the defenders, sorted by kills: Bob's 5 comes before Ann's 2.
            Assert.Contains("defenderGrid/1000/playerName: Bob", screen);
            Assert.Contains("defenderGrid/1001/playerName: Ann", screen);
            Assert.Contains("defenderGrid/1001/commanderObj/commanderName: Commander", screen);
            Assert.Contains("attackerGrid/1000/playerName: Cy", screen);
            // isWin shows the "lbl_success_2" sprite for this report.
            Assert.Equal("lbl_success_2", Client.Form<LegionLeagueResultForm>("LegionLeagueResultView").isWin.spriteName);
            // Closed and opened again by a report that names no commander, the rows show none.
            Client.Click("LegionLeagueResultView/OnClickClose");
            // Both commander ids are 0 here, so no row matches a commander.
            PvpNet.Receive(GAME_OPCODE.SMSG_GANG_BATTLE_INFO_RESP, 7u, 0u, 0u, 3u,
                Fighter(41, 2, 1, "Ann"), Fighter(42, 5, 1, "Bob"), Fighter(51, 1, 2, "Cy"));
            Client.Shows("defenderGrid/1001/playerName: Ann", "attackerGrid/1000/playerName: Cy");
            Assert.DoesNotContain("commanderName", Client.Screen());
        }
        finally
        {
            Client.CloseAll();
            // Returning to map 1 and turning off auto action keeps the next test from starting on
            // the battle map.
            DungeonTests.Enter(1, "map01", "Green Valley");
            Hero.MyHero.IsAutoAction = false;
        }
    }

    // On the main battlefield each side's crystal keeper (npc_prototype 9301 << 10 | 1 blue, | 2 red: a walk takes
    // the map from the id) offers the hand-in (npc_guide 9030, GiveCristal): a click from the spawn point (the origin) walks
    // to the keeper, and the keeper of the hero's side (battlefield faction 1) takes the crystals he holds.
    [Fact]
    public void TheCrystalKeeperOfTheHerosSideTakesHisCrystals()
    {
        try
        {
            DungeonTests.Enter(9301, "leaguewar", "League: Main City");
            // This value update puts the hero in faction 1, and finally sends it again with 0.
            Client.Receive(Packets.Make(GAME_OPCODE.SMSG_VALUE_UPDATE, Hero.MyHero.Guid, (ushort)13, (byte)0, (byte)(1 << 4), 1u));
            // The hero starts with no crystals.
            Client.SelfValue((uint)PlayerInt.LEG_VALUE_INT32_DEMON_STONE, 0);
            // Revives the hero at the origin, the spawn point.
            Packets.Receive(GAME_OPCODE.SMSG_PLAYER_REVIVE, Hero.MyHero.Guid, 0f, 0f, 0f, 0f, 100, 0);
            ulong blue = ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 9301 << 10 | 1), red = ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 9301 << 10 | 2);
            NpcTests.Spawn(blue, true);
            // The keeper stands more than 4 units away, so the click has to walk the hero to it.
            Assert.True((Hero.MyHero.Controller.PositionReal - AppGame.Instance.GetGameObject(blue).PositionReal).magnitude > 4);
            Client.Click(blue.ToString());
            Assert.True(Client.RunUntil(() => Client.IsOpen("NpcView"), 20), "the hero did not reach the keeper:\n" + Client.Screen());
            Client.Shows("NpcView/m_curNpcName: Blue Crystal Keeper", "NpcView/gbBtnGuide/grideBtn/1000/lbl_name: Hand in Crystals");
            Client.Click("NpcView/gbBtnGuide/grideBtn/1000");
            // With no crystals the keeper only gives a hint and sends nothing.
            Assert.Equal("You have no crystals to hand in.", Client.Hint(true));

            Client.SelfValue((uint)PlayerInt.LEG_VALUE_INT32_DEMON_STONE, 3);
            int hands = Client.Count("CMSG_LEAGUE_UPLOAD_CRYSTAL");
            // The red keeper is on the other side: with 3 crystals, its hand-in gives no hint.
            NpcTests.Spawn(red);
            NpcTests.Talk(red);
            Client.Click("NpcView/gbBtnGuide/grideBtn/1000");
            Client.Frames(2);
            Assert.Equal(string.Empty, Client.Hint());
            NpcTests.Talk(blue);
            Client.Click("NpcView/gbBtnGuide/grideBtn/1000");
            Assert.Equal("You handed in 3 crystals.", Client.Hint(true));
            Client.Sent("CMSG_LEAGUE_UPLOAD_CRYSTAL", hands);
            // Only the blue keeper's hand-in sent a packet.
            Assert.Equal(hands + 1, Client.Count("CMSG_LEAGUE_UPLOAD_CRYSTAL"));
        }
        finally
        {
            Client.Receive(Packets.Make(GAME_OPCODE.SMSG_VALUE_UPDATE, Hero.MyHero.Guid, (ushort)13, (byte)0, (byte)(1 << 4), 0u));
            Client.CloseAll();
            DungeonTests.Enter(1, "map01", "Green Valley");
            Hero.MyHero.IsAutoAction = false;
        }
    }

    // Without a guild the league says so and closes again.
    [Fact]
    public void WithoutAGuildTheLeagueSaysSoAndCloses()
    {
        // Leaves the guild that the constructor joined before the herald is used.
        PvpNet.LeaveGuild();
        Items.Bag(911, Herald, 20, 1);
        Client.Click("MainView/OnClickBagView");
        Client.Click("NewInventoryView/goBagView/m_bagSlotGrid/1000");
        Client.Click("GameTips/OnClickUse");
        Client.Frames(2);
        // The hint shows, and neither league view opens without a guild.
        Assert.Equal("Join a guild to enter the league.", Client.Hint(true));
        Assert.False(Client.IsOpen("SystemLegionLeagueView"));
        Assert.False(Client.IsOpen("LegionFightInfoView"));
    }
}
