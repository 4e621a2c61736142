/*
 * Drives the ranked arena screen with scripted server packets and checks both what the screen
 * shows and which requests leave the client. The constructor enters the world, sets the hero's
 * cultivation and opens the arena from the main menu. It then feeds the attempt counts and the
 * arena info, so every test starts from that state. Most tests call Opponents to fill the opponent
 * list before they click. A request count taken before a click is the baseline for checking that
 * the click sent one more request, or none. Dispose resets the cultivation value and closes every
 * form, so the next test starts from the menu.
 */
using System;
using Xunit;

// The async (ranked) arena, opened from the main menu.
public class ArenaTests : IDisposable
{
    public ArenaTests()
    {
        Client.EnterWorld();
        // The hero's cultivation level (self value 27) 15 lies in realm 2 of playercultivaterealm.
        Client.SelfValue(27, 15);
        Client.Click("MainView/m_menu/OnClickAsyncArena");
        Client.Wait("AsyncArenaForm");
        // The last two values of this packet show as "Attempts: 2/5". A later packet with 0 in
        // place of the 2 empties the attempts.
        PvpNet.Receive(GAME_OPCODE.SMSG_INSTANCE_ENTER_INFO, (ushort)1, 0u, 2u, 5u);
        // The first value, 120, is shown as the score. It is also the base that a later result
        // notification's new score is measured against.
        PvpNet.Receive(Protocol._MSG_KJ_GET_ASYNCARENAINFO_RESP, 120u, 1u, 5u, 2u, 3u, 0u, 0u, 0u, 0u, 0u, (byte)0);
    }

    public void Dispose()
    {
        // Puts self value 27 back to 0, so the cultivation set by the constructor does not carry
        // into other tests.
        Client.SelfValue(27, 0);
        Client.CloseAll();
    }

    // Cat (guid 501) not fought yet, Dog (guid 502) fought and beaten; the wins of the day follow.
    static void Opponents(uint wins)
    {
        // Cat fills row 1000 of the fight list and Dog fills row 1001. The final value is the
        // day's wins, which the form shows against 3.
        PvpNet.Receive(Protocol._MSG_KJ_ARENA_ASYNC_RAND_RESP, 500u, (byte)2, 4u, 501u, 1u, 20u, 0u, 800u, 0u, "Cat", "",
            9u, 502u, 2u, 25u, 0u, 900u, 1u, "Dog", "", (byte)2, (byte)2, wins);
    }

    [Fact]
    public void TheArenaListsRandomOpponentsAndChallengesOneNotFoughtYet()
    {
        Assert.Contains("CMSG_ASYNC_ARENA_RAND", Client.ServerLog);
        Assert.Contains("CMSG_GET_ASYNC_INFO", Client.ServerLog);
        Opponents(1);
        string screen = Client.Screen();
        Assert.Contains("AsyncArenaForm/mineCultivateLevel: Cultivation 2", screen);
        Assert.Contains("AsyncArenaForm/score: 120", screen);
        Assert.Contains("AsyncArenaForm/remainTimes: Attempts: 2/5", screen);
        Assert.Contains("refreshFightList/1000/lblName: Cat", screen);
        Assert.Contains("refreshFightList/1001/lblIsFight: Won", screen);
        Assert.Contains("AsyncArenaForm/refreshTip: Wins today: 1/3", screen);

        // Counted just before the click, so the check after it looks only for the request this
        // click sends.
        int sent = Client.Count("CMSG_ASYNC_ARENA_CHALL");
        Client.Click("AsyncArenaForm/refreshFightList/1000/OnClickFight");
        Client.Sent("CMSG_ASYNC_ARENA_CHALL", sent);
        // The trailing bytes tie the challenge request to the row that was clicked.
        Assert.EndsWith("f5010000", Client.Last("CMSG_ASYNC_ARENA_CHALL"));
    }

    [Fact]
    public void AFoughtOpponentOrAnEmptyAttemptCountStopsTheChallenge()
    {
        Opponents(1);
        int sent = Client.Count("CMSG_ASYNC_ARENA_CHALL");
        Client.Click("AsyncArenaForm/refreshFightList/1001/OnClickFight");
        Assert.Contains("You have already fought this player.", Client.Screen());
        // This is the constructor's packet again with the attempts left set to 0, so the next
        // click is stopped too, even though Cat has not been fought.
        PvpNet.Receive(GAME_OPCODE.SMSG_INSTANCE_ENTER_INFO, (ushort)1, 0u, 0u, 5u);
        Client.Click("AsyncArenaForm/refreshFightList/1000/OnClickFight");
        Assert.Contains("No attempts left today.", Client.Screen());
        // Neither of the two stopped clicks may have sent a challenge.
        Assert.Equal(sent, Client.Count("CMSG_ASYNC_ARENA_CHALL"));
    }

