using Xunit;

// Job 51: the daily activity view of the main menu.
public class DailyTests
{
    [Fact]
    public void TheDailyMenuShowsTheActivityPointsAndAsksForTheDailyCounts()
    {
        Client.EnterWorld();
        int sent = Client.Count("CMSG_GET_DAILY_MAX_NUM(");
        Client.Click("MainView/m_menu/OnClickDaily");
        Client.Wait("DailyActiveQuestView");
        Assert.Equal(sent + 1, Client.Count("CMSG_GET_DAILY_MAX_NUM("));
        Assert.Contains("DailyActiveQuestView/m_lbl_vibranay: 0", Client.Screen());
        NetPacket counts = NetPacket.CreateNetPacket((ushort)GAME_OPCODE.SMSG_GET_DAILY_MAX_NUM);
        counts.Write((uint)1);
        foreach (uint v in new uint[] { 4, 1, 3 })
        {
            counts.Write(v);
        }
        Client.Receive(counts);
        Assert.Equal(3u, Hero.MyHero.m_gg_dataCount[0].maxTimes);
        Client.Click("DailyActiveQuestView/OnClickClose");
        Assert.False(Client.IsOpen("DailyActiveQuestView"));
    }

    [Fact]
    public void TheCalendarListsTheWeekFromMondayAndClosesBackToTheDailyMenu()
    {
        Client.EnterWorld();
        Client.Click("MainView/m_menu/OnClickDaily");
        Client.Wait("DailyActiveQuestView");
        Client.Click("DailyActiveQuestView/OnClickGameCalendar");
        Client.Wait("GameCalendarView");
        // game_calendar: two activities on Monday, the free-for-all alone on Tuesday.
        Client.Shows("gridWeekGame/0/lblweek: Monday", "gridWeekGame/6/lblweek: Sunday", "gridWeekGame/0/gridGame/1/lblName",
            "gridWeekGame/1/gridGame/0/lblName: Free-for-all", "gridWeekGame/1/gridGame/0/lblTime: 19:30");
        Assert.DoesNotContain("gridWeekGame/1/gridGame/1", Client.Screen());
        Client.Click("GameCalendarView/OnClickClose");
        Assert.False(Client.IsOpen("GameCalendarView"));
        Assert.True(Client.IsOpen("DailyActiveQuestView"));
        Client.CloseAll();
    }

    [Fact]
    public void TheNoteButtonOpensTheNotesWithTheHerosMoney()
    {
        Client.EnterWorld();
        Client.Money(CurrencyType.eSilver, 2500);
        Packets.Receive(OpCode.GAMEGUIDE_REQ, (ushort)0, (ushort)0);
        Client.Click("MainView/m_menu/OnClickDaily");
        Client.Wait("DailyActiveQuestView");
        Client.Click("DailyActiveQuestView/OnClickCallNote");
        // gg_everydaymustdo: the activities with a note (isNote); the demon lord's (type 37) opens its tips.
        Client.Shows("CallNoteView/currencyNum1: 2500", "m_grid_note/0/m_lbl_itemname: Demon Lord's Lair", "m_grid_note/1/m_lbl_itemname: World Boss");
        Assert.DoesNotContain("m_grid_note/2", Client.Screen());
        Client.Click("CallNoteView/OnClickClose");
        Assert.False(Client.IsOpen("CallNoteView"));
        Client.Click("DailyActiveQuestView/OnClickCallNote");
        Client.Click("CallNoteView/m_grid_note/0/OnClickBtn");
        Client.Shows("DailyQuestTipsMoZhu/lblDesc: Demon Lord's Lair");
        Client.CloseAll();
    }

    // gg_everydaymustdo: the day's activities, from the table, with the server's progress; an open
    // one's button leads to its form (the dungeon run to the dungeons).
    [Fact]
    public void TheDaysActivitiesAreListedAndTheDungeonRunLeadsToTheDungeons()
    {
        Client.EnterWorld();
        Client.Level(20);
        Packets.Receive(OpCode.GAMEGUIDE_REQ, (ushort)1, 2u, false, 1u, (ushort)0);
        Client.Click("MainView/m_menu/OnClickDaily");
        Client.Wait("DailyActiveQuestView");
        Client.Shows("m_grid_dailyitem/0/m_lbl_itemname: Dungeon Run", "m_grid_dailyitem/1/m_lbl_itemname: Strengthen Gear",
            "m_grid_dailyitem/1/m_lbl_repeatcount: 1/5", "m_lbl_itemname: Haunted Mine Hunt");
        Client.Click("DailyActiveQuestView/m_grid_dailyitem/0/OnClickBtn");
        Client.Shows("JihadView/m_grid_Instance/0/lbl_dungeonName: Wolf Den (Lv 10)");
        Client.CloseAll();
        Client.Level(1);
    }
}
