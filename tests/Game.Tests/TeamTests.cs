/*
 * Drives the team feature end to end by feeding server packets through Packets.Receive, clicking
 * UI paths with Client.Click and checking the screen text or the bytes of the client packets
 * logged since a Client.Mark. Member and MakeTeam build the member records and team-create packets
 * that most tests share, and LeaveTeam undoes whatever team is left so the next test starts with
 * none. The team hall's selected goal lives in the static TeamHallForm.curSelectTeamType, so the
 * hall tests reset it in finally blocks. Hero level and server time are also shared and are put
 * back the same way.
 */
using Xunit;
using ZalleVik;

// Teams, the team form and the team hall.
public class TeamTests
{
    /// <summary>
    /// Packs one member record as the sixteen values the team packets carry, in wire order. Only
    /// the guid, name, level (seventh) and online flag (eleventh) vary; the other values are fixed.
    /// MakeTeam splices the array flat into a create packet, while other tests pass it whole as
    /// packet arguments.
    /// </summary>
    internal static object[] Member(ulong guid, string name, byte level, bool online)
    {
        return new object[] { guid, name, 1u, (byte)0, 0u, 0u, level, (byte)100, (byte)100, 900u, online, false, 0u, 0u, 0u, 0u };
    }

    // A team of the hero and others, led by the leader, with the goal given.
    public static void MakeTeam(ulong leader, TeamDef.TeamTargetType goal, params object[][] others)
    {
        // The header is leader guid, a zero, goal, then the level range 1 and 60 (shown as "Lv
        // 1-60" on the form) and the member count. With one other member the count byte is 1 + 1 =
        // 2, which matches the records that follow.
        System.Collections.Generic.List<object> f = new System.Collections.Generic.List<object>
        {
            leader, 0u, (uint)goal, 1u, 60u, (byte)(others.Length + 1)
        };
        // The hero's record always comes first, at level 1 and online, so an Enter check on the
        // hero's level fails unless the team is rebuilt.
        f.AddRange(Member(Hero.MyHero.Guid, Hero.MyHero.Name, 1, true));
        foreach (object[] o in others) f.AddRange(o);
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_CREATE, f.ToArray());
    }

    public static void LeaveTeam()
    {
        // Disband is sent only while the hero still has a team. CloseAll runs in either case, so
        // forms left open by a failed test are cleared as well.
        if (Hero.MyHero.m_Team != null) Packets.Receive(GAME_OPCODE.SMSG_TEAM_DISBAND, false);
        Client.CloseAll();
    }

    [Fact]
    public void ANewTeamOpensTheTeamFormWithItsMembers()
    {
        Client.EnterWorld();
        // The member is given a full player guid built from the low part 77. The later update and
        // refusal packets carry only 77u and must still find him.
        MakeTeam(Hero.MyHero.Guid, TeamDef.TeamTargetType.TTT_BIAO_CHE, Member(ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, 77), "Tom", 35, false));
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_CREATE_REASON, (byte)TeamDef.TEAMCREATERES.TEAM_CREATE_REASON_CREATE);
        Client.Frames(2);
        // Tom is the second record in the packet, so he lands in row 1001 after the hero's row.
        Client.Shows("You have made a team.", "MyTeamForm/lbl_name: Escort raid", "MyTeamForm/lbl_level: Lv 1-60",
            "lbl_name: " + Hero.MyHero.Name, "memberGrid/1001/hasPlayer/lbl_name: Tom", "memberGrid/1001/hasPlayer/lbl_level: Lv 35");
        // The server's updates and refusals name a member by the low part of his player guid.
        Packets.Receive(OpCode.SMSG_TEAM_UPDATE_MEMBER, 77u, (byte)41, (byte)100, (byte)100, 900u, true, 0u, 0u, 0u, 0u);
        Client.Frames(2);
        Client.Shows("memberGrid/1001/hasPlayer/lbl_level: Lv 41");
        // A level-limit refusal names the member through his low guid 77, and the hint shows his
        // name rather than the number.
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_ACCEPT_QUEST, (uint)TeamError.PlayerLevelLimit, 77u);
        Client.Shows("Tom's level is not high enough.");
        LeaveTeam();
        Assert.Null(Hero.MyHero.m_Team);
        Assert.False(Client.IsOpen("MyTeamForm"));
    }

    [Fact]
    public void AnInvitationAskedAndAcceptedAnswersTheInviterButNotOneFromTheHero()
    {
        Client.EnterWorld();
        // An invite carrying the hero's own guid only confirms that it was sent and opens no
        // MessageBox. That is why the next invite, from guid 88, is the first to ask for an
        // answer.
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_INVITE, Hero.MyHero.Guid, Hero.MyHero.Name, true, "");
        Client.Shows("The invitation was sent.");
        Assert.False(Client.IsOpen("MessageBox"));
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_INVITE, 88ul, "Sue", true, "");
        Client.Shows("Sue invites you to a team.");
        int mark = Client.Mark();
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        // The answer begins with 0x58, which is the inviter's guid 88.
        Assert.Contains("bytes: 580000000101", Client.Since(mark, (int)OpCode.CMSG_TEAM_INVITE_RESPOND));
    }

    [Fact]
    public void AMemberLeavingDropsFromTheFormAndTheHeroLeavingClosesIt()
    {
        Client.EnterWorld();
        MakeTeam(Hero.MyHero.Guid, TeamDef.TeamTargetType.TTT_BIAO_CHE, Member(77, "Tom", 35, true));
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_CREATE_REASON, (byte)TeamDef.TEAMCREATERES.TEAM_CREATE_REASON_CREATE);
        Client.Frames(2);
        // This member was made with the bare guid 77, so the quit names him by that same value.
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_MEMBER_QUIT, 77ul, false);
        Client.Frames(2);
        Assert.DoesNotContain("memberGrid/1001/hasPlayer/lbl_name", Client.Screen());
        // This disband only gives notice: the team object stays until the hero's own quit arrives,
        // which then closes the form.
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_DISBAND, true, false);
        Client.Shows("The team will be disbanded.");
        Assert.NotNull(Hero.MyHero.m_Team);
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_MEMBER_QUIT, Hero.MyHero.Guid, false);
        Client.Frames(2);
        Assert.False(Client.IsOpen("MyTeamForm"));
        LeaveTeam();
    }

    [Fact]
    public void EnteringTheGoalIsForTheLeaderAndAnEscortRaidNeedsTwoToFourOfLevelThirty()
    {
        Client.EnterWorld();
        // The leader is 99, not the hero, so Enter is refused before any size or level check. No
        // create-reason packet is sent in this test, so the form is pushed directly.
        MakeTeam(99, TeamDef.TeamTargetType.TTT_BIAO_CHE, Member(99, "Lee", 40, true));
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_MY_TEAM);
        Client.Frames(2);
        Client.Click("MyTeamForm/OnClickEnter");
        Client.Shows("Only the leader can do that.");
        // Each MakeTeam replaces the team, moving to the next check in turn: the hero alone fails
        // the two-member minimum. With Tom added, the hero's fixed level 1 fails the level check.
        MakeTeam(Hero.MyHero.Guid, TeamDef.TeamTargetType.TTT_BIAO_CHE);
        Client.Frames(2);
        Client.Click("MyTeamForm/OnClickEnter");
        Client.Shows("An escort raid needs at least two members.");
        MakeTeam(Hero.MyHero.Guid, TeamDef.TeamTargetType.TTT_BIAO_CHE, Member(77, "Tom", 35, true));
        Client.Frames(2);
        Client.Click("MyTeamForm/OnClickEnter");
        Client.Shows(Hero.MyHero.Name + "'s level is too low.");
        LeaveTeam();
    }

    [Fact]
    public void AKickVoteIsAnsweredYes()
    {
        Client.EnterWorld();
        Packets.Receive((GAME_OPCODE)OpCode.SMSG_VOTE_TO_ALL, "Tom");
        Client.Shows("Vote to kick Tom from the team?");
        int mark = Client.Mark();
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        // Confirming the kick vote replies with the single byte 01.
        Assert.Contains("bytes: 01", Client.Since(mark, (int)OpCode.CMSG_VOTE_REPLY));
        // Only a vote that passed asks the server to remove the member.
        mark = Client.Mark();
        // Tom's vote failed and Lee's passed, so the only removal sent carries Lee's guid 99 (0x63
        // followed by seven zero bytes) and none carries Tom's 77 (0x4d).
        Packets.Receive((GAME_OPCODE)OpCode.SMSG_VOTE_RESULT, "Tom", false, 77ul);
        Packets.Receive((GAME_OPCODE)OpCode.SMSG_VOTE_RESULT, "Lee", true, 99ul);
        string removes = Client.Since(mark, (int)OpCode.CMSG_TEAM_REMOVE_MEMBER);
        Assert.Contains("bytes: 6300000000000000", removes);
        Assert.DoesNotContain("bytes: 4d00000000000000", removes);
    }

    [Fact]
    public void AJoinRequestShowsInTheApplyFormAndTheLeaderTakesIt()
    {
        Client.EnterWorld();
        MakeTeam(Hero.MyHero.Guid, TeamDef.TeamTargetType.TTT_BIAO_CHE);
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_MY_TEAM);
        Client.Click("MyTeamForm/OnClickApplyTeamView");
        Client.Shows("Nobody has asked to join your team.");
        Packets.Receive((GAME_OPCODE)OpCode.SMSG_RAID_AUTHO_LIST_RESP, 801u, "Zoe", 0u, 33u, 2u, 4500u, false);
        Client.Shows("Zoe asks to join your team.");
        Client.Click("MyTeamForm/OnClickApplyTeamView");
        Client.Shows("ApplyTeamForm/applyGrid/1000/lbl_name: Zoe", "ApplyTeamForm/applyGrid/1000/lbl_level: 33", "applyGrid/1000/lbl_fight: 4500");
        int mark = Client.Mark();
        Client.Click("ApplyTeamForm/applyGrid/1000/OnClickAdd");
        // The reply reuses the list opcode. After a leading 01 byte it carries Zoe's id 801 as
        // four little-endian bytes, 0x321 written as 21 03 00 00.
        Assert.Contains("bytes: 0121030000", Client.Since(mark, (int)OpCode.CMSG_RAID_AUTHO_LIST_RESP));
        Client.Frames(2);
        Assert.False(Client.IsOpen("ApplyTeamForm"));
        LeaveTeam();
    }

    [Fact]
    public void TheInviteFormListsOnlineFriendsAndInvitesOnceInTenSeconds()
    {
        Client.EnterWorld();
        // Two contacts arrive, and the flag near the end of each record is true for Ann and false
        // for Bea. Only Ann then appears in the invite list.
        Packets.Receive(GAME_OPCODE.SMSG_SOCIAL_LIST, (ushort)2, (byte)SocialType.eSocialType_Contact, 501u, "Ann", 30u, 1u, 0u, 800u, "", 0u, 0u, 0u, true, 0u,
            (byte)SocialType.eSocialType_Contact, 502u, "Bea", 31u, 1u, 0u, 900u, "", 0u, 0u, 0u, false, 0u, (byte)0);
        MakeTeam(Hero.MyHero.Guid, TeamDef.TeamTargetType.TTT_BIAO_CHE);
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_MY_TEAM);
        Client.Frames(2);
        // The hero's seat, then three empty seats (TeamDef.MAX_TEAM_MEMBER), each with its invite button.
        Assert.DoesNotContain("memberGrid/1004", Client.Screen());
        // The last empty seat is row 1003, since seats run from 1000 (the hero's) to 1003.
        Client.Click("MyTeamForm/TeamMainForm/memberGrid/1003/noPlayer/btn_invite");
        Client.Frames(2);
        string screen = Client.Screen();
        Assert.Contains("NewInvitePlayerView/hasTean/sv/gridTeam/1000/lbl_name: Ann", screen);
        Assert.Contains("gridTeam/1000/lbl_level: 30", screen);
        Assert.DoesNotContain("Bea", screen);
        int mark = Client.Mark();
        Client.Click("NewInvitePlayerView/hasTean/sv/gridTeam/1000/OnClickInvite");
        Client.Click("NewInvitePlayerView/hasTean/sv/gridTeam/1000/OnClickInvite");
        Assert.Equal("Wait ten seconds before inviting this player again.", Client.Hint(true));
        // The second click inside the ten-second window only sets the hint, so exactly one request
        // line is logged after the mark.
        Assert.Single(Client.Since(mark, (int)OpCode.CMSG_TEAM_INVITE_REQUEST).Trim().Split('\n'));
        // Ann joins under her player guid; ten seconds on, her row's invite finds her in the team and sends nothing.
        Packets.Receive(GAME_OPCODE.SMSG_TEAM_MEMBER_ADD, Member(ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, 501), "Ann", 30, true));
        float invited = UnityEngine.Time.time;
        // Game time must pass ten seconds after the invite, or the next click would hit the
        // cooldown hint instead of the team-member check. The 30 bounds the wait.
        Client.RunUntil(() => UnityEngine.Time.time > invited + 10, 30);
        mark = Client.Mark();
        Client.Click("NewInvitePlayerView/hasTean/sv/gridTeam/1000/OnClickInvite");
        Assert.Equal("That player is already in your team.", Client.Hint(true));
        Assert.Empty(Client.Since(mark, (int)OpCode.CMSG_TEAM_INVITE_REQUEST));
        // The gang tab has no rows, because no gang members were ever received.
        Client.Click("InviteTeamForm/OnClickGang");
        Client.Frames(2);
        Assert.DoesNotContain("gridTeam/1000/lbl_name", Client.Screen());
        // A nearby player has no power: his row shows with its invite, only the power group hidden.
        Packets.Receive(GAME_OPCODE.SMSG_MAP_PLAYER_ALL, (byte)1, 503u, 1u, "Cid", (byte)28);
        Client.Click("InviteTeamForm/OnClickNear");
        Client.Frames(2);
        Client.Shows("gridTeam/1000/lbl_name: Cid", "gridTeam/1000/lbl_level: 28", "gridTeam/1000/btn_invite/Label: Invite");
        Assert.DoesNotContain("gridTeam/1000/fight", Client.Screen());
        mark = Client.Mark();
        Client.Click("NewInvitePlayerView/hasTean/sv/gridTeam/1000/btn_invite");
        // The request carries Cid's id 503 as 0x1f7, written little-endian as f7 01 00 00.
        Assert.Contains("bytes: f7010000", Client.Since(mark, (int)OpCode.CMSG_TEAM_INVITE_REQUEST));
        LeaveTeam();
    }
    // The hunt's goal in the hall (map sub type 37) shows the hunt's attempts left, and its add button asks to buy one
    // (the VIP service of the hunt's entries, 10).
    [Fact]
    public void TheHallsHuntShowsItsAttemptsLeftAndItsAddButtonBuysOne()
    {
        Client.EnterWorld();
        Client.Level(30);
        try
        {
            Client.Form<MainView>("MainView").m_toggleTeam.value = true;
            Client.Click("MainView/OnClickTeamTable");
            // The usage packet for the hunt's module gives 1 and 3, and the form then shows 2/3
            // attempts left.
            Client.Receive(Packets.Make(OpCode.SMSG_GET_SYS_USETIMES_LIMITTIMES, (uint)SysLimitedModuleType.EVIL_DISGUISE, 1, 3));
            // Row 1004 is the hunt's group in the left list, and its first entry, 1000, selects
            // the hunt itself.
            Client.Click("TeamHallForm/leftScoll/leftGrid/1004");
            Client.Click("TeamHallForm/leftScoll/leftGrid/1004/grid/1000");
            Packets.Receive((GAME_OPCODE)OpCode.SMSG_RAID_GETLIST_RESP, false, (byte)1, 5u, 99ul, "Lee", 40u, 7000u, 3u, "Come along");
            Client.Frames(2);
            Client.Shows("TeamInfoForm/lbl_time: 2/3");
            int mark = Client.Mark();
            Client.Click("TeamInfoForm/OnClickBuyAddEnterCount");
            // The buy check carries service 10 as 0a 00 00 00.
            Assert.Contains("bytes: 0a000000", Client.Since(mark, (int)GAME_OPCODE.CMSG_CHECK_VIP_BUY_TIMES));
            // The server's answer echoes the service: the hunt's own offer, then its own refusal.
            Packets.Receive(GAME_OPCODE.SMSG_CHECK_VIP_BUY_TIMES_RESP, true, 1u, 3u, 10u, 30u, (uint)CurrencyType.eGold, 0u);
            Client.Shows("MessageBox/Description: Spend 30 gold to buy one more try? Buys left: 2/3");
            Client.Click("MessageBox/ButtonPanel/btn_cancel");
            Packets.Receive(GAME_OPCODE.SMSG_CHECK_VIP_BUY_TIMES_RESP, false, 10u);
            Client.Shows("MessageBox/Description: No more tries can be bought today.");
        }
        finally
        {
            // The pick made in the hall is static and would leak into later tests through the team
            // form's Enter, so it goes back to TTT_ALL along with the level.
            TeamHallForm.curSelectTeamType = TeamDef.TeamTargetType.TTT_ALL;
            Client.Level(1);
            Client.CloseAll();
        }
    }

    // An idle dungeon team's Enter walks its leader of level 30-39 to the Idle Keeper (npc_prototype 1051, an activity
    // NPC of the first idle sub type), whose "Idle dungeons" button (npc_guide 9021, GuaJiInstance) checks each member
    // against its module's levels (module_config 146, 30-39) and takes the team in.
    [Fact]
    public void AnIdleTeamIsWalkedToTheIdleKeeperWhoTakesItInWhenAllFitItsLevels()
    {
        Client.EnterWorld();
        Client.Level(35);
        // The Idle Keeper is placed before the team exists, so the walk triggered by Enter has an
        // NPC to reach.
        NpcTests.InItsPlace(1051);
        try
        {
            // Goal 30 is the idle dungeon type, shown as "Idle dungeons". Tom at 45 is above the
            // 30-39 range.
            Packets.Receive(GAME_OPCODE.SMSG_TEAM_CREATE, Hero.MyHero.Guid, 0u, 30u, 1u, 60u, (byte)2,
                Member(Hero.MyHero.Guid, Hero.MyHero.Name, 35, true), Member(77, "Tom", 45, true));
            Packets.Receive(GAME_OPCODE.SMSG_TEAM_CREATE_REASON, (byte)TeamDef.TEAMCREATERES.TEAM_CREATE_REASON_CREATE);
            Client.Frames(2);
            Client.Shows("MyTeamForm/lbl_name: Idle dungeons");
            Client.Click("MyTeamForm/OnClickEnter");
            Assert.True(Client.RunUntil(() => Client.IsOpen("NpcView"), 30), "no idle keeper:\n" + Client.Screen());
            Client.Shows("NpcView/m_curNpcName: Idle Keeper>>", "NpcView/gbBtnGuide/grideBtn/1000/lbl_name: Idle dungeons");
            // The mark is taken before the refused click, so the Single check below also proves
            // that the refused click sent nothing.
            int mark = Client.Mark();
            Client.Click("NpcView/gbBtnGuide/grideBtn/1000");
            Assert.Equal("Tom's level is too high.", Client.Hint(true));
            // The team is resent with Tom at 39, inside the range. The keeper is then talked to
            // again so the button is offered afresh.
            Packets.Receive(GAME_OPCODE.SMSG_TEAM_CREATE, Hero.MyHero.Guid, 0u, 30u, 1u, 60u, (byte)2,
                Member(Hero.MyHero.Guid, Hero.MyHero.Name, 35, true), Member(77, "Tom", 39, true));
            NpcTests.Talk(ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 1051));
            Client.Click("NpcView/gbBtnGuide/grideBtn/1000");
            string sent = Client.Since(mark, (int)GAME_OPCODE.CMSG_LEAD_TEAM_GUAJI);
            Assert.Single(sent.Trim().Split('\n'));
            Assert.Contains("CMSG_LEAD_TEAM_GUAJI(", sent);
        }
        finally
        {
            Client.Stand();
            Client.Level(1);
            LeaveTeam();
        }
    }

    // The hall's goals are the map types of its entries (33 a rift, 37 the hunt, ...), sent to and back from the server.
    [Fact]
    public void TheTeamHallListsTheGoalsAndTheirTeamsAndTheLeaderMakesAndChangesAGoalThere()
    {
        Client.EnterWorld();
        Client.Level(40);
        // The server time is saved because EvilPretendTests.At later moves it into the hunt's
        // hours. The finally block restores it.
        uint now = Hero.MyHero.GameServerTime;
        try
        {
            Client.Form<MainView>("MainView").m_toggleTeam.value = true;
            int mark = Client.Mark();
            Client.Click("MainView/OnClickTeamTable");
            Client.Frames(2);
            Client.Shows("TeamHallForm/lbl_title: Find a Team", "leftScoll/leftGrid/1000/lbl_name: Major events", "leftGrid/1008/lbl_name: Idle dungeons",
                "leftGrid/1000/grid/1000/lbl_name: Major events");
            // Opening the hall asks the server for its list with 2 as the group.
            Assert.Contains("bytes: 02000000", Client.Since(mark, (int)OpCode.CMSQ_UPDATE_TEAMHALL));
            Client.Click("TeamHallForm/leftScoll/leftGrid/1002");
            Client.Frames(2);
            mark = Client.Mark();
            Client.Click("TeamHallForm/leftScoll/leftGrid/1002/grid/1001");
            Client.Shows("leftGrid/1002/grid/1001/lbl_name: Rift of Tides");
            // Picking Rift of Tides sends its map type 33, written as 21 00 00 00.
            Assert.Contains("bytes: 21000000", Client.Since(mark, (int)OpCode.CMSQ_UPDATE_TEAMHALL));
            Packets.Receive((GAME_OPCODE)OpCode.SMSG_RAID_GETLIST_RESP, false, (byte)1, 5u, 99ul, "Lee", 40u, 7000u, 3u, "Come along");
            Client.Frames(2);
            // Lee's team reported 3 members, which shows as 3/4 against the four-seat maximum.
            Client.Shows("gridTeam/1000/name: Lee", "gridTeam/1000/lblFight: 7000", "gridTeam/1000/lblmsg: Come along", "gridTeam/1000/lblmemb: 3/4",
                "TeamInfoForm/btn_atuoMatch/Label: Match");
            mark = Client.Mark();
            Client.Click("TeamInfoForm/hasTean/gridTeam/1000/OnClickJoin");
            // Joining sends Lee's guid 99 as eight little-endian bytes.
            Assert.Contains("bytes: 6300000000000000", Client.Since(mark, (int)OpCode.CMSG_INET_JOIN_TEAM));
            mark = Client.Mark();
            Client.Click("TeamInfoForm/OnClickCreate");
            // Creating a team sends the selected map type 33 again.
            Assert.Contains("bytes: 21000000", Client.Since(mark, (int)OpCode.SMSG_RAID_TEAM_REQEST));

            MakeTeam(Hero.MyHero.Guid, (TeamDef.TeamTargetType)33, Member(77, "Tom", 35, true));
            Packets.Receive(GAME_OPCODE.SMSG_TEAM_CREATE_REASON, (byte)TeamDef.TEAMCREATERES.TEAM_CREATE_REASON_CREATE);
            Client.Frames(2);
            Client.Shows("MyTeamForm/lbl_name: Great rift");
            NpcTests.InItsPlace(1042);
            // Enter for a rift team closes the form and walks the hero to the Herald (NPC 1042)
            // placed just before.
            Client.Click("MyTeamForm/OnClickEnter");
            Assert.False(Client.IsOpen("MyTeamForm"));
            Client.Wait("NpcView");
            Client.Shows("NpcView/m_curNpcName: Herald>>");
            Client.CloseAll();

            MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_MY_TEAM);
            Client.Click("MyTeamForm/OnClickChange");
            Client.Frames(2);
            Client.Shows("TeamHallForm/lbl_title: Change goal");
            Client.Click("TeamHallForm/leftScoll/leftGrid/1002");
            Client.Click("TeamHallForm/leftScoll/leftGrid/1002/grid/1001");
            Client.Frames(2);
            // The server has sent no attempts for the rift (map type 33): its level and hours still show.
            Client.Shows("TeamChallengeForm/lbl_levelEnter: Level 30+", "TeamChallengeForm/lbl_open: Every day (all day)");
            Client.Click("TeamHallForm/leftScoll/leftGrid/1004");
            Client.Click("TeamHallForm/leftScoll/leftGrid/1004/grid/1000");
            Client.Frames(2);
            Client.Shows("leftGrid/1004/grid/1000/lbl_name: Shadow hunt", "TeamChallengeForm/lbl_levelEnter: Level 30+",
                "TeamChallengeForm/lbl_open: Every day 12:00-14:00\u300119:00-21:00");
            // The hour is set to 19, inside the 19:00-21:00 window. Otherwise the confirm would be
            // refused for the hours rather than sent.
            EvilPretendTests.At(19);
            mark = Client.Mark();
            Client.Click("TeamChallengeForm/OnClickConfirm");
            // The goal change sends the hunt's map type 37, written as 25 00 00 00.
            Assert.Contains("bytes: 25000000", Client.Since(mark, (int)OpCode.CMSG_TEAM_ADJUST));
            Client.CloseAll();
            MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_MY_TEAM);
            Client.Click("MyTeamForm/OnClickChange");
            Client.Frames(2);
            // The hall reopens on Shadow hunt because the static pick kept the last goal.
            Client.Shows("leftGrid/1004/grid/1000/lbl_name: Shadow hunt");
            Client.Level(20);
            Client.Click("TeamChallengeForm/OnClickConfirm");
            // At level 20 the same confirm is refused by the hunt's level 30 limit before anything
            // is sent.
            Client.Shows("Opens at level 30.");
        }
        finally
        {
            Hero.MyHero.GameServerTime = now;
            // The hall's pick is static: the team form's Enter checks the module of the last goal picked here.
            TeamHallForm.curSelectTeamType = TeamDef.TeamTargetType.TTT_ALL;
            Client.Level(1);
            LeaveTeam();
        }
    }
}
