/*
 * Drives the guild boss altar through the test client. Each altar test puts the hero in guild 7
 * with a chosen title and opens the altar from the steward. It then clicks a difficulty row and
 * the change button, and reads the screen or the packets sent. The later tests feed the server
 * packets that open the boss, report its defeat and give the hero's damage rank. Dispose leaves
 * the steward and clears SubMenu.isOpenGangMatch, so the next test starts without either.
 */
using System;
using Xunit;
using ZalleVik;

// The guild boss altar (GangBuildBossForm, opened by the guild steward's button): the difficulty
// the officers pick, its boss and its cost in guild gold.
public class GuildBossTests : IDisposable
{
    /// <summary>
    /// Every test starts with the hero in the world, before any guild packet arrives.
    /// </summary>
    public GuildBossTests() { Client.EnterWorld(); }

    public void Dispose() { GuildShopTests.LeaveSteward(); SubMenu.isOpenGangMatch = false; }

    /// <summary>
    /// Joins guild 7 at level 3 with the given title and opens the altar through the steward. The
    /// two frames let the difficulty grid fill before a test reads it.
    /// </summary>
    static void OpenAltar(byte title)
    {
        PvpNet.JoinGuild(3, title);
        GuildShopTests.OpenFromSteward("1002", "GangBuildBossForm");
        Client.Frames(2);
    }

    [Fact]
    public void TheMasterPicksAHarderBossAfterSeeingItsCost()
    {
        // Title 1 passes the officer check that title 3 fails.
        OpenAltar(1);
        Client.Shows("bossDiffGrid/1001/difficult: Difficulty 2", "bossDiffGrid/1001/bossName: Boss: Iron Golem");
        Client.Click("GangBuildBossForm/bossDiffGrid/1001");
        // The label reads the guild's 300 (the seventh field PvpNet.Gang fills) over this
        // difficulty's cost of 200. 300 against 200 gives the has-the-gold line, while row 1002's
        // 300/400 in the next test gives the lacks line.
        Assert.Contains("GangBuildBossForm/needMoneyNum: 300/200", Client.Screen());
        Client.Click("GangBuildBossForm/OnClickChangeDiff");
        GangBuildBossForm altar = Client.Form<GangBuildBossForm>("GangBuildBossForm");
        Assert.True(altar.changeDiffObj.activeSelf);
        Assert.Contains("GangBuildBossForm/changeDiffNeed: 300/200", Client.Screen());
        Client.Shows("The guild has the gold for this difficulty.", "GangBuildBossForm/changeDiffTitle: Change difficulty: Iron Golem");
        // The count taken before the click lets Sent pick out the packet that the confirm sends.
        int picks = Client.Count("CMSG_GANG_BOSS_CHOOSE_DIFF");
        Client.Click("GangBuildBossForm/OnClickConfirmChange");
        Client.Sent("CMSG_GANG_BOSS_CHOOSE_DIFF", picks);
        // The packet ends with the picked difficulty, 2, as four little-endian bytes written in
        // hex.
        Assert.EndsWith("02000000", Client.Last("CMSG_GANG_BOSS_CHOOSE_DIFF"));
        Assert.False(altar.changeDiffObj.activeSelf);
    }

    [Fact]
    public void OnlyOfficersChooseAndTheyAreToldWhenTheGuildLacksTheGold()
    {
        // Title 3 fails the master-or-deputy check, while title 2 below passes it and reaches the
        // gold check.
        OpenAltar(3);
        Client.Click("GangBuildBossForm/bossDiffGrid/1001");
        Client.Click("GangBuildBossForm/OnClickChangeDiff");
        Assert.Contains("Only the guild master or deputy can choose the boss difficulty.", Client.Screen());
        Assert.False(Client.Form<GangBuildBossForm>("GangBuildBossForm").changeDiffObj.activeSelf);
        // Closing everything makes the second OpenAltar build a fresh altar.
        Client.CloseAll();

        OpenAltar(2);
        Client.Click("GangBuildBossForm/bossDiffGrid/1002");
        Client.Click("GangBuildBossForm/OnClickChangeDiff");
        Assert.Contains("GangBuildBossForm/changeDiffNeed: 300/400", Client.Screen());
        Assert.Contains("The guild lacks the gold for this difficulty.", Client.Screen());
    }

