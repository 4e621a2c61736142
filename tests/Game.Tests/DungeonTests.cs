/*
 * Drives the client from the world map into the dungeon view and to the herald's buttons, then
 * checks labels, hints and outgoing packets. Most tests take Client.Mark or Client.Count before a
 * click, so Client.Since or Client.Sent sees only the packets that click caused. Client state such
 * as level, money, team and map carries over from test to test. That is why each test sets the
 * level it needs and ends through CloseAll or a finally block. Enter is internal so that other
 * test classes can load a map by feeding the client the server's enter-map packet.
 */
using Xunit;
using ZalleVik;

// Dungeons from the world map: browsing them and challenging alone or as a team.
public class DungeonTests
{
    /// <summary>
    /// The view opens on the dungeon that the hero's level reaches, so callers set the level before
    /// calling this.
    /// </summary>
    static void OpenDungeons()
    {
        Client.EnterWorld();
        Client.Click("MainView/OnClickInstanceMap");
        Client.Click("WorldMap/OnClickWorldMap");
        Client.Click("WorldMap/OnClickHamatan");
    }

    /// <summary>
    /// Resets the level to 1 so the next test starts from the lowest level.
    /// </summary>
    static void CloseAll()
    {
        Client.CloseAll();
        Client.Level(1);
    }

    [Fact]
    public void TheWorldMapOpensTheDungeonsAndAChallengeGoesOutAlone()
    {
        Client.EnterWorld();
        Client.Level(20);
        OpenDungeons();
        Client.Shows("JihadView/m_grid_Instance/1000/lbl_dungeonName: Wolf Den (Lv 10)", "JihadView/lbl_team: Not in a team");
        // The byte string checked below is the solo request for the first dungeon shown, Wolf Den.
        int mark = Client.Mark();
        Client.Click("JihadView/OnClickStartChallenge");
        Assert.Contains("bytes: 33230000", Client.Since(mark, (int)OpCode.CMSG_ONE_CAN_CHALLENGE));
        CloseAll();
    }

    // A buy of more entries (the dungeon view's add button, 6) that the server refuses short of gold (518) opens
    // the exchange of the gold missing.
    [Fact]
    public void ABuyOfEntriesShortOfGoldOpensTheGoldExchange()
    {
        Client.EnterWorld();
        Client.Level(20);
        // Gold stock is set to 20, the amount this buy runs short against.
        Client.Money(CurrencyType.eGoldStock, 20);
        OpenDungeons();
        try
        {
            int mark = Client.Mark();
            Client.Click("JihadView/OnClickSendAddTimes");
            Assert.Contains("bytes: " + Packets.Hex(6), Client.Since(mark, (int)GAME_OPCODE.CMSG_CHECK_VIP_BUY_TIMES));
            // The server's check answer raises a confirm box, and confirming sends the buy for the
            // same button, 6.
            Packets.Receive(GAME_OPCODE.SMSG_CHECK_VIP_BUY_TIMES_RESP, true, 0u, 2u, 6u, 40u, (uint)CurrencyType.eGold, 0u);
            Client.Click("MessageBox/ButtonPanel/btn_confirm");
            Assert.Contains("bytes: " + Packets.Hex(6), Client.Since(mark, (int)GAME_OPCODE.CMSG_BUY_VIP_TIMES));
            // Refusal 518 in gold with 15 makes the client open the gold exchange with 15 already
            // filled in, not a shop error.
            Packets.Receive(GAME_OPCODE.SMSG_BUY_VIP_TIMES_RESP, 518u, (uint)CurrencyType.eGold, 15u);
            Client.Frames(2);
            Assert.DoesNotContain("That item is not sold here.", Client.Shown());
            Client.Shows("BuyWnd/lblGoodsName: Gold x1", "input BuyWnd/BuyNUM: \"15\"");
        }
        finally
        {
            // Restores gold stock even when an assert above fails, so later tests do not inherit
            // it.
            Client.Money(CurrencyType.eGoldStock, 0);
            CloseAll();
        }
    }

