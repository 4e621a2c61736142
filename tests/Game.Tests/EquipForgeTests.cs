/*
 * Runs the forge, strengthening transfer and breakdown windows with bag items and balances set by
 * each test. Each test checks the counts and prices shown, the request sent, and what the client
 * shows for the server's reply. Every test calls Items.World, fills the bag with Items.Bag in
 * groups of four values (the fourth is the count), and closes all forms in finally, so a failed
 * assertion leaves no window open for the next test. The forge accepts one make per second, which
 * is why 31 frames pass between makes.
 */
using Xunit;
using ZalleVik;

// Forging gear from a blueprint (the forge tab of the equipment view) and breaking gear down.
public class EquipForgeTests
{
    const uint Stone = 9630001, StormBlade = 9610002, InheritStone = 10231004;

    [Fact]
    public void ForgingFromABlueprintSendsItAndShowsWhatWasMade()
    {
        Items.World();
        Client.Money(CurrencyType.eSilver, 1000);
        Items.Bag(904, Stone, 20, 5);
        Client.Click("MainView/OnClickEquip");
        Client.Click("SystemEquipView/OnClickEquipMake");
        try
        {
            Client.Click("EquipMakeForm/blueprintGrid/1000");
            string screen = Client.Screen();
            Assert.Contains("EquipMakeForm/lblEquipName: Sword Blueprint", screen);
            // 5/3 is stones held over stones needed, and the blueprint also costs 200 silver, well
            // within the 1000 given.
            Assert.Contains("EquipMakeForm/gridNeedMate/1000/m_lblNumber: 5/3", screen);
            Assert.Contains("EquipMakeForm/needMoney: 200", screen);

            // A second click within the second is dropped.
            int sent = Client.Count("CMSG_ITEM_MAKE(");
            Client.Click("EquipMakeForm/OnClickMakeEquip");
            Client.Click("EquipMakeForm/OnClickMakeEquip");
            Assert.Equal(sent + 1, Client.Count("CMSG_ITEM_MAKE("));
            Assert.EndsWith("41189300" + "00" + "00", Client.Last("CMSG_ITEM_MAKE("));

            // The bag is set to what the forge leaves behind: 5 - 3 = 2 stones plus the made
            // sword.
            Items.Bag(904, Stone, 20, 2, 905, Items.Sword, 21, 1);
            NetPacket made = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_EQUIP_MAKE);
            made.Write(500u);
            made.Write(Items.Sword);
            // This 5 is what the tip shows as +5 demon score.
            made.Write(5u);
            made.Write(false);
            made.Write(21u);
            Client.Receive(made);
            // The tip window only opens some frames after the reply, so the test polls for it.
            Assert.True(Client.RunUntil(() => Client.IsOpen("GameTips"), 5), Client.Screen());
            screen = Client.Screen();
            Assert.Contains("You forged Iron Sword (+5 demon score).", screen);
            Assert.Contains("GameTips/lvlItemName: Iron Sword", screen);
        }
        finally
        {
            Client.CloseAll();
        }
    }

    // Stones short of the blueprint's are paid at their price (item miscvalue 10 each) in currency 3, which
    // the exchange window sells when short; the auto-sell toggles tick the qualities below the one ticked.
    [Fact]
    public void AForgeShortOfStonesPaysForThemAndSellsTheQualitiesTicked()
    {
        Items.World();
        Client.Money(CurrencyType.eSilver, 1000);
        Client.Money(CurrencyType.eBindGold, 0);
        Client.Money(CurrencyType.eGold, 20);
        Items.Bag(904, Stone, 20, 1);
        Client.Click("MainView/OnClickEquip");
        Client.Click("SystemEquipView/OnClickEquipMake");
        try
        {
            Client.Click("EquipMakeForm/blueprintGrid/1000");
            // Ticking quality 4 first raises a confirmation message.
            Client.Click("EquipMakeForm/autoSellQuality4");
            Assert.Contains("Also sell orange gear automatically?", Client.Message());
            // 31 frames pass before each make, so the one-second wait cannot drop the click.
            Client.Frames(31);
            Client.Click("EquipMakeForm/OnClickMakeEquip");
            // One stone held against three needed leaves 2 short at 10 each, so 20 is missing.
            // With no bind gold, the exchange window opens offering 20.
            Client.Shows("input BuyWnd/BuyNUM: \"20\"");
            // PopForm closes the exchange window so the forge can be clicked again.
            MainUILayer.Instance.PopForm();

            Client.Money(CurrencyType.eBindGold, 50);
            Client.Frames(31);
            Client.Click("EquipMakeForm/OnClickMakeEquip");
            // With 50 bind gold the missing 20 can be paid, so the client asks to spend it and
            // sends the make.
            Assert.Contains("Spend 20 diamonds on the missing materials and craft?", Client.Message());
            Assert.EndsWith("41189300" + "01" + "1f", Client.Last("CMSG_ITEM_MAKE("));
        }
        finally
        {
            for (int i = 0; i < 5; i++)
            {
                Client.Click("EquipMakeForm/autoSellQuality" + i);
            }
            // Both balances go back to zero before the forms close, so later tests see no gold
            // left over from this one.
            Client.Money(CurrencyType.eGold, 0);
            Client.Money(CurrencyType.eBindGold, 0);
            Client.CloseAll();
            // The forge's one-second wait between makes runs out.
            Client.Frames(31);
        }
    }

    // Strengthening moves from bag gear to the worn piece for the inherit stones of the source's level
    // (item_strength_config): refused while short, sent once the server may buy the rest.
    [Fact]
    public void InheritingAsksForTheInheritStonesOfTheSourcesLevel()
    {
        Items.World();
        Items.Bag(901, StormBlade, 2, 1, 902, Items.Sword, 20, 1, 903, InheritStone, 21, 1);
        NetPacket item = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_ITEM_UPDATE);
        item.Write(20u);
        // The update gives the sword at 20 a strengthening of 8, which the transfer panel shows as
        // +8.
        Items.Write(item, 902, Items.Sword, 20, 1, 8);
        Client.Receive(item);
        Client.Click("MainView/OnClickEquip");
        try
        {
            Client.Frames(2);
            Client.Click("EquipStrengthForm/OnClickInheritTip");
            Client.Shows("EquipStrengthForm/inheritDetailGrid/1000/m_lblStrenth: +8", "EquipStrengthForm/needGrid/1000/m_lblName: Inherit Stone",
                "EquipStrengthForm/needGrid/1000/m_lblNumber: 1/3");
            Client.Click("EquipStrengthForm/OnClickInheritConfirm");
            Assert.Equal("Not enough materials to transfer the strengthening.", Client.Hint(true));
            // Ticking this option lets the confirm step past the shortage, so the client asks to
            // confirm and sends the transfer.
            Client.Click("EquipStrengthForm/OnClickShowGouXuanObj1");
            Client.Click("EquipStrengthForm/OnClickInheritConfirm");
            Assert.Contains("Transfer the strengthening to this gear?", Client.Message());
            // The request ends with three little-endian words: 20, then 2 (the third values given
            // to Items.Bag for the sword and the Storm Blade), then 1.
            Assert.EndsWith("14000000" + "02000000" + "01000000", Client.Last("CMSG_ITEM_EQUIP_INHERIT("));
        }
        finally
        {
            Client.CloseAll();
        }
    }

    [Fact]
    public void BreakingDownAddsUpTheYieldOfWhatIsPicked()
    {
        Items.World();
        Items.Bag(906, StormBlade, 20, 1, 907, StormBlade, 21, 1, 908, Items.Sword, 22, 1);
        Client.Click("MainView/OnClickEquipResolve");
        try
        {
            Client.Frames(1);
            // Only purple gear or better is offered.
            Assert.DoesNotContain(Client.Screen().Split('\n'), l => l.Contains("EquipmentResolve/") && l.Contains("Iron Sword"));
            // Picking both Storm Blades adds up their yields: each gives 2-4 and 100-300, so
            // together the panel shows 4-8 and 200-600.
            Client.Click("EquipmentResolve/equipGrid/1000");
            Client.Click("EquipmentResolve/equipGrid/1001");
            string screen = Client.Screen();
            Assert.Contains("EquipmentResolve/getItemNum0: 4-8", screen);
            Assert.Contains("EquipmentResolve/getItemNum1: 200-600", screen);
            Client.Click("EquipmentResolve/OnClickResolve");
            // The split request ends with the count 2, then 20 and 21 (the two blades' third
            // Items.Bag values), all as little-endian words.
            Assert.EndsWith("02000000" + "14000000" + "15000000", Client.Last("CMSG_ITEM_SPLIT("));

            NetPacket done = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_ITEMSPLIT_RESP);
            done.Write(true);
            done.Write(6);
            done.Write(400);
            // The reply's 6 and 400 go straight into the message shown.
            Client.Receive(done);
            Assert.Contains("You got 6 essence and 400 silver.", Client.Screen());
        }
        finally
        {
            Client.CloseAll();
        }
    }
}
