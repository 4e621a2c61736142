/*
 * Covers the guild list, applying, the member views, buying slots, leaving and the quest hall, all
 * through the test client. PvpNet builds the server's guild packets in the field order the client
 * reads them and lets two frames pass after each one. JoinGuild sends three packets in order: the
 * guild record, its build values and the hero's guild link. LeaveGuild takes the membership away
 * again. Each GuildTests test starts guildless with no pending applications, and Dispose closes
 * all forms and leaves again.
 */
using System;
using System.Linq;
using Xunit;
using ZalleVik;

// What the PvP and guild tests share: server packets followed by two frames for the forms to settle,
// and the hero's guild.
static class PvpNet
{
    /// <summary>
    /// Two frames after every packet give the forms time to redraw before a test reads the screen.
    /// </summary>
    public static void Receive(Enum opcode, params object[] fields)
    {
        Packets.Receive(opcode, fields);
        Client.Frames(2);
    }

    // One guild as Gang.ReadGangInfo reads it, with the spells block.
    public static object[] Gang(uint id, string name, uint level, string master, uint members, uint money = 5000)
    {
        // Fields are positional. By index, the id is 1, the name 2, the level 4, the money 5, the
        // master 7 and the member count 9. Tests change other slots by index, such as 18 or 27, to
        // set boss state.
        return new object[] { false, id, name, 1u, level, money, 300u, master, "Fight on", members, 12000u, 40u, 0, "", "", 50u, "",
            "", 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0, 0u, 0u };
    }

    // One member as Gang.ReadGangMember reads it (online, so without the last-online time).
    public static object[] Member(uint id, string name, byte title)
    {
        return new object[] { id, name, title, 100u, 0u, true, 30u, 1u, 900u };
    }

    /// <summary>
    /// The hero's low guid is the id that member records and guild packets use for him.
    /// </summary>
    public static uint Me { get { return ObjectDef.GET_LOW_GUID(Hero.MyHero.Guid); } }

    // The hero joins guild 7 (or another) at the level and title given, or leaves whatever guild it is in.
    public static void JoinGuild(uint level, byte title, uint money = 5000, ushort others = 1, uint id = 7)
    {
        // The guild info lists two members, the hero and Ann (id 99, title 1), so member counts
        // show 2.
        Receive(MSG_ID.MSG_GANG_INFO, 1, Gang(id, "Wolves", level, "Ann", 2, money), 2, Member(Me, Hero.MyHero.Name, title), Member(99, "Ann", 1));
        object[] build = new object[16];
        // Sixteen ushort build values: the first is the guild level and the other fifteen are
        // `others`.
        for (int i = 0; i < build.Length; i++) build[i] = (ushort)(i == 0 ? level : others);
        Receive(MSG_ID.MSG_GANG_BUILD_INFO, build, (byte)0);
        // This last packet links the hero's guid to the guild's id and name.
        Receive(MSG_ID.MSG_GANG_UPDATE_PLAYER_GANG, Hero.MyHero.Guid, id, "Wolves");
    }

    public static void LeaveGuild()
    {
        // The member removal is followed by a link to guild 0 with an empty name, which leaves the
        // hero without a guild.
        Receive(MSG_ID.MSG_GANG_UPDATEOADDMEMABER, 0, 7u, Me);
        Receive(MSG_ID.MSG_GANG_UPDATE_PLAYER_GANG, Hero.MyHero.Guid, 0u, "");
    }
}

public class GuildTests : IDisposable
{
    /// <summary>
    /// The apply list is cleared because the five-application limit counts it, and applications
    /// left from another test would count too.
    /// </summary>
    public GuildTests() { Client.EnterWorld(); PvpNet.LeaveGuild(); Hero.MyHero.m_gangApplyList.Clear(); }

    public void Dispose() { Client.CloseAll(); PvpNet.LeaveGuild(); }

    static void OpenGuildList(params object[] guilds)
    {
        Client.Click("MainView/OnClickSocial");
        // For a guildless hero the social button opens the join form rather than the guild form.
        Client.Wait("GangJoinForm");
        int asked = Client.Count("CMSG_GANG_REQUEST_LIST");
        Client.Click("GangJoinForm/OnClickRefresh");
        Client.Sent("CMSG_GANG_REQUEST_LIST", asked);
        // The reply carries the list filter, a byte count of guilds and then each guild record.
        PvpNet.Receive(MSG_ID.MSG_GANG_BASEINFO_RESP, (uint)eGangListFilter.eTypeApply, (byte)guilds.Length, guilds);
    }