    [Fact]
    public void DungeonsStayShutBelowLevelTen()
    {
        Client.EnterWorld();
        Client.Level(1);
        OpenDungeons();
        // At level 1 only the hint appears and JihadView never opens.
        Client.Shows("This opens at level 10.");
        Assert.False(Client.IsOpen("JihadView"));
        CloseAll();
    }

    [Fact]
    public void InATeamOnlyTheLeaderChallengesAndForTheWholeTeam()
    {
        Client.EnterWorld();
        Client.Level(20);
        // The leader guid is 99, not the hero, so the first challenge below must be refused.
        TeamTests.MakeTeam(99, TeamDef.TeamTargetType.TTT_ALL);
        OpenDungeons();
        Client.Shows("JihadView/lbl_team: In a team");
        int mark = Client.Mark();
        Client.Click("JihadView/OnClickStartChallenge");
        Client.Shows("Only the leader can start the challenge.");
        // The team is rebuilt with the hero as leader so that the same click goes through.
        TeamTests.MakeTeam(Hero.MyHero.Guid, TeamDef.TeamTargetType.TTT_ALL);
        Client.Click("JihadView/OnClickStartChallenge");
        Assert.Contains("bytes: 33230000", Client.Since(mark, (int)OpCode.CMSG_LEAD_TEAM_CHALLENGE));
        // Exactly one team challenge since the mark proves that the refused click sent nothing.
        Assert.Single(Client.Since(mark, (int)OpCode.CMSG_LEAD_TEAM_CHALLENGE).Trim().Split('\n'));
        TeamTests.LeaveTeam();
        CloseAll();
    }

    // The map's instance guid: server 1, the map id, instance 1.
    internal static void Enter(uint mapId, string scene, string name)
    {
        // Counted first so Client.Sent can require one more loading-finished packet after the
        // load.
        int loads = Client.Count("CMSG_CHARACTER_LOADING_FINISHED");
        // Packs server 1 into the low 16 bits, the map id from bit 16 and instance 1 at bit 32.
        // For example, map 9301 gives 1 + 9301·65536 + 2^32 = 4904517633.
        Packets.Receive(Command.SC_SEER_ENTERMAP_BEGIN_ID, 1UL | ((ulong)mapId << 16) | (1UL << 32));
        // The loading form must already be open when the packet has been handled, before any frame
        // is run.
        Assert.True(Client.IsOpen("LoadingForm"));
        // Waits for the load to finish within the limit of 30 and prints the screen if it does
        // not.
        Assert.True(Client.RunUntil(() => !Client.IsOpen("LoadingForm"), 30), "the map did not finish loading:\n" + Client.Screen());
        Assert.Equal(scene, Hero.MyHero.mapSceneName);
        Client.Sent("CMSG_CHARACTER_LOADING_FINISHED", loads);
        Client.Shows("lblMapName: " + name);
    }

    [Fact]
    public void TheWolfDenAndTheHauntedMineFinishLoading()
    {
        Client.EnterWorld();
        try
        {
            Enter(9011, "wolfden", "Wolf Den");
            Enter(3, "evilmap", "Haunted Mine");
        }
        finally
        {
            // Returns to Green Valley even on failure and turns off auto action, so later tests
            // start on the home map.
            Enter(1, "map01", "Green Valley");
            Hero.MyHero.IsAutoAction = false;
        }
    }

    [Fact]
    public void AGuildInstancesResultShowsItsNoticeWhichFadesAway()
    {
        Client.EnterWorld();
        // An escort's start (an earlier test) leaves a notice open with no picture: its QuestJiequ is empty.
        int before = QuestPrompt.m_QuestPromptFormNum;
        Packets.Receive(MSG_ID.MSG_GANG_INSTANCE_MESSAGE_RESULT, 0u);
        // Picks the prompt by its sprite, because other notices may still be open.
        QuestPrompt prompt = System.Array.Find(UnityEngine.Object.FindObjectsOfType<QuestPrompt>(), q => q.m_sprite.spriteName == "lit_fubenchenggong1");
        Assert.NotNull(prompt);
        Assert.True(Client.RunUntil(() => !prompt.gameObject.activeSelf, 10), Client.Screen());
        // Once the notice fades, the open-prompt count must be back where it was, so no notice is
        // left counted.
        Assert.Equal(before, QuestPrompt.m_QuestPromptFormNum);
    }

