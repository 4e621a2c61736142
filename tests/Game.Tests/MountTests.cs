/*
 * Drives the mount view with fake server packets and UI clicks, then checks what it shows and what
 * it sends back. WriteMount builds the one mount record that both the mount list and the mount
 * update packets carry. GiveSteed and OpenSteed put a single mount, guid 501, into the hero's
 * list, open the view and select it, so most tests start from that state. Ride sets the hero's
 * riding field directly and is also called from the main view tests. Each test closes the view in
 * a finally block, so later tests start with no mount form open.
 */
using Xunit;
using ZalleVik;

// The mount view, opened from the main view: the server's mount list, riding and training.
public class MountTests
{
    // One mount record as HandleMountQueryResp and HandleMountMsgUpdate read it, after the owner.
    static void WriteMount(NetPacket p, uint guid, uint mountId, bool equipped, uint talent)
    {
        // The fields must come in the order the handlers read them: guid, prototype, equipped
        // flag, six zero words, talent, an empty string, then 32 zero words. A change here changes
        // both the query response and the update packet.
        p.Write(guid);
        p.Write(mountId);
        p.Write(equipped);
        for (int i = 0; i < 6; i++)
        {
            p.Write(0u);
        }
        p.Write(talent);
        p.Write(string.Empty);
        for (int i = 0; i < 32; i++)
        {
            p.Write(0u);
        }
    }