    [Fact]
    public void TheDailyRewardNeedsThreeWins()
    {
        Opponents(2);
        int sent = Client.Count("CMSG_ASYNC_ARENA_REWARD");
        Client.Click("AsyncArenaForm/OnClickReward");
        Assert.Contains("Win three fights to claim the reward.", Client.Screen());
        // With two wins the click only shows the hint. After Opponents(3), the same click sends
        // the reward request.
        Assert.Equal(sent, Client.Count("CMSG_ASYNC_ARENA_REWARD"));
        Opponents(3);
        Client.Click("AsyncArenaForm/OnClickReward");
        Client.Sent("CMSG_ASYNC_ARENA_REWARD", sent);
    }

    [Fact]
    public void APaidRefreshAsksFirstOnlyWhileAnOpponentIsLeft()
    {
        Opponents(1);
        Client.Click("AsyncArenaForm/OnClickRefreshRankList");
        Client.Wait("MessageBox");
        // The list from Opponents still holds Cat, who has not been fought, so the refresh asks
        // before spending silver.
        Assert.Contains("Refresh the opponents for 10000 silver?", Client.Screen());
        Client.CloseAll();
        Client.Click("MainView/m_menu/OnClickAsyncArena");
        // Reopens the arena and feeds a list with Cat alone, whose trailing values differ from
        // those Opponents sends. With this list, the click sends the refresh at once and opens no
        // message box.
        PvpNet.Receive(Protocol._MSG_KJ_ARENA_ASYNC_RAND_RESP, 500u, (byte)1, 4u, 501u, 1u, 20u, 0u, 800u, 0u, "Cat", "", (byte)1, (byte)0, 1u);
        int sent = Client.Count("CMSG_ASYNC_ARENA_RAND");
        Client.Click("AsyncArenaForm/OnClickRefreshRankList");
        Client.Sent("CMSG_ASYNC_ARENA_RAND", sent);
        Assert.False(Client.IsOpen("MessageBox"));
        Assert.EndsWith("01", Client.Last("CMSG_ASYNC_ARENA_RAND"));
    }

