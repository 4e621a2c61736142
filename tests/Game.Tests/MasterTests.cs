/*
 * Drives the master and apprentice features of the social form by feeding the client master
 * packets and reading its screen and sent requests. OpenMaster opens the master tab, and that tab
 * asks the server for both the hero's master info and the apprentice list. SelfInfo stands in for
 * the reply to the first request, and SMSG_MASTER_MYAPPRENTICE_INFO_RESP packets, made from a head
 * array and Apprentice records, stand in for the second. Two tests go beyond the social form: a
 * quest shared by a master, and a team's invite seat for an apprentice's quest. Both undo what
 * they set up in finally blocks.
 */
using Xunit;
using ZalleVik;

// The master tab of the social form.
public class MasterTests
{
    static void OpenMaster()
    {
        Client.EnterWorld();
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SOCIAL);
        // The click sends CMSG_MASTER_INFO and CMSG_MASTER_MYAPPRENTICE_INFO, as the first test
        // checks.
        Client.Click("SocialForm/OnClickMaster");
    }

    // The hero's own master info: his master (0 for none), whether he may take apprentices, with one apprentice's task step.
    static void SelfInfo(bool canAccept, uint apprentice, byte step, uint master = 0)
    {
        // The master id is the first field, so a non-zero value gives the hero a master. The
        // invite-seat test relies on this.
        Packets.Receive(GAME_OPCODE.SMSG_MASTER_INFO_RESP, master, canAccept, apprentice, step, 0u, (byte)0, 0u, (byte)0, 0u, 0u, 0u, 0u);
    }

    static object[] Apprentice(ulong guid, string name, byte level, bool online)
    {
        // Field 6 is the time the apprentice was last online. The dismissal test sets it; here it
        // stays 0.
        return new object[] { guid, name, level, 40u, online, 1u, 0u, 0u, 0u, 0u, 0u };
    }

    [Fact]
    public void AMasterSeesTheApprenticesAndDismissesOne()
    {
        int mark = Client.Mark();
        OpenMaster();
        // The mark is taken before OpenMaster, so both requests sent on opening the tab are in
        // range.
        Assert.NotEmpty(Client.Since(mark, (int)GAME_OPCODE.CMSG_MASTER_MYAPPRENTICE_INFO));
        Assert.NotEmpty(Client.Since(mark, (int)GAME_OPCODE.CMSG_MASTER_INFO));
        SelfInfo(true, 801, 12);
        // The last head entry is the number of apprentice records that follow, 1 here.
        object[] head = { "Learn well", (byte)0, (byte)1, (byte)2, (byte)0, 5u, 6u, 1u, 0u, 2u, 0u, 1 };
        object[] kid = Apprentice(801, "Kid", 30, true);
        object[] all = new object[head.Length + kid.Length];
        head.CopyTo(all, 0);
        kid.CopyTo(all, head.Length);
        Packets.Receive(GAME_OPCODE.SMSG_MASTER_MYAPPRENTICE_INFO_RESP, all);
        string screen = Client.Screen();
        Assert.Contains("MyStudentView/gridstudent/1000/lblname: Kid", screen);
        Assert.Contains("MyStudentView/lblstudentlv: Lv 30", screen);
        Assert.Contains("MyStudentView/lblstudentinfoValue4: Online", screen);
        // The step 12 passed to SelfInfo for apprentice 801 shows as 12/30.
        Assert.Contains("MyStudentView/lblstudentinfoValue5: 12/30", screen);

        Client.Click("MyStudentView/OnClickTeminate");
        Assert.Contains("Dismiss this apprentice?", Client.Screen());
        // A new apprentice, listed first, arrives while the box is open: OK still dismisses Kid.
        head[11] = 2;
        Packets.Receive(GAME_OPCODE.SMSG_MASTER_MYAPPRENTICE_INFO_RESP, head, Apprentice(805, "Ann", 20, true), kid);
        Client.Shows("lblstudentName: Ann");
        mark = Client.Mark();
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        // The dismissal goes out with Kid's guid, although Ann now heads the list.
        Assert.Contains("bytes: 2103000000000000", Client.Since(mark, (int)GAME_OPCODE.CMSG_MASTER_TERMIATE_APPRENTICE));
        Client.Click("SocialForm/OnClickClose");
    }

    // An apprentice last online a day ago: dismissing him warns of a short absence, not of days away.
    [Fact]
    public void DismissingAnApprenticeAwayForADayWarnsOfAShortAbsence()
    {
        OpenMaster();
        SelfInfo(true, 802, 3);
        object[] kid = Apprentice(802, "Pip", 25, false);
        // Sets the time to one day and one minute before the server time.
        kid[6] = Hero.MyHero.GameServerTime - 86400 - 60;
        object[] head = { "Learn well", (byte)0, (byte)1, (byte)2, (byte)0, 5u, 6u, 1u, 0u, 2u, 0u, 1 };
        Packets.Receive(GAME_OPCODE.SMSG_MASTER_MYAPPRENTICE_INFO_RESP, head, kid);
        Client.Shows("MyStudentView/gridstudent/1000/lblname: Pip");
        Client.Click("MyStudentView/OnClickTeminate");
        // This is the confirm text the test takes as the short-absence warning.
        Client.Shows("End this mentorship?");
        Client.CloseAll();
    }

    [Fact]
    public void TheMyMasterTabShowsTheMasterTheServerNames()
    {
        OpenMaster();
        // Only the name, level, friend score and description fields are checked on screen.
        Packets.Receive(GAME_OPCODE.SMSG_MASTER_MYMASTER_INFO_RESP, 1u, 901u, "Sage", 1u, 2, 3, 77u, "Be kind", (byte)60, 5000u, 0u, 0u, 0u, 0u, 0u);
        string screen = Client.Screen();
        Assert.Contains("MyMasterForm/lblName: Sage", screen);
        Assert.Contains("MyMasterForm/lblLevel: Lv 60", screen);
        Assert.Contains("MyMasterForm/lblFriendScore: 77", screen);
        Assert.Contains("MyMasterForm/lblDes: Be kind", screen);
        Client.Click("SocialForm/OnClickClose");
    }

    [Fact]
    public void DismissingWithNoApprenticePickedAsksForOne()
    {
        OpenMaster();
        SelfInfo(true, 0, 0);
        // A head with an empty notice, zero counts and no records, so no apprentice row exists to
        // pick.
        Packets.Receive(GAME_OPCODE.SMSG_MASTER_MYAPPRENTICE_INFO_RESP, "", (byte)0, (byte)0, (byte)0, (byte)0, 0u, 0u, 0u, 0u, 0u, 0u, 0);
        Client.Click("MyStudentView/OnClickTeminate");
        Assert.Contains("Pick an apprentice first.", Client.Screen());
        // The tip replaces the confirm box, so nothing can be confirmed.
        Assert.False(Client.IsOpen("MessageBox"));
        Client.Click("SocialForm/OnClickClose");
    }

    [Fact]
    public void AnAcceptedApplicationAsksForTheListsAgainAndACooldownSaysHowLongItLasts()
    {
        Client.EnterWorld();
        int mark = Client.Mark();
        // Result 0 shows success and asks for both lists again, without the master tab being open.
        Packets.Receive(GAME_OPCODE.SMSG_MASTER_APPLY_RESP, 0u);
        Assert.Contains("The operation succeeded.", Client.Screen());
        Assert.NotEmpty(Client.Since(mark, (int)GAME_OPCODE.CMSG_MASTER_MYAPPRENTICE_INFO));
        Assert.NotEmpty(Client.Since(mark, (int)GAME_OPCODE.CMSG_MASTER_INFO));
        Packets.Receive(GAME_OPCODE.SMSG_MASTER_APPLY_RESP, 1u);
        Assert.Contains("You may not apply yet.", Client.Screen());
        // The time sent is 43200 s (12 h) minus 5010 s before the server time, so 5010 s remain of
        // a 12 h wait. That is 83 min 30 s, shown as 1 h 23 min.
        Packets.Receive(GAME_OPCODE.SMSG_MASTER_BAISHI_RESP, 12u, Hero.MyHero.GameServerTime - 43200 + 5010);
        Assert.Contains("You can take a master again in 1 h 23 min.", Client.Screen());
    }

    [Fact]
    public void FindingAMasterAsksFourQuestionsAndAsksForThePickedMaster()
    {
        OpenMaster();
        // A my-master reply with only a 0 gives the find-master button.
        Packets.Receive(GAME_OPCODE.SMSG_MASTER_MYMASTER_INFO_RESP, 0u);
        Client.Click("MyMasterForm/OnClickFindMaster");
        Client.Shows("InquiryView/lblinfo0: Will you help your apprentice through dungeons?", "InquiryView/lblinfo1: Yes", "InquiryView/lblinfo2: No");
        // The first question offers only two answers, so the third button is hidden.
        Assert.False(Client.Form<InquiryView>("InquiryView").gbbtn[2].activeSelf);
        int mark = Client.Mark();
        // Four answers, one per question. The view closes after the fourth and the answers go out
        // in CMSG_MASTER_LIST.
        Client.Click("InquiryView/OnClickBtn2");
        Client.Click("InquiryView/OnClickBtn1");
        Client.Click("InquiryView/OnClickBtn3");
        Client.Click("InquiryView/OnClickBtn1");
        Assert.False(Client.IsOpen("InquiryView"));
        Assert.Contains("bytes: 01000200", Client.Since(mark, (int)GAME_OPCODE.CMSG_MASTER_LIST));
        // A list reply with one master, Sage (id 902), level 60, with 2 apprentices.
        Packets.Receive(GAME_OPCODE.SMSG_MASTER_LIST_RESP, (byte)1, 902u, "Sage", (byte)60, 1u, 2, 0u, 0u, 0u, 0u);
        MasterListView list = Client.Form<MasterListView>("MasterListView");
        Assert.False(list.lblEmpty.gameObject.activeSelf);
        Client.Shows("MasterListView/gridMaster/1000/lblname: Sage", "MasterListView/gridMaster/1000/lbllv: 60", "MasterListView/gridMaster/1000/lblApprentice: 2");
        Client.Click("MasterListView/OnClickBaiShi");
        // BaiShi with no row picked gives a hint and sends no request.
        Assert.Equal("Pick a master first.", Client.Hint(true));
        mark = Client.Mark();
        Client.Click("MasterListView/gridMaster/1000");
        Client.Click("MasterListView/OnClickBaiShi");
        // After the row is picked, the request carries Sage's id.
        Assert.Contains("bytes: 8603000000000000", Client.Since(mark, (int)GAME_OPCODE.CMSG_MASTER_BAISHI));
        Client.Click("MasterListView/OnClickClose");
        Client.Click("SocialForm/OnClickClose");
    }

    [Fact]
    public void AnApplicantIsTakenFromTheAgreeViewAndTheMastersNoticeIsWritten()
    {
        Client.EnterWorld();
        Packets.Receive(GAME_OPCODE.SMSG_MASTER_BAISHI_REQUEST, 803ul, "Kid");
        Client.Shows("MasterAgreeView/lblName: Kid wants to become your apprentice.");
        int mark = Client.Mark();
        Client.Click("MasterAgreeView/OnClickAgree");
        // Agreeing answers the request from Kid (guid 803) and closes the view.
        Assert.Contains("bytes: 01230300000000000000000000", Client.Since(mark, (int)GAME_OPCODE.CMSG_MASTER_BAISHI_RSPONSE));
        Assert.False(Client.IsOpen("MasterAgreeView"));

        OpenMaster();
        SelfInfo(true, 0, 0);
        Client.Click("MyStudentView/OnClickEdit");
        // With no notice set, the write window is filled with the default notice text.
        Client.Shows("WriteWnd/lblTitle: Mentor Notice", "input WriteWnd/m_inpute: \"Looking for apprentices. Send me a message!\"");
        Client.Type("WriteWnd/m_inpute", "Study hard");
        mark = Client.Mark();
        Client.Click("WriteWnd/OnClickOK");
        Assert.Contains(Packets.Hex("Study hard"), Client.Since(mark, (int)GAME_OPCODE.CMSG_MASTER_MOD_DES));
        Assert.False(Client.IsOpen("WriteWnd"));
        Client.Click("SocialForm/OnClickClose");
    }

    // The master's quest shared with the apprentice (SMSG_QUEST_SHARE_CREATE) shows in the quest log's apprentice
    // chapter, beside a side quest that the server holds in slot 30, and the share's end takes only the shared quest.
    [Fact]
    public void ASharedQuestShowsInTheApprenticeChapterAndItsEndLeavesTheSideQuests()
    {
        Client.EnterWorld();
        try
        {
            // Puts quest 1002 in slot 30, the side quest that the shared quest must not remove.
            Client.Receive(QuestTests.Accept(1002, 30));
            Packets.Receive(GAME_OPCODE.SMSG_QUEST_SHARE_CREATE, true, 1004u, 1u, false);
            Client.Stand();
            Client.Click("MainView/OnClickShowQuestLog");
            Client.Wait("QuestView");
            string screen = Client.Screen();
            // The \n.* lets each chapter label match a row drawn on a later line of the screen
            // dump.
            Assert.Matches(@"lblType: Apprentice\n.*questGrid/1000/lblName: Guild Patrol\n.*questGrid/1000/lblTarget: Kill Wolf 1/3", screen);
            Assert.Matches(@"lblType: Side\n.*questGrid/1000/lblName: The Elder's Word", screen);
            Client.CloseAll();
            // A share packet whose first field is false ends the share.
            Packets.Receive(GAME_OPCODE.SMSG_QUEST_SHARE_CREATE, false);
            Client.Click("MainView/OnClickShowQuestLog");
            Client.Wait("QuestView");
            Assert.DoesNotContain("Guild Patrol", Client.Screen());
            Assert.Matches(@"lblType: Side\n.*questGrid/1000/lblName: The Elder's Word", Client.Screen());
        }
        finally
        {
            Client.CloseAll();
            // The finally drops the side quest so later tests start with an empty quest log.
            QuestTests.Drop(1002);
            // The share turns auto-fight on (QuestHandler.HandleQuestShareCreate).
            Hero.MyHero.IsAutoAction = false;
            Client.Stand();
        }
    }

    // An apprentice's team with the student quest goal: an empty seat's invite asks his master to share the quest
    // (CMSG_QUEST_SHARE_TEAM with the master's id) and opens no invite form; with no master it sends nothing.
    [Fact]
    public void AnEmptySeatOfAnApprenticesStudentQuestTeamAsksHisMasterToShareTheQuest()
    {
        Client.EnterWorld();
        try
        {
            // A team led by the hero with the student quest target, so the form names it
            // Apprentice quest.
            TeamTests.MakeTeam(Hero.MyHero.Guid, TeamDef.TeamTargetType.TTT_STUDENT_QUEST);
            MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_MY_TEAM);
            Client.Frames(2);
            Client.Shows("MyTeamForm/lbl_name: Apprentice quest");
            int mark = Client.Mark();
            Client.Click("MyTeamForm/TeamMainForm/memberGrid/1001/noPlayer/btn_invite");
            // The hero has no master yet, so the empty seat's invite sends nothing.
            Assert.Empty(Client.Since(mark, (int)NetPacketType.CMSG_QUEST_SHARE_TEAM));
            // After the master is set to 901, the same click asks that master to share the quest.
            SelfInfo(false, 0, 0, 901);
            Client.Click("MyTeamForm/TeamMainForm/memberGrid/1001/noPlayer/btn_invite");
            Assert.Contains("bytes: 85030000", Client.Since(mark, (int)NetPacketType.CMSG_QUEST_SHARE_TEAM));
            // No invite form opens, because the seat was used for the share request.
            Assert.False(Client.IsOpen("NewInvitePlayerView"));
        }
        finally
        {
            // Sets the master back to 0 so later tests see a hero with no master.
            SelfInfo(false, 0, 0);
            TeamTests.LeaveTeam();
        }
    }
}