    [Fact]
    public void AnEscortRunsEndShowsItsResultAndRewardsAndLeavesOnClose()
    {
        Client.EnterWorld();
        // The escort instance (map_info 9101): the sub-type whose end shows the escort result.
        Packets.Receive(GAME_OPCODE.SMSG_FINISH_INSTANCE, false, 9101u, 300u, 500u, 60u, 0u, 20u, 0.5f, 3u);
        Client.Wait("InstanceHuSongview");
        Client.Shows("InstanceHuSongview/lblvalue0: Players: 3", "InstanceHuSongview/lblvalue2: Health left: 50%",
            "gridreward/1000/m_lblNumber: 20", "gridreward/1001/m_lblNumber: 500", "gridreward/1002/m_lblNumber: 300");
        Assert.True(Client.Form<InstanceHuSongView>("InstanceHuSongview").gbSuc.activeSelf);
        int leaves = Client.Count("CMSG_LEAVE_INSTANCE_REQUEST");
        Client.Click("InstanceHuSongview/OnClickClose");
        // Closing the result is what sends the leave request.
        Client.Sent("CMSG_LEAVE_INSTANCE_REQUEST", leaves);
        Assert.False(Client.IsOpen("InstanceHuSongview"));
    }

    // map_level: the dungeons are paged through, one at a time, from the last one the hero's level opens; one above
    // it refuses the challenge; the table's last three rows (dungeons beyond the top level) are never shown: a hero of
    // their levels opens on the last dungeon shown, and the back arrow leads to the one before it.
    [Fact]
    public void TheDungeonsArePagedFromTheHerosAndOneAboveTheHerosLevelIsRefused()
    {
        Client.EnterWorld();
        Client.Level(58);
        OpenDungeons();
        // Level 58 opens on Dark Keep (Lv 50), the last dungeon that level reaches.
        Client.Shows("JihadView/m_grid_Instance/1000/lbl_dungeonName: Dark Keep (Lv 50)");
        int mark = Client.Mark();
        Client.Click("JihadView/OnClickStartChallenge");
        // 9041 is Dark Keep's map id.
        Assert.Contains("bytes: " + Packets.Hex(9041), Client.Since(mark, (int)OpCode.CMSG_ONE_CAN_CHALLENGE));
        Client.Click("JihadView/OnClickPre");
        Client.Shows("JihadView/m_grid_Instance/1000/lbl_dungeonName: Old Mine (Lv 40)");
        Client.Click("JihadView/OnClickNext");
        Client.Click("JihadView/OnClickNext");
        Client.Click("JihadView/OnClickNext");
        Client.Click("JihadView/OnClickNext");
        // From Old Mine (Lv 40), three Next clicks reach Sky Tower (Lv 70). The fourth stays there
        // because the rows beyond it are never shown.
        Client.Shows("JihadView/m_grid_Instance/1000/lbl_dungeonName: Sky Tower (Lv 70)");
        int sent = Client.Count("CMSG_ONE_CAN_CHALLENGE(");
        Client.Click("JihadView/OnClickStartChallenge");
        Client.Shows("Your level is too low for this dungeon.");
        // The count is unchanged, so the refusal happens in the client without any packet.
        Assert.Equal(sent, Client.Count("CMSG_ONE_CAN_CHALLENGE("));
        CloseAll();
        Client.Level(100);
        OpenDungeons();
        Client.Shows("JihadView/m_grid_Instance/1000/lbl_dungeonName: Sky Tower (Lv 70)");
        CloseAll();
        Client.Level(120);
        OpenDungeons();
        // At 120, above every shown dungeon's level, the view still opens on Sky Tower.
        Client.Shows("JihadView/m_grid_Instance/1000/lbl_dungeonName: Sky Tower (Lv 70)");
        Client.Click("JihadView/OnClickPre");
        Client.Shows("JihadView/m_grid_Instance/1000/lbl_dungeonName: Frost Hall (Lv 60)");
        CloseAll();
    }

