using System;
using Xunit;
using ZalleVik;

// Talking to an NPC in the world: its dialog with its function buttons, the server's
// gossip chat and the NPC's speech bubble.
public class NpcTests : IDisposable
{
    internal static readonly ulong Elder = ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 1025);

    // The elder leaves the world again: other forms walk every creature in it.
    public void Dispose()
    {
        if (AppGame.Instance.GetGameObject(Elder) != null) UnitRuntimeTests.Remove(AppGame.Instance.GetGameObject(Elder));
    }

    // The elder (npc_prototype 1025) stands next to the hero, as the server's create packet puts him.
    internal static void SpawnElder()
    {
        Spawn(Elder);
        Assert.Equal("Elder Rowan", AppGame.Instance.GetGameObject(Elder).GetLocatable<Npc>().Name);
    }

    // An NPC (its npc_prototype id is the guid's low part) next to the hero, or at its place in npc_prototype.
    internal static void Spawn(ulong npc, bool atItsPlace = false)
    {
        Client.EnterWorld();
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_CREATE_OBJECT);
        p.Write(npc);
        UnityEngine.Vector3 place = Hero.MyHero.Controller.PositionReal + new UnityEngine.Vector3(1, 0, 1);
        float facing = 0f;
        ObjectDef.OBJECT_TYPE type = ObjectDef.OBJECT_TYPE.TYPE_NPC;
        if (atItsPlace) DataManager.GetGMapPosition(ObjectDef.GET_LOW_GUID(npc), ref place, ref facing, ref type);
        p.Write(place);
        p.Write(0f);
        p.Write((ulong)0);
        p.Write((ushort)0);
        p.Write(false);
        p.Write(false);
        p.Write(0);
        p.Write((uint)0);
        p.Write((uint)0);
        p.Write(ObjectDef.GET_LOW_GUID(npc));
        p.Write(0);
        p.Write((uint)0);
        Client.Receive(p);
    }

    // A map NPC that the server placed on entering the map; after a map change that a test played alone, as the
    // server would place him again.
    internal static void InItsPlace(uint npc)
    {
        Client.EnterWorld();
        ulong guid = ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, npc);
        if (AppGame.Instance.GetGameObject(guid) == null) Spawn(guid, true);
    }

    // A click on an NPC by the hero asks for its quests; the server's answer for an NPC who offers none, the
    // hero's main quest in progress, which the NPC does not end, opens the NPC's dialog with its guide buttons.
    internal static void Talk(ulong npc)
    {
        int asked = Client.Count("CMSG_QUEST_GET_QUESTS");
        Client.Click(npc.ToString());
        Client.Sent("CMSG_QUEST_GET_QUESTS", asked);
        Client.Wait("NpcView");
    }

    internal static NetPacket QuestList(uint questId, QUEST_STATUS status)
    {
        return QuestList(Elder, questId, status);
    }

    internal static NetPacket QuestList(ulong npc, uint questId, QUEST_STATUS status)
    {
        NetPacket p = NetPacket.CreateNetPacket((ushort)NetPacketType.SER_QUEST_LIST_RESPONSE);
        p.Write(npc);
        p.Write(0);
        p.Write((byte)(questId == 0 ? 0 : 1));
        if (questId != 0)
        {
            p.Write((uint)status);
            p.Write(questId);
        }
        return p;
    }

    // An NPC at his place, away from the hero: one click walks the hero to him, and on arrival
    // (MoveToAction finds him by his id) talks to him.
    // The server may put an NPC away from his place in npc_prototype, where a walk to him ends: a click from
    // that place talks to him, and the walk's arrival starts no new walk.
    [Fact]
    public void AnNpcAwayFromHisPlaceIsTalkedToWhereTheWalkToHimEnds()
    {
        Client.EnterWorld();
        UnityEngine.Vector3 place = UnityEngine.Vector3.zero;
        float facing = 0f;
        ObjectDef.OBJECT_TYPE type = ObjectDef.OBJECT_TYPE.TYPE_NPC;
        DataManager.GetGMapPosition(1025, ref place, ref facing, ref type);
        Packets.Receive(GAME_OPCODE.SMSG_PLAYER_REVIVE, Hero.MyHero.Guid, place.x - 9f, place.y, place.z - 9f, 0f, 100, 0);
        SpawnElder();
        Packets.Receive(GAME_OPCODE.SMSG_PLAYER_REVIVE, Hero.MyHero.Guid, place.x, place.y, place.z, 0f, 100, 0);
        int asked = Client.Count("CMSG_QUEST_GET_QUESTS");
        Client.Click(Elder.ToString());
        Client.Sent("CMSG_QUEST_GET_QUESTS", asked);
        Client.CloseAll();
        Client.Stand();
    }

    [Fact]
    public void AnNpcAwayFromTheHeroIsWalkedToAndTalkedToWithOneClick()
    {
        ulong master = ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 1041);
        Spawn(master, true);
        Assert.True((Hero.MyHero.Controller.PositionReal - AppGame.Instance.GetGameObject(master).PositionReal).magnitude > 4);
        try
        {
            int asked = Client.Count("CMSG_QUEST_GET_QUESTS");
            Client.Click(master.ToString());
            Assert.Equal(asked, Client.Count("CMSG_QUEST_GET_QUESTS"));
            Assert.True(Client.RunUntil(() => Client.IsOpen("NpcView"), 20), "the hero did not reach the Escort Master:\n" + Client.Screen());
            Client.Shows("NpcView/m_curNpcName: Escort Master>>", "NpcView/gbBtnGuide/grideBtn/1000/lbl_name: Escort a Cart");
        }
        finally
        {
            Client.CloseAll();
            Client.Stand();
            UnitRuntimeTests.Remove(AppGame.Instance.GetGameObject(master));
        }
    }

    // The smith has no guide buttons: his dialog, opened after the Escort Master's, shows none of hers.
    [Fact]
    public void AnNpcWithoutGuideButtonsShowsNoneOfThePreviousNpcsButtons()
    {
        ulong master = ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 1041), smith = ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 1031);
        try
        {
            Spawn(master);
            Talk(master);
            Client.Shows("NpcView/gbBtnGuide/grideBtn/1000/lbl_name: Escort a Cart");
            Client.CloseAll();
            Spawn(smith);
            Talk(smith);
            Assert.DoesNotContain("Escort a Cart", Client.Screen());
            Assert.DoesNotContain("Farewell", Client.Screen());
        }
        finally
        {
            Client.CloseAll();
            UnitRuntimeTests.Remove(AppGame.Instance.GetGameObject(master));
            UnitRuntimeTests.Remove(AppGame.Instance.GetGameObject(smith));
        }
    }

    // The quest log's weekly-quest button walks the hero to the NPC of the quest hall (the bounty master,
    // npc_prototype 1044), whose button asks for the weekly ring quest.
    [Fact]
    public void TheQuestLogLeadsToTheBountyMasterWhoGivesTheWeeklyQuest()
    {
        InItsPlace(1044);
        try
        {
            Client.Click("MainView/OnClickShowQuestLog");
            Client.Wait("SystemQuestView");
            Client.Click("QuestView/OnClickGoWeeklyQuestNpc");
            Assert.True(Client.RunUntil(() => Client.IsOpen("NpcView"), 20), "the hero did not reach the bounty master:\n" + Client.Screen());
            Client.Shows("NpcView/m_curNpcName: Bounty Master>>", "NpcView/gbBtnGuide/grideBtn/1000/lbl_name: Weekly Bounty");
            int asks = Client.Count("CMSG_RING_QUEST_ACCEPT(");
            Client.Click("NpcView/gbBtnGuide/grideBtn/1000");
            Client.Sent("CMSG_RING_QUEST_ACCEPT(", asks);
        }
        finally
        {
            Client.CloseAll();
            Client.Stand();
        }
    }

    // The herald's "Rift trial" (npc_guide 9019, secret) tells a member who does not lead his team that only the
    // leader can, and asks to make a rift trial team (goal 0) for a hero without one; once the server has made it, a
    // raid team, the team quest is asked for, and so it is by the button for the hero who leads that team (whose team
    // call, just made, waits); the server's accepted team quest (quest_prototype 1005, type 14) shows at once, at 0
    // kills, in the main view's tracker, and in the quest log until the team goes; his buy button (9020,
    // secretAddTimes) asks whether a rift trial entry can be bought (VIP service 9).
    [Fact]
    public void TheHeraldStartsTheRiftTrialForAHeroWithoutATeamAndAsksToBuyItsEntries()
    {
        ulong herald = ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 1042);
        InItsPlace(1042);
        try
        {
            TeamTests.MakeTeam(99, TeamDef.TeamTargetType.TTT_RIFT_TRIAL, TeamTests.Member(99, "Lee", 40, true));
            Client.CloseAll();
            Talk(herald);
            Client.Shows("NpcView/gbBtnGuide/grideBtn/1004/lbl_name: Rift trial", "NpcView/gbBtnGuide/grideBtn/1005/lbl_name: Buy rift trial entries");
            int mark = Client.Mark();
            Client.Click("NpcView/gbBtnGuide/grideBtn/1004");
            Assert.Equal("Only the team leader can do this.", Client.Hint(true));
            TeamTests.LeaveTeam();
            Talk(herald);
            Client.Click("NpcView/gbBtnGuide/grideBtn/1004");
            string sent = Client.Since(mark, (int)OpCode.SMSG_RAID_TEAM_REQEST);
            Assert.Single(sent.Trim().Split('\n'));
            Assert.Contains("bytes: 00000000", sent);
            Packets.Receive(GAME_OPCODE.SMSG_TEAM_CREATE, Hero.MyHero.Guid, (uint)TeamDef.TEAMTYPE.TEAM_TYPE_RAID, 0u, 1u, 60u, (byte)1,
                TeamTests.Member(Hero.MyHero.Guid, Hero.MyHero.Name, 1, true));
            Packets.Receive(OpCode.SMSG_RAID_TEAM_RESP, (uint)RaidError.RAIDTEAM_CREATE_OK, (byte)0);
            Assert.Single(Client.Since(mark, (int)GAME_OPCODE.CMSG_TEAM_ACCEPT_QUEST).Trim().Split('\n'));
            Client.CloseAll();
            Talk(herald);
            Client.Click("NpcView/gbBtnGuide/grideBtn/1004");
            Assert.Equal("Wait a moment before inviting again.", Client.Hint(true));
            Assert.Equal(2, Client.Since(mark, (int)GAME_OPCODE.CMSG_TEAM_ACCEPT_QUEST).Trim().Split('\n').Length);
            Packets.Receive(GAME_OPCODE.SMSG_TEAM_ACCEPT_QUEST, (uint)TeamError.TeamErrorOK, 1005u, 0u);
            Client.Stand();
            Assert.Matches(@"MainView/gbLeftContent/m_TaskPanel/questandteamGO/QuestTable/questGrid/\d+/lblName: Rift Trial\n.*questGrid/\d+/lblTarget: Kill Wolf 0/10", Client.Screen());
            Client.Click("MainView/OnClickShowQuestLog");
            Client.Wait("QuestView");
            Assert.Matches(@"QuestView/m_questAllGrid/\d+/questGrid/1000/lblName: Rift Trial\n.*questGrid/1000/lblTarget: Kill Wolf 0/10", Client.Screen());
            Client.CloseAll();
            TeamTests.LeaveTeam();
            Client.Click("MainView/OnClickShowQuestLog");
            Client.Wait("QuestView");
            Assert.DoesNotContain("Rift Trial", Client.Screen());
            Client.CloseAll();
            mark = Client.Mark();
            Talk(herald);
            Client.Click("NpcView/gbBtnGuide/grideBtn/1005");
            Assert.Contains("bytes: 09000000", Client.Since(mark, (int)GAME_OPCODE.CMSG_CHECK_VIP_BUY_TIMES));
        }
        finally
        {
            // The buy's flag waits for the server's answer, which this test does not play; the trial's, if it stops early.
            NpcViewForm.isGoTrialCreateTeam = false;
            NpcViewForm.isClickNPC_secret = false;
            TeamTests.LeaveTeam();
            Client.Stand();
        }
    }

    static NetPacket Gossip(uint textId, uint questId)
    {
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_GOSSIP);
        p.Write((uint)1025);
        p.Write((int)textId);
        p.Write((int)questId);
        return p;
    }

    [Fact]
    public void ClickingTheElderAsksForHisQuestsAndShowsHisDialogWithItsButtons()
    {
        SpawnElder();
        Client.Receive(QuestTests.Accept(1001, 0));
        Client.Click(Elder.ToString());
        Assert.True(Client.RunUntil(() => Client.ServerLog.Contains("CMSG_QUEST_GET_QUESTS"), 10), Client.ServerLog);
        Client.Receive(QuestList(1001, QUEST_STATUS.QMGR_QUEST_NOT_FINISHED));
        Client.Wait("NpcView");
        string screen = Client.Screen();
        Assert.Contains("Elder Rowan>>", screen);
        Assert.Contains("The wolves grow bolder every night.", screen);
        Assert.Contains("NpcView/gbBtnGuide/grideBtn/1000/lbl_name: Farewell", screen);
        Client.Click("NpcView/gbBtnGuide/grideBtn/1000");
        Assert.True(Client.RunUntil(() => !Client.IsOpen("NpcView"), 5), Client.Screen());

        // A list of five quests in progress, one more than the dialog keeps, opens it all the same.
        uint going = (uint)QUEST_STATUS.QMGR_QUEST_NOT_FINISHED;
        Packets.Receive(NetPacketType.SER_QUEST_LIST_RESPONSE, Elder, 0, (byte)5, going, 1001u, going, 1003u, going, 1004u, going, 1005u, going, 9801u);
        Client.Wait("NpcView");
        Client.CloseAll();
        QuestTests.Drop(1001);
    }

    [Fact]
    public void TheServersGossipPlaysLineByLineAndEndsWithGossipEnd()
    {
        SpawnElder();
        Client.Receive(Gossip(5002, 1002));
        Client.Wait("NpcChatForm");
        Assert.Contains("NpcChatForm/leftName1: Elder Rowan", Client.Screen());
        Assert.Contains("You drove off the wolves. The village owes you.", Client.Screen());
        Client.Click("NpcChatForm/OnClickNext");
        Assert.Contains("NpcChatForm/rightName1: " + Hero.MyHero.Name, Client.Screen());
        Assert.Contains("I only did what was needed.", Client.Screen());
        Client.Click("NpcChatForm/OnClickNext");
        Assert.Contains("Then hear what I ask of you next.", Client.Screen());
        Client.Click("NpcChatForm/OnClickNext");
        Assert.False(Client.IsOpen("NpcChatForm"));
        Assert.True(Client.RunUntil(() => Client.ServerLog.Contains("CMSG_GOSSIP_END"), 10), Client.ServerLog);

        // A quest that needs no click on the NPC (1001) gets the little chat, which plays each line on its own.
        Client.Receive(Gossip(5002, 1001));
        Client.Wait("NpcChatForm");
        Client.Shows("NpcChatForm/leftDailog0: You drove off the wolves. The village owes you.");
        Assert.True(Client.RunUntil(() => Client.Screen().Contains("rightDailog0: I only did what was needed."), 10), Client.Screen());
        Assert.True(Client.RunUntil(() => !Client.IsOpen("NpcChatForm"), 30), Client.Screen());
    }

    [Fact]
    public void GossipForAnUnknownQuestAndAnEmptyQuestListOpenNothing()
    {
        SpawnElder();
        Client.Receive(Gossip(5002, 4242));
        Client.Hint(true);
        Client.Receive(QuestList(0, QUEST_STATUS.QMGR_QUEST_NOT_AVAILABLE));
        Assert.Equal("There is nothing to do here for now.", Client.Hint());
        Assert.False(Client.IsOpen("NpcChatForm"));
        Assert.False(Client.IsOpen("NpcView"));
    }

    [Fact]
    public void TheElderSaysALineOverHisHeadAndItFades()
    {
        SpawnElder();
        NetPacket talk = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_NPC_TALK);
        talk.Write(Elder);
        talk.Write((uint)0);
        talk.Write("Mind the wolves!");
        Client.Receive(talk);
        Assert.Contains("NPCBubblingBox/tipsLabel: Mind the wolves!", Client.Screen());
        Assert.True(Client.RunUntil(() => !Client.IsOpen("NPCBubblingBox"), 15), Client.Screen());
    }
}
