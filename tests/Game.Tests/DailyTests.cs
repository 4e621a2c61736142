using System;
using System.Text.RegularExpressions;
using Xunit;

// The daily activity view of the main menu, its calendar and notes.
public class DailyTests
{
    // The hero's "kill order" value (unit field 21) at 2 keeps the daily menu shut.
    static void KillOrder(uint value)
    {
        Client.Receive(Packets.Make(GAME_OPCODE.SMSG_VALUE_UPDATE, Hero.MyHero.Guid, (ushort)22, (byte)0, (byte)0, (byte)0x20, value));
    }

    // The main menu's daily button, after the server's empty guide list.
    static void OpenDaily()
    {
        Packets.Receive(OpCode.GAMEGUIDE_REQ, (ushort)0, (ushort)0);
        Client.Click("MainView/m_menu/OnClickDaily");
        Client.Wait("DailyActiveQuestView");
    }

    // gg_everydaymustdo: the day's activities, from the table, with the server's progress; an open one's
    // button leads to its form (the dungeon run to the dungeons). The hero's 60 activity points reach the
    // chests of 20 and 50 points (gg_everydaymustdogift): a claim is refused while the bag is full, then
    // asked of the server, whose answer pops up the chest's item. The finished dungeon run (3 of 3, its
    // awardCondtion) shows its own box in place of its button; a tap claims the row's gift, 11, and once
    // the answer or a new list names it taken, the box is gone, its button back and a tap sends nothing; the new
    // list counts the row's points as the server's update does (3 done x 10/3 points).
    [Fact]
    public void TheDailyMenuListsTheDaysActivitiesAndItsPointsClaimAChestAndARowsBox()
    {
        Client.EnterWorld();
        KillOrder(2);
        Client.Click("MainView/m_menu/OnClickDaily");
        Assert.False(Client.IsOpen("DailyActiveQuestView"));
        Assert.Equal("You cannot open daily quests in your current state.", Client.Hint(true));
        KillOrder(0);
        Client.Level(20);
        Client.SelfValue((uint)Hero.SelfField.VITALITY, 60);
        Items.BagOf(1, 1, Items.Potion, ItemDef.BAG_SLOT_START, 1);
        Packets.Receive(OpCode.GAMEGUIDE_REQ, (ushort)2, 1u, true, 3u, 2u, false, 1u, (ushort)0);
        int asked = Client.Count("CMSG_GET_DAILY_MAX_NUM(");
        Client.Click("MainView/m_menu/OnClickDaily");
        Client.Wait("DailyActiveQuestView");
        Client.Sent("CMSG_GET_DAILY_MAX_NUM(", asked);
        Client.Shows("m_lbl_vibranay: 60", "m_grid_dailyitem/1000/m_lbl_itemname: Strengthen Gear", "m_grid_dailyitem/1000/m_lbl_repeatcount: 1/5",
            "m_grid_dailyitem/1010/m_lbl_itemname: Dungeon Run", "m_grid_dailyitem/1010/m_lbl_repeatcount: 3/3", "m_lbl_itemname: World Boss",
            "m_grid_reward/1001/m_lbl_desc: 50");
        Client.Click("DailyActiveQuestView/m_grid_reward/1001/OnClickGetReward");
        Assert.Equal("The bag is full.", Client.Hint(true));
        Items.Bag();
        Client.Click("DailyActiveQuestView/m_grid_reward/1001/OnClickGetReward");
        Assert.EndsWith(Packets.Hex(0, 2), Client.Last("CMSG_GAMEGUIDE_GET_GIFT"));
        Packets.Receive(OpCode.GAMEGUIDE_GETGIFT_RESP, 0u, 2u, true);
        Assert.True(Client.RunUntil(() => Client.Screen().Contains("lbltipsExt: Jade Charm×1"), 5), Client.Screen());
        Func<bool> boxShown = () => Client.Form<DailyActiveQuestView>("DailyActiveQuestView").m_grid_dailyitem.transform.Find("1010/go_gift").gameObject.activeSelf;
        Assert.True(boxShown());
        Client.Click("DailyActiveQuestView/m_grid_dailyitem/1010/OnClickGetReward");
        Assert.EndsWith(Packets.Hex(0, 11), Client.Last("CMSG_GAMEGUIDE_GET_GIFT"));
        Packets.Receive(OpCode.GAMEGUIDE_GETGIFT_RESP, 0u, 11u, true);
        Assert.True(Client.RunUntil(() => !boxShown(), 5), "the claimed box still shows");
        int claims = Client.Count("CMSG_GAMEGUIDE_GET_GIFT");
        Client.Click("DailyActiveQuestView/m_grid_dailyitem/1010/OnClickGetReward");
        Assert.Equal(claims, Client.Count("CMSG_GAMEGUIDE_GET_GIFT"));
        Packets.Receive(OpCode.GAMEGUIDE_REQ, (ushort)1, 1u, true, 3u, (ushort)1, 11u);
        Client.Frames(2);
        Assert.False(boxShown());
        Client.Shows("m_grid_dailyitem/1010/m_lbl_vibrancy: 9/10");
        Client.Click("DailyActiveQuestView/m_grid_dailyitem/1010/OnClickBtn");
        Client.Shows("JihadView/m_grid_Instance/1000/lbl_dungeonName: Wolf Den (Lv 10)");
        Client.CloseAll();
        Client.Level(1);
    }

