using Xunit;
using ZalleVik;

// Quests: the elder's talk that offers one, the quest log and the hand-in with its reward, as the
// server's quest packets drive them.
public class QuestTests
{
    // A quest record as QuestLog.Init reads it.
    internal static NetPacket Accept(uint questId, uint slot, uint timeLeft = 0, uint creature = 0, bool gang = false)
    {
        NetPacket p = NetPacket.CreateNetPacket((ushort)NetPacketType.SER_QUEST_ACCEPT_RESPONSE);
        p.Write(questId);
        p.Write(slot);
        p.Write(timeLeft);
        p.Write((byte)0);
        p.Write((uint)0);
        p.Write(creature);
        if (gang)
        {
            p.Write((uint)12);
            p.Write((uint)3);
        }
        return p;
    }

    internal static void Drop(uint questId)
    {
        NetPacket p = NetPacket.CreateNetPacket((ushort)NetPacketType.SER_QUEST_DESTROY_RESPONSE);
        p.Write(questId);
        Client.Receive(p);
        QuestLog left = Hero.MyHero.GetQuestLogById(questId);
        Assert.True(left == null || left.GetSlot() == 224, "the quest is still held");
    }

    static NetPacket Status(NetPacketType opcode, uint questId, params object[] more)
    {
        return Packets.Make(opcode, questId, more);
    }

    // The elder offers quest 1002: his accept talk plays and the accept goes out when it ends. The main
    // view's tracking and the quest log then show it, its objective and its progress as the server counts
    // it; the log's guild button refuses a hero outside a guild, and a quest the tables do not know is not
    // logged (nor is its offline completion taken). Once the server says the quest can be handed in, a click on the
    // elder hands it in, and the reward, scaled by the server's factor, pops up with the item that
    // quest_reward_ext gives a warrior for it.
    [Fact]
    public void TheEldersQuestIsTakenInHisTalkHandedInByAClickOnHimAndItsRewardShows()
    {
        NpcTests.SpawnElder();
        string elder = Packets.Hex((uint)NpcTests.Elder, (uint)(NpcTests.Elder >> 32));
        try
        {
            int asked = Client.Count("CMSG_QUEST_GET_QUESTS");
            Client.Click(NpcTests.Elder.ToString());
            Client.Sent("CMSG_QUEST_GET_QUESTS", asked);
            Client.Receive(NpcTests.QuestList(1002, QUEST_STATUS.QMGR_QUEST_AVAILABLE));
            Client.Wait("NpcChatForm");
            Client.Shows("NpcChatForm/leftName1: Elder Rowan", "You drove off the wolves. The village owes you.");
            for (int i = 0; i < 3; i++) Client.Click("NpcChatForm/OnClickNext");
            Assert.EndsWith(elder + Packets.Hex(1002), Client.Last("CMSG_QUEST_ACCEPT"));
            Client.Stand();
            Client.Receive(Accept(1002, 1));
            Client.Receive(Accept(9999, 5));
            Assert.Null(Hero.MyHero.m_QuestLogs[5]);
            // The main view tracks the quest and its progress as the server counts it.
            Assert.Matches(@"MainView/gbLeftContent/m_TaskPanel/questandteamGO/QuestTable/questGrid/\d+/lblName: The Elder's Word", Client.Screen());
            Client.Receive(Status(NetPacketType.SER_QUEST_UPDATE_RESPONSE, 1002, 1u, false));
            Client.Frames(1);
            Assert.Matches(@"MainView/gbLeftContent/m_TaskPanel/questandteamGO/QuestTable/questGrid/\d+/lblTarget: Talk to Elder Rowan 1/1", Client.Screen());
            Client.Click("MainView/OnClickShowQuestLog");
            Client.Wait("QuestView");
            Assert.Matches(@"QuestView/m_questAllGrid/\d+/lblType: Side\n.*questGrid/1000/lblName: The Elder's Word\n.*questGrid/1000/lblTarget: Talk to Elder Rowan 1/1", Client.Screen());
            Client.Click("QuestView/OnClickGoGangQuestNpc");
            Assert.Equal("You are not in a guild.", Client.Hint(true));
            Client.Click("SystemQuestView/OnClickClose");

            Client.Receive(Status(NetPacketType.SER_QUEST_UPDATE_CAN_BE_FINISH_RESPONSE, 1002));
            Client.Stand();
            asked = Client.Count("CMSG_QUEST_GET_QUESTS");
            Client.Click(NpcTests.Elder.ToString());
            Client.Sent("CMSG_QUEST_GET_QUESTS", asked);
            Client.Receive(NpcTests.QuestList(1002, QUEST_STATUS.QMGR_QUEST_FINISHED));
            Assert.EndsWith(elder + Packets.Hex(1002), Client.Last("CMSG_QUEST_FINISH_QUEST"));
            Client.Receive(Status(NetPacketType.SER_QUEST_COMPLETE_RESPONSE, 1002, true, 2f));
            Client.Receive(Status(NetPacketType.SER_QUEST_COMPLETE_RESPONSE, 9999, false, 0f));
            Assert.True(Client.RunUntil(() => Client.Screen().Contains("Experience×600"), 5), Client.Screen());
            Assert.True(Client.RunUntil(() => Client.Screen().Contains("Iron Sword×1"), 5), Client.Screen());
            Client.Click("MainView/OnClickShowQuestLog");
            Client.Wait("QuestView");
            Assert.DoesNotContain("The Elder's Word", Client.Screen());
        }
        finally
        {
            Client.CloseAll();
            Client.Stand();
        }
    }