    // The tower: the herald's "Tower climb" button (npc_guide 9016, instance_38) asks to enter the first tower map
    // of map_info (3801), from level 30 on, with three bag slots free.
    [Fact]
    public void TheHeraldsTowerButtonEntersTheFirstTowerMapFromLevelThirty()
    {
        // The herald's guid is built from the NPC object type and prototype 1042.
        ulong herald = ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 1042);
        NpcTests.InItsPlace(1042);
        try
        {
            NpcTests.Talk(herald);
            Client.Shows("NpcView/gbBtnGuide/grideBtn/1001/lbl_name: Tower climb");
            int mark = Client.Mark();
            Client.Click("NpcView/gbBtnGuide/grideBtn/1001");
            Client.Frames(2);
            // The hero is below level 30 here, so the button only gives the hint.
            Assert.Equal("Opens at level 30.", Client.Hint(true));
            Client.Level(30);
            // Empties the bag to leave the free slots the button requires.
            Items.Bag();
            // Talks again before the second click so that the dialog is open to tap.
            NpcTests.Talk(herald);
            Client.Click("NpcView/gbBtnGuide/grideBtn/1001");
            string sent = Client.Since(mark, (int)GAME_OPCODE.CMSG_ENTER_MULTIPLE_TOWER);
            // Exactly one enter request since the mark proves that the refused first click sent
            // none.
            Assert.Single(sent.Trim().Split('\n'));
            Assert.Contains("bytes: " + Packets.Hex(3801), sent);
        }
        finally
        {
            Client.Stand();
            CloseAll();
        }
    }

    // The escort raid: alone, the herald's "Escort raid" button (npc_guide 9017, instance_39) asks for a team; the
    // team form's Enter for a led raid team of level 30 walks to him, and the button asks into the raid's map (3901).
    [Fact]
    public void TheHeraldsEscortRaidButtonTakesALedTeamIntoTheRaid()
    {
        ulong herald = ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 1042);
        NpcTests.InItsPlace(1042);
        try
        {
            NpcTests.Talk(herald);
            Client.Shows("NpcView/gbBtnGuide/grideBtn/1002/lbl_name: Escort raid", "NpcView/gbBtnGuide/grideBtn/1003/lbl_name: Blood dungeon");
            int mark = Client.Mark();
            Client.Click("NpcView/gbBtnGuide/grideBtn/1002");
            // Without a team the button only gives the hint.
            Assert.Equal("Form a team first.", Client.Hint(true));
            CloseAll();
            Client.Level(30);
            // A raid team for instance 39, led by the hero at level 30, with one more member.
            Packets.Receive(GAME_OPCODE.SMSG_TEAM_CREATE, Hero.MyHero.Guid, (uint)TeamDef.TEAMTYPE.TEAM_TYPE_RAID, 39u, 1u, 60u, (byte)2,
                TeamTests.Member(Hero.MyHero.Guid, Hero.MyHero.Name, 30, true), TeamTests.Member(77, "Tom", 35, true));
            // Enter info for instance 39, which the team form uses for its Enter button.
            Packets.Receive(GAME_OPCODE.SMSG_INSTANCE_ENTER_INFO, (ushort)1, 39u, 1u, 3u);
            MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_MY_TEAM);
            Client.Frames(2);
            // Enter walks the hero to the herald and opens his dialog.
            Client.Click("MyTeamForm/OnClickEnter");
            Client.Wait("NpcView");
            Client.Shows("NpcView/m_curNpcName: Herald>>");
            Client.Click("NpcView/gbBtnGuide/grideBtn/1002");
            string sent = Client.Since(mark, (int)OpCode.CMSG_LEAD_TEAM_CHALLENGE);
            Assert.Single(sent.Trim().Split('\n'));
            // 3901 is the raid's map, asked for as a team challenge.
            Assert.Contains("bytes: " + Packets.Hex(3901), sent);
        }
        finally
        {
            Client.Stand();
            TeamTests.LeaveTeam();
            CloseAll();
        }
    }
}