    // A guild activity's button walks into the guild's map to its NPC: the guild quests (type 20, the
    // sub-type that the quest hall master carries) to the master, whose dialog offers them.
    [Fact]
    public void TheGuildQuestsRowLeadsToTheQuestHallMaster()
    {
        Client.EnterWorld();
        Client.Level(25);
        PvpNet.JoinGuild(3, 3);
        try
        {
            OpenDaily();
            Client.Shows("m_grid_dailyitem/1008/m_lbl_itemname: Guild Quests");
            Client.Click("DailyActiveQuestView/m_grid_dailyitem/1008/OnClickBtn");
            Assert.True(Client.RunUntil(() => Client.IsOpen("NpcView"), 30), "no quest hall master:\n" + Client.Screen());
            Client.Shows("NpcView/m_curNpcName: Quest Hall Master>>", "NpcView/gbBtnGuide/grideBtn/1000/lbl_name: Guild Quests");
        }
        finally
        {
            GuildShopTests.LeaveSteward();
            Client.Level(1);
        }
    }

    // The day's type-31 activity, the world boss (gg_everydaymustdo 4, open 19:00-21:00; the type-2 row 15 is the nation
    // boss), walks to the Boss Warden (npc_prototype 1050,
    // the MOZHU flag), whose world boss buttons (npc_guide 72-74, instance_14_<map>_89) challenge a boss's map from
    // level 30 on (module 89).
    [Fact]
    public void TheBossActivityLeadsToTheBossWardenWhoseButtonsChallengeTheWorldBosses()
    {
        Client.EnterWorld();
        uint now = Hero.MyHero.GameServerTime;
        NpcTests.InItsPlace(1050);
        try
        {
            Client.Level(30);
            EvilPretendTests.At(19);
            OpenDaily();
            Client.Shows("m_grid_dailyitem/1003/m_lbl_btn: Go", "m_grid_dailyitem/1003/m_lbl_itemname: World Boss", "m_grid_dailyitem/1014/m_lbl_itemname: Nation Boss");
            Client.Click("DailyActiveQuestView/m_grid_dailyitem/1003/OnClickBtn");
            Assert.True(Client.RunUntil(() => Client.IsOpen("NpcView"), 30), "no boss warden:\n" + Client.Screen());
            Client.Shows("NpcView/m_curNpcName: Boss Warden>>", "grideBtn/1000/lbl_name: Ember Drake's Roost",
                "grideBtn/1001/lbl_name: Frost Wyrm's Den", "grideBtn/1002/lbl_name: Storm Titan's Peak");
            int mark = Client.Mark();
            Client.Level(20);
            Client.Click("NpcView/gbBtnGuide/grideBtn/1001");
            Assert.Equal("Opens at level 30.", Client.Hint(true));
            Client.Level(30);
            NpcTests.Talk(ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 1050));
            Client.Click("NpcView/gbBtnGuide/grideBtn/1001");
            string sent = Client.Since(mark, (int)OpCode.CMSG_ONE_CAN_CHALLENGE);
            Assert.Single(sent.Trim().Split('\n'));
            Assert.Contains("bytes: " + Packets.Hex(9502), sent);
        }
        finally
        {
            Hero.MyHero.GameServerTime = now;
            Client.Stand();
            Client.CloseAll();
            Client.Level(1);
        }
    }

    // The calendar says what the daily rows do. The world boss's module (89) opens every day at 12:00-14:00 and
    // 19:00-21:00, and at 16:30 its daily row shows the evening span; a calendar row holds one span, so every day
    // lists both, Tuesday too, and the span still to come sorts first (the calendar counts a row whose end has
    // passed as over). The activities open at all hours (the free-for-all, the dungeon run, the escort) are not in it.
    [Fact]
    public void TheCalendarListsTheWeekFromMondayAndClosesBackToTheDailyMenu()
    {
        Client.EnterWorld();
        uint now = Hero.MyHero.GameServerTime;
        try
        {
            EvilPretendTests.At(16);
            Client.Level(30);
            OpenDaily();
            Client.Shows("m_grid_dailyitem/1014/m_lbl_itemname: World Boss", "m_grid_dailyitem/1014/m_lbl_btn: 19:00-21:00");
            Client.Click("DailyActiveQuestView/OnClickGameCalendar");
            Client.Wait("GameCalendarView");
            Client.Shows("gridWeekGame/1000/lblweek: Monday", "gridWeekGame/1006/lblweek: Sunday",
                "gridWeekGame/1001/gridGame/1000/lblName: World Boss", "gridWeekGame/1001/gridGame/1000/lblTime: 19:00",
                "gridWeekGame/1001/gridGame/1001/lblName: World Boss", "gridWeekGame/1001/gridGame/1001/lblTime: 12:00");
            Assert.Equal(14, Regex.Matches(Client.Screen(), @"gridGame/100\d/lblName: World Boss").Count);
            Assert.DoesNotContain("gridGame/1002", Client.Screen());
            Client.Click("GameCalendarView/OnClickClose");
            Assert.False(Client.IsOpen("GameCalendarView"));
            Assert.True(Client.IsOpen("DailyActiveQuestView"));
            // A pick of a span shows its detail; its tips are its own (game_calendar_attri's modelid is the
            // mapType of its gg_everydaymustdo row).
            Client.Click("DailyActiveQuestView/OnClickGameCalendar");
            Client.Click("GameCalendarView/gridWeekGame/1001/gridGame/1001");
            Client.Shows("GameCalendarView/gbDetail/lblName: World Boss", "GameCalendarView/gbDetail/lblopenTime: Open: 12:00-14:00",
                "GameCalendarView/gbDetail/lblNeedLv: Level: 30", "GameCalendarView/gbDetail/lblTask: Type: Team",
                "GameCalendarView/gbDetail/lbldes: Challenge the world bosses at the Boss Warden with your team from 12:00 to 14:00 and from 19:00 to 21:00.");
            Client.Click("GameCalendarView/gridWeekGame/1006/gridGame/1000");
            Client.Shows("GameCalendarView/gbDetail/lblopenTime: Open: 19:00-21:00");
            Client.Click("GameCalendarView/gridWeekGame/1006/gridGame/1000/OnClickOpenForm");
            Client.Shows("DailyQuestTips/lblDesc: World Boss");
            Assert.Single(Program.OpenForms(), f => f.name == "DailyQuestTips");
        }
        finally
        {
            Hero.MyHero.GameServerTime = now;
            Client.CloseAll();
            Client.Level(1);
        }
    }

    // The free-for-all's row (gg_everydaymustdo 13, type 26) walks to the NPC with the free-for-all's flag, the Arena
    // Master (npc_prototype 1043), whose arena hall opens the free-for-all.
    [Fact]
    public void TheFreeForAllsRowLeadsToTheArenaMasterWhoseHallOpensIt()
    {
        Client.EnterWorld();
        uint now = Hero.MyHero.GameServerTime;
        NpcTests.InItsPlace(1043);
        try
        {
            EvilPretendTests.At(10);
            Client.Level(20);
            OpenDaily();
            string row = Regex.Match(Client.Screen(), @"m_grid_dailyitem/(\d+)/m_lbl_itemname: Free-for-all").Groups[1].Value;
            Client.Shows("m_grid_dailyitem/" + row + "/m_lbl_btn: Go");
            Client.Click("DailyActiveQuestView/m_grid_dailyitem/" + row + "/OnClickBtn");
            Assert.True(Client.RunUntil(() => Client.IsOpen("NpcView"), 30), "no arena master:\n" + Client.Screen());
            Client.Shows("NpcView/m_curNpcName: Arena Master>>", "NpcView/gbBtnGuide/grideBtn/1000/lbl_name: Arena Hall");
            Client.Click("NpcView/gbBtnGuide/grideBtn/1000");
            Client.Wait("SystemArenaView");
            Client.Click("SystemArenaView/activeGrid/1001/OnClickEnter");
            Client.Wait("BigSmashView");
        }
        finally
        {
            Hero.MyHero.GameServerTime = now;
            Client.Stand();
            Client.CloseAll();
            Client.Level(1);
        }
    }

    [Fact]
    public void TheNoteButtonOpensTheNotesWithTheHerosMoney()
    {
        Client.EnterWorld();
        Client.Money(CurrencyType.eSilver, 2500);
        OpenDaily();
        Client.Click("DailyActiveQuestView/OnClickCallNote");
        // gg_everydaymustdo: the activities with a note (isNote); the demon lord's (type 37) opens its tips.
        Client.Shows("CallNoteView/currencyNum1: 2500", "m_grid_note/1000/m_lbl_itemname: Demon Lord's Lair", "m_grid_note/1001/m_lbl_itemname: Nation Boss");
        Assert.DoesNotContain("m_grid_note/1002", Client.Screen());
        Client.Click("CallNoteView/OnClickClose");
        Assert.False(Client.IsOpen("CallNoteView"));
        Client.Click("DailyActiveQuestView/OnClickCallNote");
        Client.Click("CallNoteView/m_grid_note/1000/OnClickBtn");
        Client.Shows("DailyQuestTipsMoZhu/lblDesc: Demon Lord's Lair");
        Client.CloseAll();
    }
}