    internal static void GiveSteed(bool equipped)
    {
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_MOUNT_QUERY_RESP);
        p.Write(Hero.MyHero.Guid);
        // The number of records that follow; one record here.
        p.Write(1u);
        // Guid 501 is 0x1F5, written little-endian as f5010000, which the delete and wash tests
        // expect at the end of their requests.
        WriteMount(p, 501, 9700001, equipped, 1);
        Client.Receive(p);
    }

    internal static void Ride(int mountId)
    {
        // Writes the mount id into a hero field through a value update, and 0 takes the hero off
        // again. One frame runs so that views reacting to the field have redrawn before the caller
        // checks them.
        Client.Receive(Packets.Make(GAME_OPCODE.SMSG_VALUE_UPDATE, Hero.MyHero.Guid, (ushort)31, (byte)0, (byte)0, (byte)0, (byte)0x40, mountId));
        Client.Frames(1);
    }

    /// <summary>
    /// A response that holds only a result code, used for the equip and talent answers.
    /// </summary>
    static NetPacket Result(GAME_OPCODE opcode, uint result)
    {
        NetPacket p = NetPacket.CreateNetPacket(opcode);
        p.Write(result);
        return p;
    }

    // Presses a button of the mount page: the page method its UIButtonMessage names.
    static void Press(string button)
    {
        MountInfo page = Client.Form<MountInfo>("UIMountInfo");
        // Clicks the page method named by the button's UIButtonMessage, so the test follows the
        // button's own wiring rather than a fixed method name.
        Client.Click("UIMountInfo/" + page.transform.Find("buttons/" + button).GetComponent<UIButtonMessage>().functionName);
    }

    static MountInfo OpenSteed(bool equipped)
    {
        Client.EnterWorld();
        GiveSteed(equipped);
        Client.Click("MainView/OnClickMount");
        Client.Wait("UIMountInfo");
        // Row 1001 is the second grid entry. The assertion confirms it is the steed just given, so
        // the tests that follow act on that mount.
        Client.Click("UIMountInfo/gridMount/1001");
        Assert.Contains("UIMountInfo/lblMountName: Storm Steed", Client.Screen());
        return Client.Form<MountInfo>("UIMountInfo");
    }

    [Fact]
    public void TheOwnedSteedIsRiddenFromTheMountView()
    {
        OpenSteed(false);
        try
        {
            string screen = Client.Screen();
            Assert.Contains("UIMountInfo/lblMountEqupName: Resting", screen);
            Assert.Contains("A grey steed that outruns the wind.", screen);
            Assert.Contains("buttons/btn2/Label: Ride", screen);
            Press("btn2");
            // The equip request is not sent at once on the click, so the test polls the server log
            // until it appears or the wait runs out.
            Assert.True(Client.RunUntil(() => Client.ServerLog.Contains("CMSG_MOUNT_EQUIP"), 10), Client.ServerLog);

            Client.Hint(true);
            Client.Receive(Result(GAME_OPCODE.SMSG_MOUNT_EQUIP_RESP, 1));
            Assert.Equal("You mount up.", Client.Hint());
            // The page shows Riding and Dismount only once this update marks mount 501 as
            // equipped. The equip response alone only raises the hint, and three frames let the
            // page redraw.
            NetPacket update = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_MOUNT_MSG_UPDATE);
            update.Write(Hero.MyHero.Guid);
            WriteMount(update, 501, 9700001, true, 1);
            Client.Receive(update);
            Client.Frames(3);
            screen = Client.Screen();
            Assert.Contains("UIMountInfo/lblMountEqupName: Riding", screen);
            Assert.Contains("buttons/btn2/Label: Dismount", screen);
            Press("btn2");
            Assert.True(Client.RunUntil(() => Client.ServerLog.Contains("CMSG_MOUNT_UNLOAD"), 10), Client.ServerLog);
        }
        finally
        {
            Client.Click("MountView/OnClickClose");
        }
        // Checked after the finally block, so it also shows that the close button shuts the view.
        Assert.False(Client.IsOpen("MountView"));
    }

    [Fact]
    public void TheClickedMountShowsItsRowsAndIsTheOneDeleted()
    {
        OpenSteed(false);
        try
        {
            string screen = Client.Screen();
            Assert.Contains("gridInfo/1000/a: Speed", screen);
            Assert.Contains("gridInfo/1000/b: 10%", screen);
            Assert.Contains("gridInfo/1000/c: 12%", screen);
            Client.Click("MountView/OnClickMountDel");
            Client.Wait("MessageBox");
            Assert.Contains("Release this mount?", Client.Screen());
            int sent = Client.Count("CMSG_MOUNT_DEL");
            Client.Click("MessageBox/ButtonPanel/btn_confirm");
            Client.Sent("CMSG_MOUNT_DEL", sent);
            // The delete names the selected mount: 501 in little-endian order.
            Assert.EndsWith("f5010000", Client.Last("CMSG_MOUNT_DEL"));
        }
        finally
        {
            Client.CloseAll();
        }
    }

    // A wash costs 50 of currency 3: short of it, the exchange window offers the rest; with it, the picked
    // mount's wash is sent.
    [Fact]
    public void AMountWashShortOfItsPriceOpensTheExchangeElseIsSent()
    {
        OpenSteed(false);
        try
        {
            // The buy window below asks for 30, which is 50 less these 20. The 30 of eGold set
            // next therefore does not count toward the price.
            Client.Money(CurrencyType.eBindGold, 20);
            Client.Money(CurrencyType.eGold, 30);
            Client.Click("MountView/OnClickPetWash");
            Client.Shows("input BuyWnd/BuyNUM: \"30\"");
            // Pops the exchange window so that the second click reaches the mount view again.
            MainUILayer.Instance.PopForm();
            Client.Money(CurrencyType.eBindGold, 50);
            Client.Click("MountView/OnClickPetWash");
            Assert.EndsWith("f5010000", Client.Last("CMSG_MOUNT_WASH_ATTR("));
        }
        finally
        {
            // Sets both balances back to zero so that later tests do not start with this money.
            Client.Money(CurrencyType.eBindGold, 0);
            Client.Money(CurrencyType.eGold, 0);
            Client.CloseAll();
        }
    }

    // The hatch tab lists the mount eggs (item_egg) whose mount the hero lacks and what hatching takes; short
    // of it, the item guide opens; else the egg's slot is sent, and the mount hatched is shown.
    [Fact]
    public void TheHatchTabHatchesAMountEggAndShowsTheMount()
    {
        Client.EnterWorld();
        // Only the egg is in the bag and no essence, so the hatch need reads 0/1 and the first
        // click opens the item guide instead of sending anything.
        Items.Bag(903, 9710002, 20, 1);
        Client.Click("MainView/OnClickMount");
        Client.Wait("UIMountInfo");
        try
        {
            Client.Click("MountView/OnClickMountHath");
            Client.Frames(2);
            Client.Shows("UIPetHatch/gridEgg/1000/m_lblName: Ash Mare Egg", "UIPetHatch/gridHatchNeed/1000/m_lblName: Essence",
                "UIPetHatch/gridHatchNeed/1000/m_lblNumber: 0/1");
            int sent = Client.Count("CMSG_EGG_INCUBATE_MUTI(");
            Client.Click("UIPetHatch/OnClickHatchEgg");
            Assert.True(Client.IsOpen("ItemGuideView"));
            Assert.Equal(sent, Client.Count("CMSG_EGG_INCUBATE_MUTI("));
            MainUILayer.Instance.PopForm();
            // The second item supplies the essence, so the same click now sends the hatch request.
            Items.Bag(903, 9710002, 20, 1, 904, 10218005, 21, 1);
            Client.Click("UIPetHatch/OnClickHatchEgg");
            // The request ends with the words 1, 0 and 20. The last is 0x14, the 20 that both
            // Items.Bag calls give the egg.
            Assert.EndsWith("01000000" + "00000000" + "14000000", Client.Last("CMSG_EGG_INCUBATE_MUTI("));
            // The server's answer carries result 1 and the hatched prototype 9700002, which the
            // page shows once its effect ends.
            Packets.Receive(GAME_OPCODE.SMSG_EGG_INCUBATE_MUTI_RESP, 1u, 9700002u);
            // The hatch effect plays before the mount is shown.
            UIPetHatch hatch = Client.Form<UIPetHatch>("UIPetHatch");
            Assert.True(hatch.gbSfxNewMount.activeSelf);
            Assert.DoesNotContain("lblMountName: Ash Mare", Client.Screen());
            Assert.True(Client.RunUntil(() => Client.Screen().Contains("UIPetHatch/gbUIPetModel/lblMountName: Ash Mare"), 10));
            Assert.False(hatch.gbSfxNewMount.activeSelf);
        }
        finally
        {
            Client.CloseAll();
        }
    }

    [Fact]
    public void ALockedMountOffersHatchingAndTheTopTalentOnlyRiding()
    {
        Client.EnterWorld();
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_MOUNT_QUERY_RESP);
        p.Write(Hero.MyHero.Guid);
        p.Write(1u);
        // Talent 4 is the value this test expects to produce the top-talent text when row 1001 is
        // picked.
        WriteMount(p, 501, 9700001, false, 4);
        Client.Receive(p);
        Client.Click("MainView/OnClickMount");
        Client.Wait("UIMountInfo");
        try
        {
            // Row 1000 is a mount the hero does not own, so the page offers only Hatch. The owned
            // mount at top talent offers only Ride.
            Client.Click("UIMountInfo/gridMount/1000");
            Assert.Contains("UIMountInfo/lblMountName: Ash Mare", Client.Screen());
            Assert.Contains("buttons/btn1/Label: Hatch", Client.Screen());
            Assert.DoesNotContain("buttons/btn2/Label", Client.Screen());
            Client.Click("UIMountInfo/gridMount/1001");
            Assert.Contains("This mount has reached its top talent.", Client.Screen());
            Assert.Contains("buttons/btn1/Label: Ride", Client.Screen());
            Assert.DoesNotContain("buttons/btn2/Label", Client.Screen());
        }
        finally
        {
            Client.Click("MountView/OnClickClose");
        }
    }

    [Fact]
    public void TalentTrainingAnswersAndAnotherPlayersMountUpdateIsIgnored()
    {
        OpenSteed(false);
        try
        {
            NetPacket other = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_MOUNT_MSG_UPDATE);
            // The owner guid is one above the hero's, so the record belongs to another player and
            // mount 777 must not join the hero's list.
            other.Write(Hero.MyHero.Guid + 1);
            WriteMount(other, 777, 9700002, true, 1);
            Client.Receive(other);
            Assert.False(Hero.MyHero.m_lstMountStruct.ContainsKey(777));

            Client.Hint(true);
            Client.Receive(Result(GAME_OPCODE.SMSG_MOUNT_ADD_TALENT_RESP, 1));
            Assert.Equal("The talent has risen.", Client.Hint(true));
            // Result 3 gives the failure hint, where result 1 gave the success hint.
            Client.Receive(Result(GAME_OPCODE.SMSG_MOUNT_ADD_TALENT_RESP, 3));
            Assert.Equal("The talent did not rise.", Client.Hint(true));

            // Deleting 501, the only mount given, leaves the hero's mount list empty.
            NetPacket gone = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_MOUNT_DEL_MOUNT_RESP);
            gone.Write(501u);
            Client.Receive(gone);
            Assert.Empty(Hero.MyHero.m_lstMountStruct);
        }
        finally
        {
            Client.Click("MountView/OnClickClose");
        }
    }
}
