using System.Collections.Generic;
using Xunit;
using ZalleVik;

// Job 14: the quest log, filled by the server's quest packets and shown in the quest view.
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
        Assert.Null(Hero.MyHero.GetQuestLogById(questId));
    }

    static List<UIItemData> Chapters()
    {
        return Client.Form<QuestView>("QuestView").m_questAllGrid.DataProvider;
    }

    [Fact]
    public void AnAcceptedQuestShowsInTheLogUntilItIsHandedIn()
    {
        Client.EnterWorld();
        Client.Receive(Accept(1001, 0));
        Assert.Equal("Wolves at the Gate", Hero.MyHero.m_QuestLogs[0].QuestName);
        Client.Click("MainView/OnClickShowQuestLog");
        Client.Wait("QuestView");
        try
        {
            QuestChapterItemData chapter = (QuestChapterItemData)Assert.Single(Chapters());
            Assert.Equal(QUEST_TYPE.QUEST_TYPE_MAIN, chapter.questType);
            Assert.Same(Hero.MyHero.m_QuestLogs[0], Assert.Single(chapter.m_questAllList));
            Assert.False(SystemQuestView.Instance.hasAcceptQuestBtnPoint.activeSelf);

            NetPacket done = NetPacket.CreateNetPacket((ushort)NetPacketType.SER_QUEST_UPDATE_CAN_BE_FINISH_RESPONSE);
            done.Write((uint)1001);
            Client.Receive(done);
            Client.Frames(2);
            Assert.True(Hero.MyHero.m_QuestLogs[0].CanBeFinished);
            Assert.True(SystemQuestView.Instance.hasAcceptQuestBtnPoint.activeSelf);

            NetPacket complete = NetPacket.CreateNetPacket((ushort)NetPacketType.SER_QUEST_COMPLETE_RESPONSE);
            complete.Write((uint)1001);
            complete.Write(true);
            complete.Write(100f);
            Client.Receive(complete);
            Client.Frames(2);
            Assert.Null(Hero.MyHero.m_QuestLogs[0]);
            Assert.Empty(Chapters());
            Assert.False(SystemQuestView.Instance.hasAcceptQuestBtnPoint.activeSelf);
            Assert.Contains("CMSG_QUEST_UPDATE_QUEST_STATUS", Client.ServerLog);
        }
        finally
        {
            Client.Click("SystemQuestView/OnClickClose");
            Client.Stand();
        }
        Assert.False(Client.IsOpen("SystemQuestView"));
    }

    [Fact]
    public void AnUnknownQuestIsNotLoggedAndAnOfflineCompletionOfItIsIgnored()
    {
        Client.EnterWorld();
        Client.Receive(Accept(9999, 5));
        Assert.Null(Hero.MyHero.m_QuestLogs[5]);
        NetPacket complete = NetPacket.CreateNetPacket((ushort)NetPacketType.SER_QUEST_COMPLETE_RESPONSE);
        complete.Write((uint)9999);
        complete.Write(false);
        complete.Write(0f);
        Client.Receive(complete);
        Assert.Null(Hero.MyHero.GetQuestLogById(9999));
    }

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
        Client.Receive(Accept(1003, 7, 300, 55));
        Assert.False(Hero.MyHero.m_QuestLogs[7].Fialed);
        Client.Receive(Accept(1003, 7, 0, 55));
        Assert.True(Hero.MyHero.m_QuestLogs[7].Fialed);
        Drop(1003);
        Drop(1004);
    }

    // Quest 1002 has an accept talk: the elder's list offers it, the talk opens once the hero's
    // model (body, hair, weapon on its mount point) has loaded, and the accept is sent when it ends.
    [Fact]
    public void AQuestWithAnAcceptTalkIsAcceptedWhenTheTalkWithTheElderEnds()
    {
        NpcTests.SpawnElder();
        int accepts = Client.Count("CMSG_QUEST_ACCEPT");
        Client.Receive(NpcTests.QuestList(1002, QUEST_STATUS.QMGR_QUEST_AVAILABLE));
        Client.Wait("NpcChatForm");
        Assert.Equal(1, UnityHelper.FindContain(Hero.MyHero.Controller.gameObject, FashionComponet.weaponpoint).transform.childCount);
        Assert.Contains("You drove off the wolves. The village owes you.", Client.Screen());
        Assert.Equal(accepts, Client.Count("CMSG_QUEST_ACCEPT"));
        for (int i = 0; i < 3; i++) Client.Click("NpcChatForm/OnClickNext");
        Assert.False(Client.IsOpen("NpcChatForm"));
        Client.Sent("CMSG_QUEST_ACCEPT", accepts);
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
