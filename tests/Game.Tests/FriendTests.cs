/*
 * Feeds social and gift packets into the client and checks the social form, its friend tab and the
 * popups that open from it. Player builds one player record in the field order the social packets
 * use. Join flattens such records, together with a count prefix and group entries, into one
 * argument list for Packets.Receive. Most tests load a friend list and then call OpenFriends.
 * Outgoing bytes are read with Client.Mark and Client.Since, so only packets sent after the mark
 * count. Each test closes the social form it opened.
 */
using Xunit;
using ZalleVik;

// Friends, groups, requests and gifts.
public class FriendTests
{
    // One player as the social packets carry it.
    static object[] Player(SocialType type, uint guid, string name, uint group, bool online)
    {
        // Only the type, guid, name, group and online flag vary. The level 30 and the intimacy 12
        // are fixed, which is why the tip shows level 30 and the form shows Intimacy 12.
        return new object[] { (byte)type, guid, name, 30u, 1u, 0u, 1000u, "", 0u, group, 12u, online, 0u };
    }

    /// <summary>
    /// Concatenates the parts in order, so the count prefix, the players and the group entries come
    /// out as one flat packet body.
    /// </summary>
    static object[] Join(params object[][] parts)
    {
        System.Collections.Generic.List<object> all = new System.Collections.Generic.List<object>();
        foreach (object[] part in parts) all.AddRange(part);
        return all.ToArray();
    }