    // The elder's defend quest 1003 guards the well guard (condition_ext), not the elder himself, so he
    // stays in the world, to be talked to, while it is held.
    [Fact]
    public void AGuildQuestReadsItsGuildAndStarsAndADefendQuestWithoutItsGuardHasFailed()
    {
        Client.EnterWorld();
        Client.Receive(Accept(1004, 106, 0, 0, true));
        QuestLog gang = Hero.MyHero.m_QuestLogs[106];
        Assert.Equal(12u, gang.m_gangId);
        Assert.Equal(3u, gang.m_star);
        Client.Receive(Accept(1003, 7, 300, 0));
        Assert.True(Hero.MyHero.m_QuestLogs[7].Fialed);
        NpcTests.SpawnElder();
        Client.Receive(Accept(1003, 7, 300, 55));
        Assert.False(Hero.MyHero.m_QuestLogs[7].Fialed);
        int asked = Client.Count("CMSG_QUEST_GET_QUESTS");
        Client.Click(NpcTests.Elder.ToString());
        Client.Sent("CMSG_QUEST_GET_QUESTS", asked);
        Client.Stand();
        Client.CloseAll();
        Client.Receive(Accept(1003, 7, 0, 55));
        Assert.True(Hero.MyHero.m_QuestLogs[7].Fialed);
        Drop(1003);
        Drop(1004);
        UnitRuntimeTests.Remove(AppGame.Instance.GetGameObject(NpcTests.Elder));
    }

    // Slot 0 holds the main quest line: its kill quest, taken, walks the hero to a wolf 8 m off and casts at
    // it. Once the server hands in the main quest there, the next one stays in it, known but not taken, and
    // the class change form (which reads that slot) opens and refuses the change.
    [Fact]
    public void OnceTheMainQuestIsHandedInTheNextStaysInItsSlotAndTheClassChangeStillRefuses()
    {
        Client.EnterWorld();
        QuestLog main = Hero.MyHero.m_QuestLogs[0];
        // An accepted quest is walked to only while no other quest is the auto quest; an earlier test's
        // walk to a quester may have left one.
        Hero.MyHero.AutoQuestPrototype = null;
        Client.Receive(Packets.Make(GAME_OPCODE.SMSG_SPELL_EQUIP_QUERY_RESP, Hero.MyHero.Guid, (byte)2, 97002, 97001));
        CreatureController wolf = UnitRuntimeTests.SpawnCreature(Hero.MyHero.Controller.PositionReal + new UnityEngine.Vector3(8, 0, 0), 100);
        Client.Receive(Accept(1001, 0));
        Client.Sent(Packets.Hex(97001, (uint)wolf.MyGuid, (uint)(wolf.MyGuid >> 32)), 0);
        Packets.Receive(GAME_OPCODE.SMSG_SPELL_FINISH, Hero.MyHero.Guid, true, 97001u);
        UnitRuntimeTests.Remove(wolf);
        Client.Receive(Status(NetPacketType.SER_QUEST_COMPLETE_RESPONSE, 1001, true, 1f));
        try
        {
            Assert.Equal(1002u, Hero.MyHero.m_QuestLogs[0].GetQuestId());
            Assert.Equal(224u, Hero.MyHero.m_QuestLogs[0].GetSlot());
            Client.CloseAll();
            Client.Click("MainView/OnClickHead");
            Client.Click("CharacterBagForm/OnClickBelieve");
            Client.Click("ChangeClassForm/OnClickOk");
            Assert.Equal("Reach level 30 and take the class quest first.", Client.Hint(true));
        }
        finally
        {
            Hero.MyHero.m_QuestLogs[0] = main;
            Client.CloseAll();
        }
    }

    static void Enter(uint mapId)
    {
        Packets.Receive(Command.SC_SEER_ENTERMAP_BEGIN_ID, 1UL | ((ulong)mapId << 16) | (1UL << 32));
        Assert.True(Client.RunUntil(() => !Client.IsOpen("LoadingForm"), 30), "the map did not finish loading:\n" + Client.Screen());
    }

    // realm_prototype: a new realm's banner; map_instance_attr 9012, a story instance: its banner on
    // entering it, and its end on leaving it with the main quest done.
    [Fact]
    public void ANewRealmAndAStoryInstanceShowTheirBanners()
    {
        Client.EnterWorld();
        Assert.True(Client.RunUntil(() => !Client.IsOpen("RealmCompleteForm"), 10));
        Packets.Receive(NetPacketType.SER_REALM_ID, 2u);
        Client.Shows("RealmCompleteForm/lblName: Trial of Embers", "lblDesc: Your spirit has passed the trial of embers.");
        Assert.True(Client.RunUntil(() => !Client.IsOpen("RealmCompleteForm"), 10));
        try
        {
            Enter(9012);
            Client.Shows("MainView/lblMapName: Wolf Den: The Lost Cub", "RealmCompleteForm/lblName: The Lost Cub");
            Client.Receive(Packets.Make(NetPacketType.SER_QUEST_ACCEPT_RESPONSE, 1001u, 0u, 0u, (byte)1, 0u, 0u));
            Enter(1);
            Assert.True(Client.RunUntil(() => Client.Screen().Contains("The cub is safe. Return to the valley."), 10), Client.Screen());
        }
        finally
        {
            Drop(1001);
            Hero.MyHero.IsAutoAction = false;
            Client.CloseAll();
        }
    }
}