    [Fact]
    public void AGuildlessHeroPicksAGuildFromTheListAndAppliesToJoinItOrVisitsIt()
    {
        OpenGuildList(PvpNet.Gang(7, "Wolves", 3, "Ann", 10), PvpNet.Gang(8, "Bears", 5, "Bob", 20));
        string screen = Client.Screen();
        // The list reorders the guilds: Bears, sent second, lands in row 1000 and Wolves in 1001.
        // The level label follows the guild in the first row.
        Assert.Contains("GangGrid/1000/lbl_name: Bears", screen);
        Assert.Contains("GangGrid/1001/lbl_num: 10/50", screen);
        Assert.Contains("GangJoinForm/lbl_LV: Lv.5", screen);

        int applied = Client.Count("CMSG_GANG_ADD_REQUEST");
        Client.Click("GangJoinForm/OnClickJoinGang");
        Client.Sent("CMSG_GANG_ADD_REQUEST", applied);
        // With no row clicked, the application goes to the first row's guild, id 8. Its id ends
        // the packet as four little-endian bytes in hex.
        Assert.EndsWith("08000000", Client.Last("CMSG_GANG_ADD_REQUEST"));
        PvpNet.Receive(MSG_ID.MSG_GANG_ADDREQUEST_RESP, (uint)ErrorCode.ERR_SUCCESS, 8u);
        Assert.True(Client.Screen().Contains("Your application has been sent."), Client.Screen());
        // The success reply adds guild 8 to the hero's pending applications.
        Assert.True(Hero.MyHero.HasApplyGangId(8));

        // The visit button takes the hero into the map of the guild picked in the list, not of the first row.
        Client.Click("GangJoinForm/Scroll/GangGrid/1001");
        // Clicking row 1001 moves the selection to Wolves, and the visit below uses the selected
        // guild's id, 7.
        Client.Shows("GangJoinForm/lbl_name: Wolves");
        int visits = Client.Count("CMSG_GANG_ENTER_MAPINSTANCE");
        Client.Click("GangJoinForm/OnClickEnterMapInstance");
        try
        {
            Client.Sent("CMSG_GANG_ENTER_MAPINSTANCE", visits);
            Assert.Contains("gang=7 ", Client.Last("CMSG_GANG_ENTER_MAPINSTANCE"));
            // Both conditions must hold: the hero is in map 8 and the loading form has closed.
            Assert.True(Client.RunUntil(() => Hero.MyHero.mapInfo.id == 8 && !Client.IsOpen("LoadingForm"), 30), Client.Screen());
        }
        finally
        {
            // Placed in finally so the steward cleanup runs even after a failed assertion.
            GuildShopTests.LeaveSteward();
        }
    }

    [Fact]
    public void TheGuildListPutsGuildsWithRoomBeforeFullOnesAndSkipsEmptyOnes()
    {
        // "Full" has 50 members, its limit, and "Ghost" has none.
        object[] full = PvpNet.Gang(1, "Full", 9, "Al", 50), empty = PvpNet.Gang(3, "Ghost", 9, "Cy", 0);
        OpenGuildList(full, PvpNet.Gang(2, "Open", 2, "Bo", 10), empty, PvpNet.Gang(4, "Roomy", 2, "Di", 5));
        string screen = Client.Screen();
        Assert.Contains("GangGrid/1000/lbl_name: Open", screen);
        Assert.Contains("GangGrid/1001/lbl_name: Roomy", screen);
        Assert.Contains("GangGrid/1002/lbl_name: Full", screen);
        // A guild with zero members never appears in the list.
        Assert.DoesNotContain("Ghost", screen);
    }

    [Fact]
    public void ASixthApplicationIsRefusedWhileFiveArePending()
    {
        // Five success replies fill the pending list without any click on join.
        for (uint id = 1; id <= 5; id++) PvpNet.Receive(MSG_ID.MSG_GANG_ADDREQUEST_RESP, (uint)ErrorCode.ERR_SUCCESS, id);
        OpenGuildList(PvpNet.Gang(8, "Bears", 5, "Bob", 20));
        int applied = Client.Count("CMSG_GANG_ADD_REQUEST");
        Client.Click("GangJoinForm/OnClickJoinGang");
        Client.Frames(3);
        Assert.Contains("You can apply to at most 5 guilds at a time.", Client.Screen());
        // The refusal happens in the client: no application packet goes out.
        Assert.Equal(applied, Client.Count("CMSG_GANG_ADD_REQUEST"));
    }

    [Fact]
    public void ARefusedApplicationSaysHowLongToWait()
    {
        // 3 * 3600 + 25 * 60 is 12300 seconds, which the message splits into 3 h and 25 min.
        PvpNet.Receive(MSG_ID.MSG_GANG_ADDREQUEST_RESP, (uint)ErrorCode.ERR_GANG_REQ_TIME_ERR, 3u * 3600 + 25 * 60);
        Assert.Contains("You can apply again in 3 h 25 min.", Client.Screen());
    }