    /// <summary>
    /// Enters the world, pushes the social form once, and switches to the new-friend tab and then
    /// its normal sub-tab before returning the friend form.
    /// </summary>
    static FriendForm OpenFriends()
    {
        Client.EnterWorld();
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SOCIAL);
        Client.Click("SocialForm/OnClickNewFriendTog");
        Client.Click("FriendForm/OnClickNoramlTog");
        return Client.Form<FriendForm>("FriendForm");
    }

    [Fact]
    public void TheFriendTabShowsTheGroupsAndAPickedFriend()
    {
        Client.EnterWorld();
        // The packet holds three players, as the ushort 3 says, then the group list: a count byte
        // of 1 and group 7 named Guild. Bea's group 7 points at that group.
        Packets.Receive(GAME_OPCODE.SMSG_SOCIAL_LIST, Join(new object[] { (ushort)3 },
            Player(SocialType.eSocialType_Contact, 501, "Ann", 0, true),
            Player(SocialType.eSocialType_Contact, 502, "Bea", 7, false),
            Player(SocialType.eSocialType_Ignore, 503, "Zed", 0, true),
            new object[] { (byte)1, 7u, "Guild" }));
        OpenFriends();
        string screen = Client.Screen();
        // Friends shows online, total and a cap: Ann is the only contact in group 0 and is online.
        // Guild shows 0/1 because Bea is offline, the ignored Zed fills the Blacklist, and the
        // last row offers a new group.
        Assert.Contains("leftGrid/1000/lbl_name: Friends (1/1/100)", screen);
        Assert.Contains("leftGrid/1001/lbl_name: Guild (0/1)", screen);
        Assert.Contains("leftGrid/1002/lbl_name: Blacklist (1/1)", screen);
        Assert.Contains("leftGrid/1003/lbl_name: New group", screen);
        Assert.Contains("leftGrid/1000/grid/1000/lbl_name: Ann", screen);
        Assert.Contains("FriendForm/lbl_curPlayerName: Ann", screen);
        Assert.Contains("FriendForm/intimacylvl: Intimacy 12", screen);
        int mark = Client.Mark();
        Client.Click("FriendForm/OnClickShowAttr");
        // 501 in little-endian is f5 01 00 00, so asking for attributes sends the guid of the
        // picked friend, Ann.
        Assert.Contains("bytes: f5010000", Client.Since(mark, (int)GAME_OPCODE.CMSG_CHARACTER_OTHER_INFO));
        // Opening the Guild group collapses Friends and picks that group's first member, Bea.
        Client.Click("FriendForm/leftGrid/1001");
        screen = Client.Screen();
        Assert.Contains("leftGrid/1001/grid/1000/lbl_name: Bea", screen);
        Assert.DoesNotContain("leftGrid/1000/grid/1000", screen);
        Assert.Contains("FriendForm/lbl_curPlayerName: Bea", screen);
        Client.Click("SocialForm/OnClickClose");
    }

    [Fact]
    public void ARequestShowsOnTheMainViewAndAcceptingItAddsTheFriend()
    {
        Client.EnterWorld();
        // A single add notice for Cy turns on the main view's friend-request marker once two
        // frames have run.
        Packets.Receive(GAME_OPCODE.SMSG_SOCIAL_ADD_NOTIFY, Player(SocialType.eSocialType_Contact, 601, "Cy", 0, true));
        Client.Frames(2);
        Assert.True(Client.Form<MainView>("MainView")._mainRedInfo.gbFriendApplyHinBtn.activeSelf);
        Client.Click("MainView/OnClickShowFriendApplyView");
        string screen = Client.Screen();
        Assert.Contains("ApplyFriendForm/memGrid/1000/lbl_name: Cy", screen);
        Assert.Contains("ApplyFriendForm/lbl_tip: 1 players want to be your friend", screen);
        int mark = Client.Mark();
        Client.Click("ApplyFriendForm/OnClickAllAccept");
        // Accept-all sends CMSG_SOCIAL_ADD, whose payload starts with Cy's guid 601 (59 02 00 00).
        // It clears the list and the marker at once, before the server answers.
        Assert.Contains("bytes: 590200000a08000000", Client.Since(mark, (int)GAME_OPCODE.CMSG_SOCIAL_ADD));
        Assert.DoesNotContain("ApplyFriendForm/memGrid/1000", Client.Screen());
        Client.Frames(2);
        Assert.False(Client.Form<MainView>("MainView")._mainRedInfo.gbFriendApplyHinBtn.activeSelf);
        // Cy is added to m_Social only when the server's add reply with result 0 arrives.
        Packets.Receive(GAME_OPCODE.SMSG_SOCIAL_ADD_RESP, Join(new object[] { 0u }, Player(SocialType.eSocialType_Contact, 601, "Cy", 0, true)));
        Assert.NotNull(Hero.MyHero.m_Social.GetFriendItem(601));
        Client.Click("ApplyFriendForm/OnClickClose");
    }

    [Fact]
    public void TheRecommendListShowsFourAndAddsOnlyStrangers()
    {
        OpenFriends();
        int mark = Client.Mark();
        Client.Click("FriendForm/OnClickAddBtn");
        Assert.NotEmpty(Client.Since(mark, (int)GAME_OPCODE.CMSG_SOCIAL_FRIEND_RECOMMEND_LIST));
        // Five players arrive but only four are shown, so Gus at index 4 is dropped. Ann is
        // already a friend and gets no add button, while the stranger Dee does.
        Packets.Receive(GAME_OPCODE.SMSG_SOCIAL_FRIEND_RECOMMEND_LIST_RESP, (byte)5, 701u, "Dee", 20u, 1u, 501u, "Ann", 30u, 1u,
            703u, "Eve", 20u, 1u, 704u, "Fay", 20u, 1u, 705u, "Gus", 20u, 1u);
        FriendRecommandForm form = Client.Form<FriendRecommandForm>("FriendRecommandForm");
        string screen = Client.Screen();
        Assert.Contains("memGrid/1003/lbl_name: Fay", screen);
        Assert.DoesNotContain("Gus", screen);
        Assert.True(form.memGrid.GetChild(0).GetComponent<FriendRecommandSlot>().button.activeSelf);
        Assert.False(form.memGrid.GetChild(1).GetComponent<FriendRecommandSlot>().button.activeSelf);
        // A search with an empty name is refused locally with a prompt.
        Client.Click("FriendRecommandForm/OnClickSearchPlayer");
        Assert.Contains("Please enter a name.", Client.Screen());
        Client.Click("FriendRecommandForm/OnClickClose");
        Client.Click("SocialForm/OnClickClose");
    }

    [Fact]
    public void RefusedRequestsAndGiftsSayWhy()
    {
        Client.EnterWorld();
        // The reply holds only a result code and no player record, and the client maps that code
        // to the offline message.
        Packets.Receive(GAME_OPCODE.SMSG_SOCIAL_ADD_RESP, 400000475u);
        Assert.Contains("The player is offline.", Client.Screen());
        // Gift replies carry a child opcode followed by a return code.
        Packets.Receive(GAME_OPCODE.SMSG_GIFT, (int)FriendOpCodeChild.GiftSendGiftResp, (int)GiftDef.eSendGiftRetCode.RET_NUM_NOT_ENOUGH);
        Assert.Contains("You do not have enough to give.", Client.Screen());
    }

    [Fact]
    public void ANewGroupTakesAPickedFriendAndNeedsAName()
    {
        Client.EnterWorld();
        Packets.Receive(GAME_OPCODE.SMSG_SOCIAL_LIST, Join(new object[] { (ushort)1 }, Player(SocialType.eSocialType_Contact, 501, "Ann", 0, true), new object[] { (byte)0 }));
        OpenFriends();
        // The group count byte is 0, so the rows are Friends, Blacklist and New group, and cell
        // 1002 is the new-group row.
        Client.Click("FriendForm/leftGrid/1002");
        Client.Shows("FriendChangeGroupForm/memGrid/1000/lbl_name: Ann");
        Client.Click("FriendChangeGroupForm/memGrid/1000/OnClickCheck");
        Client.Shows("FriendChangeGroupForm/lbl_addCount: 1 picked");
        // Sending without a group name is refused before any packet goes out.
        Client.Click("FriendChangeGroupForm/OnClickSendMsg");
        Client.Shows("Please enter a group name.");
        int mark = Client.Mark();
        Client.Type("FriendChangeGroupForm/m_input_chat", "Pals");
        Client.Click("FriendChangeGroupForm/OnClickSendMsg");
        // The group-add payload holds the count of picked friends (1) followed by Ann's guid 501.
        Assert.Contains("01f5010000", Client.Since(mark, (int)GAME_OPCODE.CMSG_SOCIAL_GROUP_ADD));
        Assert.False(Client.IsOpen("FriendChangeGroupForm"));
        // The server confirms the add: group 9 named Pals with one member, 501. After two frames
        // Pals is listed first and Friends drops to 0/0/100.
        Packets.Receive(GAME_OPCODE.SMSG_SOCIAL_GROUP_OP, (byte)ChatSocialHandler.GroupOp.Add, 9u, "Pals", (byte)1, 501u);
        Client.Frames(2);
        Client.Shows("leftGrid/1000/lbl_name: Pals (1/1)", "leftGrid/1001/lbl_name: Friends (0/0/100)");
        Client.Click("SocialForm/OnClickClose");
    }

    [Fact]
    public void AFriendsTipShowsThePlayerAndMovesThemToAPickedGroup()
    {
        Client.EnterWorld();
        Packets.Receive(GAME_OPCODE.SMSG_SOCIAL_LIST, Join(new object[] { (ushort)1 }, Player(SocialType.eSocialType_Contact, 501, "Ann", 0, true),
            new object[] { (byte)1, 7u, "Guild" }));
        OpenFriends();
        Client.Click("FriendForm/leftGrid/1000/grid/1000/OnClickHeadTip");
        // The tip reads the same record: level 30, and the no-guild label because the player has
        // no guild.
        Client.Shows("FriendTip/lbl_name: Ann", "FriendTip/lbl_level: 30", "FriendTip/lbl_gangName: No guild");
        Client.Click("FriendTip/OnClickChangeGruop");
        Client.Shows("NewChangeFriendForm/itemGrid/1000/lbl_name: Guild");
        Client.Click("NewChangeFriendForm/OnClickSendMsg");
        // Sending before a group is picked is refused with a prompt.
        Client.Shows("Pick a group first.");
        int mark = Client.Mark();
        Client.Click("NewChangeFriendForm/itemGrid/1000/OnClickCheck");
        Client.Click("NewChangeFriendForm/OnClickSendMsg");
        // The change-group payload is the friend's guid 501 followed by the target group 7, both
        // as little-endian 32-bit values.
        Assert.Contains("bytes: f501000007000000", Client.Since(mark, (int)GAME_OPCODE.CMSG_SOCIAL_FRIEND_CHANGE_GROUP));
        Assert.False(Client.IsOpen("NewChangeFriendForm"));
        Client.Click("SocialForm/OnClickClose");
    }

    [Fact]
    public void NinetyNineFlowersFromAFriendPlayUntilTheyEnd()
    {
        Client.EnterWorld();
        // A notice that a gift of 99 flowers came from Bob shows a message and opens the flower
        // form.
        Packets.Receive(GAME_OPCODE.SMSG_GIFT, (int)FriendOpCodeChild.GiftRecvGiftClient, 0, "Bob", 99);
        Client.Shows("Bob sent you 99 flowers.");
        FlowerForm flowers = Client.Form<FlowerForm>("Flowers");
        // At 99 flowers only the small flower effect plays, and the big one stays stopped.
        Assert.False(flowers.m_MainFlowerSmall.isStopped);
        Assert.True(flowers.m_MainFlowerBig.isStopped);
        // Once the small effect has stopped, the form closes itself within two frames.
        flowers.m_MainFlowerSmall.Stop();
        Client.Frames(2);
        Assert.False(Client.IsOpen("Flowers"));
    }
}
