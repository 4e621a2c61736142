/*
 * Drives the client through the free-for-all flow. Each test starts in the world with BigSmashView
 * opened from the main view, feeds server packets through PvpNet.Receive, and checks the screen
 * and the requests sent with the Client helpers. Request checks read a count before the click and
 * pass it to Client.Sent as the baseline, so traffic from earlier tests does not count. Dispose
 * puts the arena handler's sign state back to eNone and closes every form, so a queued or
 * called-in state cannot carry into the next test. The duel test also resets the hero's arena type
 * itself.
 */
using System;
using Xunit;

// The free-for-all (smash) sign-up from the main view, its queue and its ranking.
public class SmashTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for every test, so this runs before each one. The view is waited
    /// for here so that every test can click into BigSmashView at once.
    /// </summary>
    public SmashTests()
    {
        Client.EnterWorld();
        Client.Click("MainView/OnClickSmash");
        Client.Wait("BigSmashView");
    }

    public void Dispose()
    {
        // The sign state lives on the shared hero session. A test that joins the queue or gets a
        // call-in would otherwise leave it set for the next test.
        Hero.MyHero.GameServerSession.m_ArenaHandler.m_smashSigh = SmashSign.eNone;
        Client.CloseAll();
    }

    // The day's smash reward box (gg_everydaymustdo 13: box 30001, two Healing Draughts) shows its item and no
    // bag count.
    [Fact]
    public void TheRewardRowShowsTheBoxWithoutABagCount()
    {
        Client.Shows("BigSmashView/gridReward/1000/m_lblName: Healing Draught", "BigSmashView/gridReward/1000/m_lblNumber: 2");
        Assert.DoesNotContain("m_lblBagNum", Client.Screen());
    }

    [Fact]
    public void SigningUpQueuesAndTheCallInLetsTheHeroEnter()
    {
        Assert.Contains("BigSmashView/btnName: Sign up", Client.Screen());
        // The count taken before the click is the baseline Sent compares against, so only a join
        // sent by this click satisfies it.
        int joins = Client.Count("CMSG_ARENA_JOIN_QUEUE");
        Client.Click("BigSmashView/OnClickSign");
        Client.Sent("CMSG_ARENA_JOIN_QUEUE", joins);
        Assert.EndsWith("0900", Client.Last("CMSG_ARENA_JOIN_QUEUE"));
        // The queued text and the Leave the queue button are only checked after the server's join
        // response, not right after the click.
        PvpNet.Receive(Protocol._MSG_KJ_ARENA_JOIN_QUEUE_RESP, (byte)9, 0u);
        Assert.Contains("You are in the queue.", Client.Screen());
        Assert.Contains("BigSmashView/btnName: Leave the queue", Client.Screen());

        // The call-in shows a countdown on the same button. RunUntil polls for the Enter(9) label,
        // bounded by its limit of 5, and reports the screen if it never appears.
        PvpNet.Receive(Protocol._MSG_KJ_ARENA_SMASH_READY);
        Assert.True(Client.RunUntil(() => Client.Screen().Contains("btnName: Enter(9)"), 5), Client.Screen());
        int ready = Client.Count("CMSG_ARENA_SMASH_READY_RESP");
        // Once called in, the same sign button answers the call-in, so the ready response is
        // expected rather than a second join.
        Client.Click("BigSmashView/OnClickSign");
        Client.Sent("CMSG_ARENA_SMASH_READY_RESP", ready);
    }

    [Fact]
    public void ClosingWhileQueuedAsksAndLeavesTheQueue()
    {
        // The join response puts the view in the queued state first, so closing meets a queued
        // hero and asks for confirmation.
        PvpNet.Receive(Protocol._MSG_KJ_ARENA_JOIN_QUEUE_RESP, (byte)9, 0u);
        Client.Click("BigSmashView/OnClickClose");
        Client.Wait("MessageBox");
        int quits = Client.Count("CMSG_ARENA_QUIT_QUEUE");
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Client.Sent("CMSG_ARENA_QUIT_QUEUE", quits);
        // The view is already closed on confirm, before the server answers. The sign state is only
        // checked after the quit response arrives.
        Assert.False(Client.IsOpen("BigSmashView"));
        PvpNet.Receive(Protocol._MSG_KJ_ARENA_QUIT_QUEUE_RESP, (byte)9, 0u, 0u, "");
        Assert.Equal(SmashSign.eNone, Hero.MyHero.GameServerSession.m_ArenaHandler.m_smashSigh);
    }

    [Fact]
    public void KillsMoveScoresBetweenPlayersAndTheFinalRankingFollowsThem()
    {
        // Three players with ids 11, 12 and 13 and scores Ann 5, Bob 20 and Cid 8. Bob leads the
        // top rows, and the hero has no score row of his own.
        PvpNet.Receive(Protocol._MSG_KJ_ARENA_SMASH_INFOS_NTF, 3u, 11u, "Ann", 5u, 12u, "Bob", 20u, 13u, "Cid", 8u);
        // The smash's map (map_info 9401, type 9): the main view's top 8 and the hero's own row follow the scores.
        Client.CloseAll();
        // The finally block returns the hero to the town map even when an assertion fails, so
        // later tests do not start inside the smash map.
        try
        {
            DungeonTests.Enter(9401, "arena", "Free-for-all");
            Client.Shows("MainView/rankingListObj/rankingListGrid/1000/name: Bob", "rankingListObj/mineSmashNum: None");
            // Expected ranking after both kills: Ann 5+10=15 and Bob 20-10=10. Dan enters at 9,
            // and Cid's 8 ends at 0 rather than below it.
            PvpNet.Receive(Protocol._MSG_KJ_ARENA_SMASH_KILL_NTF, 11u, "Ann", 10u, 12u);
            PvpNet.Receive(Protocol._MSG_KJ_ARENA_SMASH_KILL_NTF, 14u, "Dan", 9u, 13u);
            Client.Shows("MainView/rankingListObj/rankingListGrid/1000/name: Ann", "rankingListGrid/1000/score: 15", "rankingListGrid/1003/name: Cid");
            PvpNet.Receive(Protocol._MSG_KJ_ARENA_SMASH_OVER_NTF);
            Client.Wait("BigSmashRankingView");
            string screen = Client.Screen();
            Assert.Contains("gridrank/1000/name: Ann", screen);
            Assert.Contains("gridrank/1000/score: 15", screen);
            Assert.Contains("gridrank/1001/score: 10", screen);
            Assert.Contains("gridrank/1002/name: Dan", screen);
            Assert.Contains("gridrank/1003/score: 0", screen);
        }
        finally
        {
            DungeonTests.Enter(1, "map01", "Green Valley");
            // The hero's auto-action flag is cleared after the map change so it does not carry
            // into later tests.
            Hero.MyHero.IsAutoAction = false;
        }
        // Back in town the rows are gone.
        Assert.DoesNotContain("rankingListGrid/", Client.Screen());
        Assert.DoesNotContain("mineSmash", Client.Screen());
    }

    [Fact]
    public void TheDuelQueueAsksForItsDelayShowsTheMatchingTimeAndIsLeft()
    {
        // No win streak from an earlier test: with one, quitting asks first.
        Hero.MyHero.m_Arena.contiwinnum = 0;
        // The count taken before the form opens is the baseline: receiving arena type 0 is
        // expected to send this request once.
        int asks = Client.Count("?(2771)");
        PvpNet.Receive(Protocol._MSG_KJ_ARENA_PLAYER_ARENATYPE, (byte)0, 0u, "", 0u);
        Client.Wait("ShowPKForm");
        Client.Sent("?(2771)", asks);
        PvpNet.Receive(Protocol._MSG_KJ_ARENACHANGE_NTF, 12000u);
        // The arena is open all day (module_config 6): the queue counts down to its close.
        Client.Shows("ShowPKForm/matchObj/lbl_MatchingTime: Next match in 1", "ShowPKForm/matchObj/timeRemain: Ends in ");
        int quits = Client.Count("CMSG_ARENA_QUIT_QUEUE");
        Client.Click("ShowPKForm/OnClickQuit");
        Client.Sent("CMSG_ARENA_QUIT_QUEUE", quits);
        Assert.False(Client.IsOpen("ShowPKForm"));
        // The hero's arena type is put back to eArenaCount here, because Dispose only resets the
        // smash sign.
        Hero.MyHero.m_Arena.arenaType = ArenaType.eArenaCount;
    }
}
