/*
 * Opens another player's menu from a chat line and checks what it offers and sends. That includes
 * the player's profile, the friend and blacklist requests, and flowers. MenuFromWhisper sets the
 * scene: a whisper from Ann makes her a recent contact, the friend tab picks her, and clicking her
 * chat line opens PlayerMenuForm. Profiles come from SC_CHARACTER_CHECK_OTHER_PLAYER_RESP packets
 * built here, followed by an equipment count and items.
 */
using Xunit;
using ZalleVik;

// The menu of another player, from a line of their chat, and their profile.
public class OtherPlayerTests
{
    /// <summary>
    /// Ann's guid is player 511, which the recent contacts and the requests use.
    /// </summary>
    static readonly ulong Ann = ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, 511);

    // The friend tab with a whisper from Ann, a stranger, picked among the recent contacts; her line clicked.
    static PlayerMenuForm MenuFromWhisper()
    {
        Client.EnterWorld();
        Packets.Receive(GAME_OPCODE.SMSG_CHAT_MESSAGE, (byte)ChatDef.MessageType.tWhisper, "Ann", Ann, "Hi there", Hero.MyHero.Guid, 0u, 1u, 30u);
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SOCIAL);
        Client.Click("SocialForm/OnClickNewFriendTog");
        FriendForm friends = Client.Form<FriendForm>("FriendForm");
        // Picks Ann's recent-contact entry so that her whisper lines fill mainChatMsgGrid.
        friends.lastGrid.SelectItemSlotWithData(Hero.MyHero.m_Social.GetRecentContactItem(511), true);
        Client.Frames(5);
        Client.Shows("mainChatMsgGrid/1000/msg: Hi there");
        Client.Click("FriendForm/mainChatMsgGrid/1000");
        return Client.Form<PlayerMenuForm>("PlayerMenuForm");
    }

    [Fact]
    public void AChatLineOpensTheSendersMenuAndTheirProfile()
    {
        MenuFromWhisper();
        Client.Shows("PlayerMenuForm/lblName: Ann");
        int mark = Client.Mark();
        Client.Click("PlayerMenuForm/OnClickPlayerInfo");
        // The profile request carries Ann's id.
        Assert.Contains("bytes: ff010000", Client.Since(mark, (int)Command.CS_CHARACTER_CHECK_OTHER_PLAYER));
        System.Collections.Generic.List<object> f = new System.Collections.Generic.List<object>
        {
            true, 511u, 1u, "Ann", 30u, 0u, "Wolves", 2u, 0u, 0u, 0f, 0u, 0u
        };
        for (int i = 0; i < 7; i++) f.Add(0u);
        // 15 ints with 120 first, and then 4321, which shows as Power 4321.
        for (int i = 0; i < 15; i++) f.Add(i == 0 ? 120 : 0);
        f.Add(4321);
        NetPacket p = Packets.Make(Command.SC_CHARACTER_CHECK_OTHER_PLAYER_RESP, f.ToArray());
        // An equipment count of 2, then one item record for each gear slot.
        p.Write(2);
        Items.Write(p, 71, 9610001, 0, 1, 0);
        Items.Write(p, 72, 9610002, 1, 1, 0);
        Client.Receive(p);
        Client.Shows("TargetPlayerForm/lbl_character_name: Ann", "TargetPlayerForm/lbl_character_level: Lv 30",
            "TargetPlayerForm/lbl_mGang: Wolves", "TargetPlayerForm/lbl_character_fight: Power 4321",
            "m_equipSlotGrid/1000/itemDisObj/m_lblName: Iron Sword", "m_equipSlotGrid/1001/itemDisObj/m_lblName: Storm Blade");
        Client.Click("TargetPlayerForm/OnClickClose");

        // A second profile, of a player with no gear, shows none of Ann's.
        f[1] = 512u;
        f[3] = "Bob";
        p = Packets.Make(Command.SC_CHARACTER_CHECK_OTHER_PLAYER_RESP, f.ToArray());
        p.Write(0);
        Client.Receive(p);
        Client.Shows("TargetPlayerForm/lbl_character_name: Bob");
        // No item name is left over from Ann's profile.
        Assert.DoesNotContain("m_lblName", Client.Screen());
        Client.Click("TargetPlayerForm/OnClickClose");
        Client.Click("SocialForm/OnClickClose");
    }

    [Fact]
    public void TheMenuOffersWhatFitsAStrangerAndSendsFriendOrBlacklist()
    {
        PlayerMenuForm menu = MenuFromWhisper();
        System.Func<PlayerMenuForm.ButtonType, bool> shown = b => menu.buttons[(int)b].activeSelf;
        Assert.True(shown(PlayerMenuForm.ButtonType.Button_Add_Friend));
        Assert.True(shown(PlayerMenuForm.ButtonType.Button_Add_Ingore));
        Assert.False(shown(PlayerMenuForm.ButtonType.Button_CancelIngore));
        // Which team button shows depends on whether the hero is in a team.
        Assert.Equal(Hero.MyHero.m_Team == null, shown(PlayerMenuForm.ButtonType.Button_Apply_Team));
        Assert.Equal(Hero.MyHero.m_Team != null, shown(PlayerMenuForm.ButtonType.Button_Invite_Team));
        int mark = Client.Mark();
        Client.Click("PlayerMenuForm/OnClickMenuIgnore");
        Assert.Contains("bytes: ff0100000a08000001", Client.Since(mark, (int)GAME_OPCODE.CMSG_SOCIAL_ADD));
        mark = Client.Mark();
        Client.Click("PlayerMenuForm/OnAddFriend");
        // The friend and blacklist requests differ only in their last byte.
        Assert.Contains("bytes: ff0100000a08000000", Client.Since(mark, (int)GAME_OPCODE.CMSG_SOCIAL_ADD));
        // Adding a friend closes the menu.
        Assert.False(Client.IsOpen("PlayerMenuForm"));
        Client.Click("SocialForm/OnClickClose");
    }

    [Fact]
    public void AProfileThatCannotBeHadSaysSo()
    {
        Client.EnterWorld();
        // A reply whose only field is false shows the not-found text and opens no profile.
        Packets.Receive((GAME_OPCODE)Command.SC_CHARACTER_CHECK_OTHER_PLAYER_RESP, false);
        Client.Shows("The player could not be found.");
        Assert.False(Client.IsOpen("TargetPlayerForm"));
    }

    [Fact]
    public void TheMenusFlowersCountUpAndDownAndGoOnlyFromTheBag()
    {
        MenuFromWhisper();
        Client.Click("PlayerMenuForm/OnClickMenuFollower");
        Client.Shows("SendFlowerQuest/hint: 1");
        Client.Click("SendFlowerQuest/m_btn_add");
        Client.Click("SendFlowerQuest/m_btn_add");
        Client.Click("SendFlowerQuest/m_btn_minus");
        // The count starts at 1, and two adds and one minus make it 2.
        Client.Shows("SendFlowerQuest/hint: 2");
        int sent = Client.Count("CMSG_GIFT(");
        Client.Click("SendFlowerQuest/OnSendFlower");
        // With no roses in the bag, nothing is sent.
        Assert.Equal(sent, Client.Count("CMSG_GIFT("));
        // Five roses (item_prototype 2002004) in the bag: the two go to Ann.
        Items.Bag(801, 2002004, 20, 5);
        Client.Click("SendFlowerQuest/OnSendFlower");
        Client.Sent("CMSG_GIFT(", sent);
        // The gift carries Ann's guid and the count 2 of the five roses.
        Assert.Contains(Packets.Hex(511, ObjectDef.TYPE_PLAYER) + "0000000002000000", Client.Last("CMSG_GIFT("));
        // Empties the bag so the roses do not carry into later tests.
        Items.Bag();
        Client.Click("SendFlowerQuest/OnPressClose");
        Client.Click("SocialForm/OnClickClose");
    }
}
