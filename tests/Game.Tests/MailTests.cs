/*
 * Drives the mail tab of the social form with hand-built SMSG_MAIL packets and checks both what it
 * draws and the mail requests it sends. List and Content build the server's list and read replies
 * from loose fields, so each test states only the mail values it cares about. Open and Close
 * bracket every test, and Close also cancels any message box still up. Sent packets are checked by
 * taking Client.Mark before an action and then searching the log written since that mark.
 */
using Xunit;
using ZalleVik;

// The social form's mail tab.
public class MailTests
{
    const ushort Mail = (ushort)GAME_OPCODE.SMSG_MAIL;

    /// <summary>
    /// Each mail takes nine consecutive arguments, so the count is the argument count divided by
    /// nine: the 27 values at the sorting test give a count of 3.
    /// </summary>
    static void List(params object[] mails)
    {
        object[] fields = new object[mails.Length + 2];
        fields[0] = (int)MAIL_OPERATIONS.RQST_LIST;
        fields[1] = (uint)(mails.Length / 9);
        mails.CopyTo(fields, 2);
        Client.Receive(Packets.Make(Mail, fields));
    }

    // A mail's content as the server sends it on reading: one money attachment and, in the first
    // attachment slot, an item (its entry in the slot field, as the view reads it).
    static void Content(int id, string body, uint money, int item = 0)
    {
        // When the item argument is 0 the first slot carries -1 as its entry, the same as the
        // empty slots below. A positive item puts its entry there with a count of 2, and that 2 is
        // the number the item tests expect on screen.
        object[] head = { (int)MAIL_OPERATIONS.RECEIVE_MAIL, 0, id, 0, 0, 7u, "me", "Hello", body, item > 0 ? 1 : 0, money > 0 ? 1 : 0, 0u, 0u,
            money > 0 ? 1u : 0u, money, 0u, 0u, 0u, 0u, 1, item > 0 ? 5u : 0u, item > 0 ? item : -1, 0, item > 0 ? 2 : 0 };
        // Four more attachment slots of four fields each (16 values) follow the first slot, which
        // is part of head.
        object[] all = new object[head.Length + 16];
        head.CopyTo(all, 0);
        for (int i = head.Length; i < all.Length; i += 4)
        {
            // An empty slot is 0u, -1, 0, 0, matching the first slot's layout when no item is
            // given.
            all[i] = 0u; all[i + 1] = -1; all[i + 2] = 0; all[i + 3] = 0;
        }
        Client.Receive(Packets.Make(Mail, all));
    }

