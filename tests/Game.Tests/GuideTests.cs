using System.Text.RegularExpressions;
using Xunit;

// Job 52: the "get stronger" guide of the main view.
public class GuideTests
{
    // The guide lists the strength rows of help_show (not the function guide's), each with the hero's
    // fighting power as the server gives it against the power the row recommends, and the level that
    // opens it; Go opens the row's form.
    [Fact]
    public void TheStrongButtonOpensTheStrengthGuideAndItsRowsLeadOn()
    {
        Client.EnterWorld();
        Packets.Receive(Opcodes.SMSG_FIGHTING_RESP, 350, 200);
        Client.Click("MainView/OnClickStrong");
        try
        {
            Client.Shows("HelpStrengthForm/typeGrid/0/m_Title: Strengthen your gear", "HelpStrengthForm/typeGrid/0/m_NowFightingNum: 350",
                "HelpStrengthForm/typeGrid/0/m_RdFightingNum: 500", "HelpStrengthForm/typeGrid/1/m_NotOpen: Opens at Lv 10");
            Assert.DoesNotContain("Join a guild", Client.Screen());
            Client.Click("HelpStrengthForm/typeGrid/0/OnClickGo");
            Client.Wait("SystemEquipView");
            Assert.False(Client.IsOpen("HelpStrengthForm"));
        }
        finally
        {
            Client.CloseAll();
            Packets.Receive(Opcodes.SMSG_FIGHTING_RESP, 0, 0);
        }
    }
    // The day's must-do list (gg_everydaymustdo): the server's progress of an activity lands on the
    // activity's row, the free-for-all's (row 13) too, as GameGuideHandler reads row id-1; the
    // free-for-all's sign-up shows row 13's reward box.
    [Fact]
    public void TheMustDoProgressLandsOnItsActivityAndTheFreeForAllShowsItsBox()
    {
        Client.EnterWorld();
        Client.Level(20);
        try
        {
            Packets.Receive(OpCode.GAMEGUIDE_REQ, (ushort)0, (ushort)0);
            Packets.Receive(OpCode.GAMEGUIDE_UPDATE, 0u, 13u, false, 1u, 10u);
            Client.Click("MainView/m_menu/OnClickDaily");
            Client.Wait("DailyActiveQuestView");
            string row = Regex.Match(Client.Screen(), @"m_grid_dailyitem/(\d+)/m_lbl_itemname: Free-for-all").Groups[1].Value;
            Client.Shows("m_grid_dailyitem/" + row + "/m_lbl_repeatcount: 1/1");
            Client.CloseAll();
            Client.Click("MainView/OnClickSmash");
            Client.Wait("BigSmashView");
            Client.Shows("BigSmashView/gridReward/0/m_lblName: Healing Draught", "BigSmashView/gridReward/0/m_lblNumber: 2");
        }
        finally
        {
            Client.CloseAll();
            Client.Level(1);
        }
    }
}