    [Fact]
    public void AMemberSeesItsGuildAndItsHallCountsMembersAgainstTheLevelLimit()
    {
        // Title 3 is not an officer, so the edit button stays hidden.
        PvpNet.JoinGuild(3, 3);
        Client.Click("MainView/OnClickSocial");
        Client.Wait("GangForm");
        Client.Frames(3);
        string screen = Client.Screen();
        Assert.Contains("GangForm/lblGangName: Wolves", screen);
        Assert.Contains("GangForm/lblValue1: Ann", screen);
        Assert.False(Client.Form<GangForm>("GangForm").btnEdit.activeSelf);

        Client.Click("SystemGangView/OnClickGangMemberView");
        Client.Wait("GangMemberForm");
        Client.Frames(3);
        screen = Client.Screen();
        // Two members against the limit of 50 at guild level 3.
        Assert.Contains("GangMemberForm/gangMemberNum: 2/50", screen);
        Assert.Contains("GangMemberForm/lblMaxNum: 2/2/50", screen);
        Assert.Contains("lblName: Ann", screen);
    }

    // module_config 122: five more member slots for 100 gold, up to 20.
    [Fact]
    public void AMemberBuysMoreMemberSlotsWithGold()
    {
        PvpNet.JoinGuild(2, 1);
        // With no gold the buy is refused before any prompt opens.
        Client.Money(CurrencyType.eGold, 0);
        Client.Click("MainView/OnClickSocial");
        Client.Click("SystemGangView/OnClickGangMemberView");
        Client.Wait("GangMemberForm");
        Client.Click("GangMemberForm/OnClickBuyNum");
        Assert.Contains("You cannot afford more member slots.", Client.Screen());
        Client.Money(CurrencyType.eGold, 100);
        Client.Click("GangMemberForm/OnClickBuyNum");
        Client.Wait("MessageBox");
        Assert.Contains("Buy more member slots for the guild?", Client.Screen());
        int buys = Client.Count("CMSG_GANG_BUY_EXT_NUM(");
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        // Only the confirm sends the buy packet.
        Client.Sent("CMSG_GANG_BUY_EXT_NUM(", buys);
    }

    [Fact]
    public void LeavingTheGuildSendsItsIdAndTakesTheGuildViewBackToTheList()
    {
        PvpNet.JoinGuild(2, 3);
        Client.Click("MainView/OnClickSocial");
        Client.Click("SystemGangView/OnClickGangMemberView");
        Client.Wait("GangMemberForm");
        Client.Click("GangMemberForm/OnClickExit");
        Client.Wait("MessageBox");
        int quits = Client.Count("CMSG_GANG_QUIT");
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Client.Sent("CMSG_GANG_QUIT", quits);
        // The success reply clears m_gang, and the social view goes back to the join form.
        PvpNet.Receive(MSG_ID.MSG_GANG_QUIT_RESP, (uint)ErrorCode.ERR_SUCCESS);
        Assert.Null(Hero.MyHero.m_gang);
        Client.Wait("GangJoinForm");
        Assert.False(Client.IsOpen("GangForm"));
    }

    // The guild panel's quest-hall button: the hero enters the guild's map, which the server fills with the guild's
    // NPCs, and walks to the quest hall's master (npc 8197), whose dialog offers the guild quests to its members.
    [Fact]
    public void TheGuildPanelLeadsIntoTheGuildsMapToTheQuestHallMaster()
    {
        PvpNet.JoinGuild(3, 3);
        try
        {
            Client.Click("MainView/OnClickSocial");
            Client.Wait("GangForm");
            Client.Click("GangForm/OnClickFindNpc2");
            // The walk into the map and on to the master takes many frames, so the test waits for
            // the dialog instead of a fixed frame count.
            Assert.True(Client.RunUntil(() => Client.IsOpen("NpcView"), 30), "no quest hall master:\n" + Client.Screen());
            Assert.Equal(8u, Hero.MyHero.mapInfo.id);
            Client.Shows("NpcView/m_curNpcName: Quest Hall Master>>", "NpcView/gbBtnGuide/grideBtn/1000/lbl_name: Guild Quests");
            // The button's guild check: only a member of the guild whose map this is gets the board.
            PvpNet.JoinGuild(3, 3, id: 9);
            Client.Click("NpcView/gbBtnGuide/grideBtn/1000");
            Client.Frames(3);
            // The outsider's click leaves the quest board closed.
            Assert.False(Client.IsOpen("GangBuildQuestForm"));
        }
        finally
        {
            GuildShopTests.LeaveSteward();
        }
    }
}