    static MailView Open()
    {
        Client.EnterWorld();
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SOCIAL);
        Client.Click("SocialForm/OnClickMailTog");
        // Only the mail tab click is needed to show MailView, and opening it sends the list
        // request that the first test looks for.
        return Client.Form<MailView>("MailView");
    }

    static void Close()
    {
        // A confirm box left by a test, such as the delete prompt, is cancelled before the form
        // closes.
        if (Client.IsOpen("MessageBox")) Client.Click("MessageBox/ButtonPanel/btn_cancel");
        Client.Click("SocialForm/OnClickClose");
    }

    [Fact]
    public void TheMailTabListsMailShowsItAndTakesItsMoneyOnce()
    {
        Client.EnterWorld();
        // The mark is taken before Open so the list request sent on opening the tab falls inside
        // Since.
        int mark = Client.Mark();
        Open();
        Assert.Contains("bytes: 0000000001000000", Client.Since(mark, Mail));
        // A single mail, id 42, with only the seventh flag set. The read request that follows is
        // checked for in the log.
        List(42, 0, "Ann", "Hello", 0, 0, 1, 0u, 0u);
        Assert.Contains("bytes: 01000000010000002a000000", Client.Since(mark, Mail));
        Content(42, "Some gold for you", 500u);
        string screen = Client.Screen();
        Assert.Contains("MailGrid/1000/lblMailName: Hello", screen);
        Assert.Contains("lblSenderName: From: Ann", screen);
        Assert.Contains("lblGetMailContent: Some gold for you", screen);
        Assert.Contains("GridAttachGet/1000/m_lblNumber: 500", screen);

        mark = Client.Mark();
        Client.Click("MailView/OnClickGetReward");
        // The second click comes before any server reply, and the single-line assert shows it
        // sends nothing more. Ten frames give any delayed send time to appear.
        Client.Click("MailView/OnClickGetReward");
        Client.Frames(10);
        Assert.Single(Client.Since(mark, Mail).Trim().Split('\n'));
        Assert.Contains("bytes: 07000000010000002a000000", Client.Since(mark, Mail));
        // The server's money reply for mail 42 removes the money cell and resets the hero's wait
        // marker to -1.
        Client.Receive(Packets.Make(Mail, (int)MAIL_OPERATIONS.RECEIVE_MAIL_MONEY, 0, 42u, 1u));
        Client.Frames(2);
        Assert.DoesNotContain("GridAttachGet/1000", Client.Screen());
        Assert.Equal(-1, Hero.MyHero.waitMailProcessMoney);
        Close();
    }

    [Fact]
    public void MailWithSomethingToTakeComesFirstThenTheNewest()
    {
        Open();
        // Gift is the only mail with the seventh field set, and its last field (50) is the
        // smallest of the three. It still sorts first, and then New (200) comes before Old (100).
        List(1, 0, "Ann", "Old", 1, 0, 0, 0u, 100u, 2, 0, "Bob", "New", 1, 0, 0, 0u, 200u, 3, 0, "Cy", "Gift", 1, 0, 1, 0u, 50u);
        string screen = Client.Screen();
        int gift = screen.IndexOf("MailGrid/1000/lblMailName: Gift");
        int newer = screen.IndexOf("MailGrid/1001/lblMailName: New");
        int old = screen.IndexOf("MailGrid/1002/lblMailName: Old");
        Assert.True(gift >= 0 && newer > gift && old > newer, screen);
        Close();
    }

    [Fact]
    public void DeletingAMailAsksFirstAndTheAnswerRefreshesTheList()
    {
        Open();
        List(43, 0, "Ann", "Hello", 1, 0, 0, 0u, 0u);
        Content(43, "Read me", 0u);
        Client.Click("MailView/OnClickDelMail");
        Assert.Contains("Delete the mail?", Client.Screen());
        int mark = Client.Mark();
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Assert.Contains("bytes: 06000000010000002b00000000", Client.Since(mark, Mail));
        mark = Client.Mark();
        // Result 2601 shows the attachments tip and sends the same list request the tab sends on
        // opening, so the list refreshes even though the delete was refused.
        Client.Receive(Packets.Make(Mail, (int)MAIL_OPERATIONS.DELETE_MAIL, 2601));
        Assert.Contains("Take the attachments before deleting the mail.", Client.Screen());
        Assert.Contains("bytes: 0000000001000000", Client.Since(mark, Mail));
        // After the refresh no mail is picked, so a second delete shows a tip and not the confirm
        // box.
        Client.Click("MailView/OnClickDelMail");
        Assert.Contains("tip: Pick one first.", Client.Shown());
        Close();
    }

    [Fact]
    public void SendingGoesToAPickedFriendWithAShortSubjectAndShowsTheServersRefusal()
    {
        Client.EnterWorld();
        // Puts Ann (id 501) into the contact list so that she shows in the mail view's friend
        // grid.
        Packets.Receive(GAME_OPCODE.SMSG_SOCIAL_LIST, (ushort)1, (byte)SocialType.eSocialType_Contact, 501u, "Ann", 30u, 1u, 0u, 0u, "", 0u, 0u, 0u, true, 0u, (byte)0);
        MailView view = Open();
        Client.Click("MailView/OnClickSendMailMenu");
        int mark = Client.Mark();
        Client.Click("MailView/OnClickSendMail");
        Client.Shows("Please enter the receiver.");
        Client.Click("MailView/toggleFriend");
        Client.Click("MailView/OnClickFriendTog");
        Client.Click("MailView/GBFriend/FriendGrid/1000");
        Client.Shows("MailView/lblSendToUser: Ann");
        // "Ten chars!" has ten characters, one more than the subject allows.
        Client.Type("MailView/MaiHeadInput2", "Ten chars!");
        Client.Click("MailView/OnClickSendMail");
        Client.Shows("The subject must be 1 to 9 characters.");
        Client.Type("MailView/MaiHeadInput2", "Hi");
        Client.Type("MailView/MaiHeadInput3", "See you");
        Client.Click("MailView/OnClickSendMail");
        Assert.Contains("bytes: 02000000", Client.Since(mark, Mail));
        // Each string is preceded by a two-byte length, 2 for "Hi" and 7 for "See you".
        Assert.Contains("0200" + Packets.Hex("Hi") + "0700" + Packets.Hex("See you"), Client.Since(mark, Mail));
        // The two sends refused earlier add no packets, so exactly one send request lies after the
        // mark.
        Assert.Single(Client.Since(mark, Mail).Trim().Split('\n'));
        Assert.Equal("", view.lblSendToUser.text);
        // Result 310 is answered with the no-such-player text.
        Client.Receive(Packets.Make(Mail, (int)MAIL_OPERATIONS.SEND_MAIL, 310));
        Client.Shows("There is no player of that name.");
        Close();
    }

    [Fact]
    public void AMailThatCannotBeReadSaysSo()
    {
        Open();
        // A read reply whose second field is 1 and that carries nothing else only shows the error
        // text.
        Client.Receive(Packets.Make(Mail, (int)MAIL_OPERATIONS.RECEIVE_MAIL, 1));
        Assert.Contains("The mail could not be read.", Client.Screen());
        Close();
    }

    [Fact]
    public void AnItemIsTakenWithAllAttachmentsAndTheReplyEmptiesTheMail()
    {
        Open();
        List(44, 0, "Ann", "Potions", 0, 1, 0, 0u, 0u);
        // The item's entry shows as Forge Stone and the count 2 comes from Content.
        Content(44, "Two for you", 0u, 9630001);
        Client.Shows("GridAttachGet/1000/m_lblName: Forge Stone", "GridAttachGet/1000/m_lblNumber: 2");
        int mark = Client.Mark();
        Client.Click("MailView/OnClickGetReward");
        Assert.Contains("bytes: 0d000000010000002c000000", Client.Since(mark, Mail));
        // The reply with 0 then 1 empties the attachment grid and resets the item wait marker to
        // -1.
        Client.Receive(Packets.Make(Mail, (int)MAIL_OPERATIONS.RECEIVE_MAIL_ATTACH_ALL, 0, 1));
        Client.Frames(2);
        Assert.DoesNotContain("GridAttachGet/1000", Client.Screen());
        Assert.Equal(-1, Hero.MyHero.waitMailProcessItem);
        Close();
    }

    [Fact]
    public void TakeAllReadsEveryMailThatStillHoldsMoneyOrAnItem()
    {
        Open();
        List(46, 0, "Ann", "Both", 0, 1, 1, 0u, 200u, 47, 0, "Bob", "Gold", 0, 0, 1, 0u, 100u);
        Content(46, "Gold and a stone", 300u, 9630001);
        Client.Click("MailView/OnClickGetReward");
        // Mail 46's money is taken, while its attachment reply carries 502 and not the 0 of the
        // single-item test.
        Client.Receive(Packets.Make(Mail, (int)MAIL_OPERATIONS.RECEIVE_MAIL_MONEY, 0, 46u, 1u));
        Client.Receive(Packets.Make(Mail, (int)MAIL_OPERATIONS.RECEIVE_MAIL_ATTACH_ALL, 502, 0));
        Client.Frames(2);
        int mark = Client.Mark();
        Client.Click("MailView/OnClickGetAllMail");
        // The read for mail 47 may come some frames after the click, so the run continues until it
        // is logged, bounded by 5. Only then are both reads checked.
        Client.RunUntil(() => Client.ServerLog.Substring(mark).Contains("0100000001000000" + Packets.Hex(47)), 5);
        Assert.Contains("0100000001000000" + Packets.Hex(46), Client.Since(mark, Mail));
        Assert.Contains("0100000001000000" + Packets.Hex(47), Client.Since(mark, Mail));
        Close();
    }

    [Fact]
    public void MoneyAndAnItemShowSideBySideInTheAttachments()
    {
        Open();
        List(45, 0, "Ann", "Both", 0, 1, 1, 0u, 0u);
        Content(45, "Gold and a stone", 300u, 9630001);
        // Money takes the first cell and the item the second, so both show at once.
        Client.Shows("GridAttachGet/1000/m_lblNumber: 300", "GridAttachGet/1001/m_lblName: Forge Stone", "GridAttachGet/1001/m_lblNumber: 2");
        Close();
    }
}