    // The arena master (npc_prototype 1043) by the hero: his Arena Hall button opens the arena hall, whose
    // ranked arena row opens the arena.
    [Fact]
    public void TheArenaMastersHallLeadsToTheArena()
    {
        ulong master = ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 1043);
        Client.CloseAll();
        try
        {
            NpcTests.Spawn(master);
            NpcTests.Talk(master);
            Client.Shows("NpcView/m_curNpcName: Arena Master>>", "NpcView/gbBtnGuide/grideBtn/1000/lbl_name: Arena Hall");
            Client.Click("NpcView/gbBtnGuide/grideBtn/1000");
            Client.Wait("SystemArenaView");
            Client.Shows("SystemArenaView/activeGrid/1000/timeRemain: Open every day");
            int asks = Client.Count("CMSG_GET_ASYNC_INFO");
            Client.Click("SystemArenaView/activeGrid/1000/OnClickEnter");
            Client.Wait("AsyncArenaForm");
            // Entering from the hall row must ask for the arena info, the same request the
            // constructor's menu opening sends.
            Client.Sent("CMSG_GET_ASYNC_INFO", asks);
        }
        finally
        {
            // Removes the spawned master even when an assertion fails, so later tests do not find
            // him next to the hero.
            UnitRuntimeTests.Remove(AppGame.Instance.GetGameObject(master));
        }
    }

    [Fact]
    public void AChallengeResultMarksTheOpponentAndCountsTheScoreGainOrEndsTheStreak()
    {
        Opponents(1);
        ArenaHandler arena = Hero.MyHero.GameServerSession.m_ArenaHandler;
        PvpNet.Receive(Protocol._MSG_KJ_ARENA_ASYNC_RESULT_NTF, 0u, "Cat", 1u, 0u, 150u, 4u, (byte)0, 300u, 9u, 7u);
        // The 30 is the gain: the new score of 150 in this notification minus the 120 that the
        // constructor's info reply set.
        Assert.Equal(30u, arena.thisScore);
        Assert.Equal(5u, Hero.MyHero.m_AsyncSmash.wincount);
        Assert.Equal(3u, Hero.MyHero.m_AsyncSmash.contiwincount);
        // Cat is entry 0 of the cached list, in the order Opponents sent; the win marks him both
        // fought and won.
        FightRandItem cat = (FightRandItem)Hero.MyHero._asyncRandListCache[0];
        Assert.True(cat.isFight && cat.isWin);

        // With 1 as its first value, this notification ends the streak, and its 140 is stored as
        // the score itself.
        PvpNet.Receive(Protocol._MSG_KJ_ARENA_ASYNC_RESULT_NTF, 1u, "Dog", 2u, 4u, 140u, 5u, 300u, 7u, 9u);
        Assert.Equal(0u, Hero.MyHero.m_AsyncSmash.contiwincount);
        Assert.Equal(140u, Hero.MyHero.m_AsyncSmash.asyncscore);
        Assert.False(((FightRandItem)Hero.MyHero._asyncRandListCache[1]).isWin);
    }

    // The arena's ranking (list 9) in its own rows; its reward tiers (arena_reward type 2) and its daily reward (type 4).
    [Fact]
    public void TheArenaShowsItsOwnRankingAndItsRewards()
    {
        Opponents(1);
        // The reward grid fills from the daily reward and the detail grid from the score tiers.
        // The last tier has no upper bound ("300+").
        Client.Shows("AsyncArenaForm/rewardGrid/1000/m_lblNumber: 5000", "rewardGrid/1001/m_lblName: Red Potion");
        Client.Click("AsyncArenaForm/OnClickRewardDetail");
        Client.Shows("rewardDetailGrid/1000/name: Score 100-199", "rewardDetailGrid/1002/name: Score 300+", "rewardDetailGrid/1002/rewardGrid/1000/m_lblName: Star Shard");
        Client.Click("AsyncArenaForm/OnClickCloseReward");
        // The ranking reply is built by hand: the list type, two header values, the count 4, then
        // for each player seven values, the name and the guild.
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_GET_RANKINGLIST_RESP);
        p.Write((int)RANKLIST_TYPE.RANKLIST_ASYNC_ARENA);
        p.Write(0u);
        p.Write(0);
        p.Write(4);
        foreach (string name in new[] { "Ann", "Bob", "Cy", "Di" })
        {
            // The fifth value is the name's length times 100, so Di, with two letters, shows a
            // fight value of 200.
            foreach (uint v in new uint[] { 0, 0, 30, 1, (uint)name.Length * 100, 0, 0 }) p.Write(v);
            p.Write(name);
            p.Write("Wolves");
        }
        Client.Receive(p);
        // The ranking arrives before its tab is open, so no row appears until OnClickRankList is
        // clicked.
        Assert.DoesNotContain("playersGrid/1000", Client.Screen());
        Client.Click("AsyncArenaForm/OnClickRankList");
        // The first three players fill the top grid, and the fourth, Di, goes to the plain grid as
        // number 4.
        Client.Shows("topPlayersGrid/1000/name: Ann", "topPlayersGrid/1002/name: Cy", "playersGrid/1003/num: 4", "playersGrid/1003/name: Di", "playersGrid/1003/fight: 200");
        Assert.DoesNotContain("topPlayersGrid/1003", Client.Screen());
    }

    // The server takes the hero to its arena map (map_info 9201), where the versus intro counts down and starts the fight.
    [Fact]
    public void AChallengeTakesTheHeroToTheArenaWhereTheVersusIntroStartsTheFight()
    {
        Opponents(1);
        Client.Click("AsyncArenaForm/refreshFightList/1000/OnClickFight");
        // The challenge reply names guid 501, the Cat row that was just clicked.
        PvpNet.Receive(Protocol._MSG_KJ_ARENA_ASYNC_CHALL_RESP, 0u, 501u);
        try
        {
            DungeonTests.Enter(9201, "arena", "Arena");
            // The versus form takes the enemy's name and power from Cat's entry in the opponent
            // list.
            Client.Shows("ShowPKForm/fightObj/enemyHeroName: Cat", "enemyHero/m_Fight: 800");
            // Another player here keeps his title over his head (title_item 2), as no smash plate takes its place.
            PlayerController other = UnitRuntimeTests.SpawnPlayer(Hero.MyHero.Controller.PositionReal + new UnityEngine.Vector3(2, 0, 0), 2);
            UnitIcon plate = UnitIcon2DManager.Instance.GetUnitIcon(other.MyGuid);
            Client.Shows("UnitIcon2DView/" + plate.transform.parent.name + "/" + plate.name + "/m_TitleTextMesh: Arena Star");
            UnitRuntimeTests.Remove(other);
            int starts = Client.Count("CMSG_ASYNC_ARENA_START_ROBOT");
            // The count is taken after the other player is removed, so the start request looked
            // for is the one the intro sends when its countdown ends; the intro form is closed by
            // then.
            Client.Sent("CMSG_ASYNC_ARENA_START_ROBOT", starts);
            Assert.False(Client.IsOpen("ShowPKForm"));
        }
        finally
        {
            // Returns the hero to the first map and turns auto action off, whatever the fight left
            // behind, so other tests start in Green Valley.
            DungeonTests.Enter(1, "map01", "Green Valley");
            Hero.MyHero.IsAutoAction = false;
        }
    }
}