    [Fact]
    public void OnceTheServerOpensTheBossTheDifficultyIsLocked()
    {
        OpenAltar(1);
        object[] open = PvpNet.Gang(7, "Wolves", 3, "Ann", 2);
        // Setting field 18 of the guild record to 1 marks the boss as open, and the client then
        // asks whether to enter.
        open[18] = 1u;
        PvpNet.Receive(MSG_ID.MSG_GANG_INFO, 1, open, 1, PvpNet.Member(PvpNet.Me, "Me", 1));
        Client.Wait("MessageBox");
        Assert.Contains("The guild boss has appeared. Enter now?", Client.Screen());
        // Cancelling the prompt keeps the altar open, so the locked change button can be tried.
        Client.Click("MessageBox/ButtonPanel/btn_cancel");
        Client.Click("GangBuildBossForm/bossDiffGrid/1001");
        Client.Click("GangBuildBossForm/OnClickChangeDiff");
        Assert.Contains("The guild boss is under way.", Client.Screen());
        Assert.False(Client.Form<GangBuildBossForm>("GangBuildBossForm").changeDiffObj.activeSelf);
    }

    [Fact]
    public void TheBossDefeatShowsTheDamageRanksAndTheGuildMapShowsTheHerosRank()
    {
        PvpNet.JoinGuild(3, 3);
        // The first byte counts the records, and each record starts with its rank. The second
        // record, rank 2, is the hero's, and its 200 shows as his prize.
        Packets.Receive(GAME_OPCODE.SMSG_GANG_BOSS_DEFATED, (byte)2, (byte)1, 99u, "Ann", 40u, 1u, 9000u, 300u, 1u, 12u,
            (byte)2, PvpNet.Me, Hero.MyHero.Name, 1u, 1u, 4000u, 200u, 2u, 0u);
        Client.Wait("GangBossClearForm");
        // Ann's cultivation level 12 lies in realm 2 of playercultivaterealm (levels 11-20).
        Client.Shows("sc/playerGrid/1000/lbl_name: Ann", "playerGrid/1000/lbl_fight: 9000", "playerGrid/1000/lbl_belieflevel: Cultivation 2", "playerGrid/1001/lbl_rank: 2",
            "GangBossClearForm/lbl_rank: 2", "GangBossClearForm/lbl_rward: 200");
        Client.CloseAll();

        // A defeat without the hero lists the others and leaves the hero's own rank and prize blank.
        Packets.Receive(GAME_OPCODE.SMSG_GANG_BOSS_DEFATED, (byte)1, (byte)1, 99u, "Ann", 40u, 1u, 9000u, 300u, 1u, 12u);
        Client.Wait("GangBossClearForm");
        Client.Shows("sc/playerGrid/1000/lbl_name: Ann");
        Assert.DoesNotContain("GangBossClearForm/lbl_rank:", Client.Screen());
        Assert.DoesNotContain("GangBossClearForm/lbl_rward:", Client.Screen());
        Client.CloseAll();

        // In the hero's own guild map (map_info 8, the guild's instance), at difficulty 2: rank 3 takes
        // the ranks 2-3 prize of gang_boss_reward 2 (arena_reward type 102).
        object[] gang = PvpNet.Gang(7, "Wolves", 3, "Ann", 1);
        // Field 27 carries the difficulty, here 2, which picks the prize table.
        gang[27] = 2u;
        try
        {
            // Map 8 with guild 7 is the guild's own map. The finally block puts the hero back in
            // map 1 even after a failed assertion.
            FreightTests.Enter(8, 7);
            PvpNet.Receive(MSG_ID.MSG_GANG_INFO, 1, gang, 1, PvpNet.Member(PvpNet.Me, "Me", 3));
            // The last value, 3, is the hero's damage rank that the reward form shows.
            PvpNet.Receive(MSG_ID.MSG_GANG_GET_BOSS_RESP, true, true, 3);
            Client.Wait("GangBuildBossRewardForm");
            Client.Shows("GangBuildBossRewardForm/hurtRank: 3", "rankReward/1000/m_lblName: Guild contribution", "rankReward/1000/m_lblNumber: 600",
                "rankReward/1001/m_lblName: Star Shard", "rankReward/1001/m_lblNumber: 4");
            Client.CloseAll();

            // Rank 11 is past the last prize (ranks 4-10): the form shows the rank and no prize.
            PvpNet.Receive(MSG_ID.MSG_GANG_GET_BOSS_RESP, true, true, 11);
            Client.Wait("GangBuildBossRewardForm");
            Client.Shows("GangBuildBossRewardForm/hurtRank: 11");
            Assert.DoesNotContain("rankReward/1000", Client.Screen());
        }
        finally
        {
            FreightTests.Enter(1, 1);
        }
    }
}
