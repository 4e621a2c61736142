/*
 * Drives the client through the main view's PK controls, the fight area and a mine the hero
 * gathers, and checks the packets it sends and the text it shows. The constructor enters the world
 * and Dispose closes everything, so every fact starts from the main view. Each test reads a send
 * count before an action and compares it afterwards with Client.Sent, so earlier traffic does not
 * affect the result, and Client.Last checks the bytes of the newest packet. Server answers come in
 * through PvpNet.Receive, Packets.Receive or a NetPacket built by hand.
 */
using System;
using Xunit;

// The PK mode and flags from the main view, the fight area and kill messages.
public class FieldPkTests : IDisposable
{
    public FieldPkTests() { Client.EnterWorld(); }

    public void Dispose() { Client.CloseAll(); }

    [Fact]
    public void TheHeroSwitchesItsPkModeFromTheMainViewAndSetsItsFlags()
    {
        // The count is read before the clicks, so Client.Sent checks that these clicks alone send
        // a new CMSG_CHANGE_PKMODE.
        int modes = Client.Count("CMSG_CHANGE_PKMODE");
        Client.Click("MainView/OnClickGameModel");
        Client.Click("MainView/OnClickGM3");
        Client.Sent("CMSG_CHANGE_PKMODE", modes);
        // The mode chosen by OnClickGM3 ends the packet as a little-endian 32-bit 2, and the label
        // then reads Villain.
        Assert.EndsWith("02000000", Client.Last("CMSG_CHANGE_PKMODE"));
        Assert.Contains("MainView/lblGameMode: Villain", Client.Screen());
        Client.Click("MainView/OnClickGM1");
        Assert.Contains("MainView/lblGameMode: Peace", Client.Screen());

        // OnClickGM4 opens the PK rule view instead of switching the mode. The value 90 falls
        // outside 20 to 80, so it is refused with a message and sends nothing; 50 is accepted
        // afterwards.
        Client.Click("MainView/OnClickGM4");
        Client.Wait("PkRuleView");
        int flags = Client.Count("CMSG_CHANGE_PK_FLAG");
        Client.Type("PkRuleView/input", "90");
        Client.Click("PkRuleView/OnClickEnter");
        Assert.Contains("The PK value must be from 20 to 80.", Client.Screen());
        Client.Type("PkRuleView/input", "50");
        Client.Click("PkRuleView/OnClickEnter");
        Client.Sent("CMSG_CHANGE_PK_FLAG", flags);
        // The accepted 50 is 32 00 00 00 in little-endian, so the flag packet carries the typed
        // value, and sending it closes the view.
        Assert.EndsWith("32000000", Client.Last("CMSG_CHANGE_PK_FLAG"));
        Assert.False(Client.IsOpen("PkRuleView"));
    }

    [Fact]
    public void TheFightAreaShowsTheHerosRecordAndRankAndJoinsTheQueue()
    {
        Client.Click("MainView/OnClickPVP");
        Client.Wait("FightAreaView");
        // The menu reply supplies the win count 3, the maximum wins 5 and the score 200 that the
        // view's labels show below.
        PvpNet.Receive(Protocol._MSG_KJ_OPEN_ARENA_MENU_RESP, 3u, 5u, 200u, 9u, 4u);
        // The list reply has two entries, as the leading byte 2 says: Ann and then the hero, who
        // is matched by selectGUID and Name. Ann comes first, so she fills grid cell 1000.
        PvpNet.Receive(Protocol._MSG_KJ_UPDATE_ARENA_MENU_RESP, (byte)2, 77u, 30u, 1u, "Ann", 8u, 20u, 2u, 400u,
            Hero.MyHero.selectGUID, 1u, 1u, Hero.MyHero.Name, 5u, 9u, 4u, 200u);
        string screen = Client.Screen();
        Assert.Contains("FightAreaView/winNum: 3", screen);
        Assert.Contains("FightAreaView/maxWinNum: 5", screen);
        Assert.Contains("FightAreaView/score: 200", screen);
        Assert.Contains("FightAreaView/rank: 2", screen);
        Assert.Contains("fightPlayerGrid/1000/name: Ann", screen);

        // Joining asks for confirmation first, and only the confirm button sends
        // CMSG_ARENA_JOIN_QUEUE.
        Client.Click("FightAreaView/OnClickJoinFight");
        Client.Wait("MessageBox");
        Assert.Contains("Join the fight area queue?", Client.Screen());
        int joins = Client.Count("CMSG_ARENA_JOIN_QUEUE");
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Client.Sent("CMSG_ARENA_JOIN_QUEUE", joins);
        Assert.EndsWith("0000", Client.Last("CMSG_ARENA_JOIN_QUEUE"));
    }

