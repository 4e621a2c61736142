using System.Text.RegularExpressions;
using Xunit;
using ZalleVik;

// The "get stronger" guide of the main view, and the tutorials.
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
            Client.Shows("HelpStrengthForm/typeGrid/1000/m_Title: Strengthen your gear", "HelpStrengthForm/typeGrid/1000/m_NowFightingNum: 350",
                "HelpStrengthForm/typeGrid/1000/m_RdFightingNum: 500", "HelpStrengthForm/typeGrid/1001/m_NotOpen: Opens at Lv 10");
            Assert.DoesNotContain("Join a guild", Client.Screen());
            Client.Click("HelpStrengthForm/typeGrid/1000/OnClickGo");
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
            Client.Shows("BigSmashView/gridReward/1000/m_lblName: Healing Draught", "BigSmashView/gridReward/1000/m_lblNumber: 2");
        }
        finally
        {
            Client.CloseAll();
            Client.Level(1);
        }
    }

    // tutorial_trigger 1: handing in the elder's quest 1003 starts tutorial 1 (tutorial_prototype), the
    // elder's word in a dialog (a row with no sound: its last column is empty), then step 2, a hint on
    // the auto-fight button; once that is tapped the tutorial is done and the server is told.
    [Fact]
    public void HandingInTheEldersDefendQuestPlaysItsTutorialAndReportsItDone()
    {
        Client.EnterWorld();
        Client.Receive(QuestTests.Accept(1003, 7, 300, 55));
        int done = Client.Count("CMSG_TUTORIAL_COMPLETE_ALL");
        Packets.Receive(NetPacketType.SER_QUEST_COMPLETE_RESPONSE, 1003u, true, 1f);
        try
        {
            Client.Wait("NpcChatForm");
            Client.Shows("NpcChatForm/leftDailog1: The wolves grow bolder every night.");
            Client.Click("NpcChatForm/OnClickNext");
            TutorialComponent tutorial = Hero.MyHero.Controller.m_TutorialComponent;
            Assert.True(Client.RunUntil(() => tutorial.IsInTutorial, 5), "the hint did not show");
            Guider hint = MainUILayer.Instance.GetComponentInChildren<Guider>();
            Assert.Equal("Tap here and the hero fights on his own.", hint.m_GuildText.text);
            Assert.Equal(0, Client.Count("CMSG_TUTORIAL_COMPLETE_ALL") - done);
            Client.Click("MainView/btn_guaji");
            Client.Sent("CMSG_TUTORIAL_COMPLETE_ALL", done);
            Assert.False(tutorial.IsInTutorial);
            Assert.Null(Hero.MyHero.m_tutorialPrototype);
        }
        finally
        {
            Client.CloseAll();
        }
    }
}