    // The fight area's point rewards (arena_reward type 1), in its reward panel.
    [Fact]
    public void TheFightAreaListsItsPointRewards()
    {
        Client.Click("MainView/OnClickPVP");
        Client.Wait("FightAreaView");
        // The reward grid stays empty until the detail button is clicked, so the rows checked
        // below come from that click alone.
        Assert.DoesNotContain("rewardDetailGrid/1000", Client.Screen());
        Client.Click("FightAreaView/OnClickRewardDetail");
        Client.Shows("rewardDetailGrid/1000/name: Reward for 100 points", "rewardDetailGrid/1000/rewardGrid/1000/m_lblName: Red Potion",
            "rewardDetailGrid/1001/rewardGrid/1001/m_lblNumber: 150", "rewardDetailGrid/1002/name: Reward for 600 points");
    }

    // A mine of mine_prototype (5001, Iron Vein) by the hero: a click asks to gather it; the server's answer starts the
    // gathering, its spell (7) is cast at the mine and the chant that answers it shows the gathering's bar until its time
    // is up; the server's end finishes the mine, and a gathered mine can't be gathered again.
    [Fact]
    public void AMineIsGatheredUnderItsBarAndOnceGatheredCannotBeGatheredAgain()
    {
        // The guid is built from the mine type and prototype 5001, so it names the same mine as
        // the 5001u written into the packet.
        ulong guid = ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_MINE, 5001);
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_CREATE_OBJECT);
        p.Write(guid);
        // The mine is placed one unit off on x and z from the hero's real position.
        p.Write(Hero.MyHero.Controller.PositionReal + new UnityEngine.Vector3(1, 0, 1));
        p.Write(0f);
        p.Write((ulong)0);
        p.Write((ushort)0);
        p.Write(5001u);
        Client.Receive(p);
        // The created object is looked up by its guid, and the finally block removes it so no
        // later test sees a leftover mine.
        MineController mine = (MineController)AppGame.Instance.GetGameObject(guid);
        try
        {
            Assert.Equal("Iron Vein", mine.m_Mine.Name);
            int asks = Client.Count("CMSG_PLAYER_MINE(");
            Client.Click(guid.ToString());
            Client.Sent("CMSG_PLAYER_MINE(", asks);
            int casts = Client.Count("CMSG_SPELL_CAST(");
            Packets.Receive(GAME_OPCODE.SMSG_PLAYER_MINE, Hero.MyHero.Guid, guid);
            Client.Sent("CMSG_SPELL_CAST(", casts);
            // The cast's payload is spell 7 followed by the mine's guid, split into its low and
            // high 32-bit halves.
            Assert.Contains("bytes: " + Packets.Hex(7u, (uint)guid, (uint)(guid >> 32)), Client.Last("CMSG_SPELL_CAST("));
            // The chant answers the cast and shows the cast bar. RunUntil then waits, up to its
            // limit of 5, for the Gathering text to go away.
            Packets.Receive(GAME_OPCODE.SMSG_SPELL_CHANT, Hero.MyHero.Guid, 7u, "", "", 0u, 1000, guid);
            Client.Shows("CastbarForm/_Progress/lblState: Gathering...");
            Assert.True(Client.RunUntil(() => !Client.Screen().Contains("Gathering..."), 5), Client.Screen());
            Packets.Receive(GAME_OPCODE.SMSG_SPELL_FINISH, Hero.MyHero.Guid, true, 7u);
            Packets.Receive(GAME_OPCODE.SMSG_PLAYER_MINE_FINISHED, Hero.MyHero.Guid, guid);
            Client.Click(guid.ToString());
            // After SMSG_PLAYER_MINE_FINISHED another click sends no request, so the count stays
            // exactly one above the earlier figure.
            Assert.Equal(asks + 1, Client.Count("CMSG_PLAYER_MINE("));
        }
        finally
        {
            UnitRuntimeTests.Remove(mine);
        }
    }
}
