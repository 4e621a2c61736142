using Xunit;
using ZalleVik;

// What the item tests share: the hero's items as the server sends them.
static class Items
{
    public const uint Sword = 9610001, Potion = 9620001, Elixir = 9620002;

    // SMSG_ITEM_ARRANGE: the bag and bank sizes, then each item (ItemStorage.LoadItems); equipment
    // carries its block with the strengthen level (Item.LoadItemPacket).
    public static void Bag(params uint[] guidIdSlotCount)
    {
        BagOf(40, guidIdSlotCount);
    }

    public static void BagOf(uint capacity, params uint[] guidIdSlotCount)
    {
        NetPacket p = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_ITEMS_ARRANGE);
        p.Write(capacity);
        p.Write(0u);
        p.Write(guidIdSlotCount.Length / 4);
        for (int i = 0; i < guidIdSlotCount.Length; i += 4)
        {
            Write(p, guidIdSlotCount[i], guidIdSlotCount[i + 1], guidIdSlotCount[i + 2], guidIdSlotCount[i + 3], 0);
        }
        Client.Receive(p);
        Client.Frames(2);
    }

    // Gear may carry a name prefix (item_prefix), a soul and active attributes (Active: its source,
    // attribute and value), and the stars activated of those.
    public static void Write(NetPacket p, ulong guid, uint id, uint slot, uint count, uint strengthen, uint gem = 0,
        uint prefix = 0, uint stars = 0, byte soul = 0, params object[] active)
    {
        p.Write(guid);
        p.Write(id);
        p.Write(slot);
        p.Write(count);
        p.Write(0u);
        p.Write(0u);
        p.Write(0u);
        p.Write(ItemPrototype.GetEntry(id).quality);
        p.Write(0u);
        p.Write(0u);
        if (ItemPrototype.GetEntry(id).type == 30)
        {
            // A pocket-studio item (egg, soul) reads the gear block's part first: -1, no block.
            p.Write(uint.MaxValue);
            return;
        }
        if (ItemPrototype.GetEntry(id).type != 11)
        {
            return;
        }
        p.Write(2u);
        p.Write(0u);
        p.Write(strengthen);
        p.Write(stars);
        p.Write(0u);
        p.Write(0u);
        p.Write((byte)0);
        // Five random attributes, the six gem sockets (the first holds the gem), the colour.
        for (int i = 0; i < 12; i++)
        {
            p.Write(i == 5 ? gem : 0u);
        }
        p.Write((byte)0);
        p.Write(soul);
        p.Write(prefix);
        p.Write((byte)active.Length);
        Packets.Write(p, active);
        if (strengthen != 0)
        {
            p.Write(0u);
            p.Write(0u);
        }
    }

    // An active attribute of gear: its source (Item.SOURCE_TYPE), attribute, value and how near the
    // value is to its best (a percent).
    public static object[] Active(byte source, byte attribute, uint value, byte percent)
    {
        return new object[] { source, attribute, (byte)0, value, 0u, percent };
    }

    // In the world, with the map loaded (the loading form closes after the main view opens).
    public static void World()
    {
        Client.EnterWorld();
        Assert.True(Client.RunUntil(() => !Client.IsOpen("LoadingForm"), 20), Client.Screen());
    }
}

// The bag, opened from the main view; its items arrive as item packets.
public class BagTests
{
    const uint Healing = 9620003, Wing = 9690001, Scroll = 9650101, StormBlade = 9610002, DragonFang = 9610003, Ruby = 9680001;
    const string Slots = "NewInventoryView/goBagView/m_bagSlotGrid/";

    static void OpenBag()
    {
        Items.World();
        Client.Click("MainView/OnClickBagView");
        Items.Bag(901, Items.Sword, 20, 1, 902, Items.Potion, 21, 5, 903, Items.Elixir, 22, 1);
    }

    [Fact]
    public void TheBagShowsTheServersItemsAndAsksToSortThem()
    {
        OpenBag();
        string screen = Client.Screen();
        Assert.Contains("NewInventoryView/lbl_bag_capacity: Bag 3/40", screen);
        Assert.Contains(Slots + "1000/m_lblName: Iron Sword", screen);
        Assert.Contains(Slots + "1001/m_lblName: Red Potion", screen);
        Assert.Contains(Slots + "1001/m_lblNumber: 5", screen);
        Client.Click("NewInventoryView/OnClickArrange");
        Client.Frames(2);
        Assert.Contains("CMSG_ITEM_ARRANGE", Client.Last("CMSG_ITEM_ARRANGE("));
        Client.CloseAll();
    }

    // The main view's potion button opens the auto-medicine tab: the potions of the tables with the count
    // held, the life percent the server keeps (field 6, which the main view's auto-use sends back), and
    // the potion picked for auto-use is sent with that percent.
    [Fact]
    public void TheMedicineTabListsThePotionsAndSetsTheOnePicked()
    {
        Items.World();
        Items.Bag(902, Healing, 21, 4);
        Client.SelfValue(6, 35);
        Client.Click("MainView/OnClickMedicine");
        try
        {
            Client.Shows("MedicineBloodForm/medicineGrid/1000/itemName: Life Draught", "MedicineBloodForm/medicineGrid/1000/num: 4",
                "MedicineBloodForm/bloodPercentLbl: 35%", "MedicineBloodForm/bloodDesc: Drink a potion when life falls below 35%.");
            int sent = Client.Count("CMSG_MEDICINE_SETTING(");
            Client.Click("MedicineBloodForm/medicineGrid/1000/OnClickUse");
            Client.Sent("CMSG_MEDICINE_SETTING(", sent);
            Assert.EndsWith("23ca9200" + "23000000", Client.Last("CMSG_MEDICINE_SETTING("));
        }
        finally
        {
            Client.SelfValue(6, 0);
            Client.CloseAll();
        }
    }

    [Fact]
    public void UsingAnItemEquipsUsesOrRefusesByItsKind()
    {
        OpenBag();
        try
        {
            // Gear goes to the slot of its part: the weapon part is slot 2.
            Client.Click(Slots + "1000");
            Client.Click("GameTips/OnClickUse");
            Client.Frames(2);
            Assert.Contains("14000000" + "8503000000000000" + "01" + "02000000", Client.Last("CMSG_ITEM_EQUIP("));
            NetPacket swap = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_SWAP_ITEM_SLOT);
            swap.Write(901UL);
            swap.Write(20u);
            swap.Write(0UL);
            swap.Write(2u);
            Client.Receive(swap);
            Client.Frames(2);
            Assert.Contains("NewInventoryView/m_equipSlotGrid/1002/itemDisObj/m_lblName: Iron Sword", Client.Screen());
            Assert.Contains("Bag 2/40", Client.Screen());

            // An item above the hero's level is refused with a message.
            Client.Click(Slots + "1001");
            Assert.Contains("GameTips/lvlItemName: Elixir of Might", Client.Screen());
            int used = Client.Count("CMSG_ITEM_USE(");
            Client.Click("GameTips/OnClickUse");
            Assert.Contains("Your level is too low to use this.", Client.Screen());
            Assert.Equal(used, Client.Count("CMSG_ITEM_USE("));
            Client.Click("GameTips/OnClickClose");

            // A stack is used in a count the player picks, kept within the stack.
            Client.Click(Slots + "1000");
            Client.Click("GameTips/OnClickUse");
            Client.Type("BatchUseForm/input", "9");
            Assert.Contains("input BatchUseForm/input: \"5\"", Client.Screen());
            Client.Click("BatchUseForm/OnClickReduceNum");
            Client.Click("BatchUseForm/OnClickConfirm");
            Assert.Contains("1500000086030000000000000400000000", Client.Last("CMSG_ITEM_USE(").Replace(" ", ""));
            Assert.False(Client.IsOpen("GameTips"));
        }
        finally
        {
            Client.CloseAll();
        }
    }

    [Fact]
    public void ATapOnWornGearShowsItsTipThatTakesItOff()
    {
        Items.World();
        Client.Click("MainView/OnClickBagView");
        Items.Bag(901, Items.Sword, 2, 1, 902, Items.Potion, 21, 5);
        try
        {
            // The sword worn in the weapon slot (2) goes back to the first free bag slot (20).
            Client.Click("NewInventoryView/m_equipSlotGrid/1002");
            Client.Shows("GameTips/lvlItemName: Iron Sword", "GameTips/adornButton/Label: Take off");
            Client.Click("GameTips/OnClickUse");
            Assert.Contains("02000000" + "8503000000000000" + "00" + "14000000", Client.Last("CMSG_ITEM_EQUIP("));
            Assert.False(Client.IsOpen("GameTips"));

            // The server moves it: the weapon slot shows nothing, the bag the sword.
            Packets.Receive(Opcodes.SMSG_SWAP_ITEM_SLOT, 901UL, 2u, 0UL, 20u);
            Client.Frames(2);
            Client.Shows(Slots + "1000/m_lblName: Iron Sword");
            Assert.DoesNotContain("m_equipSlotGrid/1002/", Client.Screen());
        }
        finally
        {
            Client.CloseAll();
        }
    }

    [Fact]
    public void SellingPartOfAStackSendsThatCountAndKeepsTheRest()
    {
        OpenBag();
        try
        {
            // A look at the equipment tab first, and an item that comes in while the sale is picked,
            // leave the sale to confirm.
            Client.Click("NewInventoryView/OnClickEquipItem");
            Client.Click("NewInventoryView/OnClickDisAllItem");
            Client.Click("NewInventoryView/OnClickEnterSellView");
            Client.Click("NewInventoryView/goSellView/sell_rightGrid/1001/OnClickAddSell");
            Client.Type("SplitNumForm/input", "3");
            Client.Click("SplitNumForm/OnClickConfirm");
            NetPacket create = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_CREATE_OBJECT);
            Items.Write(create, ObjectDef.MAKE_GUID(6, 904), Items.Elixir, 23, 1, 0);
            Client.Receive(create);
            string screen = Client.Screen();
            Assert.Contains("goSellView/sell_centerGrid/1000/m_lblNumber: 3", screen);
            Assert.Contains("goSellView/sell_rightGrid/1001/m_lblName: Red Potion", screen);
            Assert.Contains("goSellView/sell_rightGrid/1001/m_lblNumber: 2", screen);
            Assert.Contains("goSellView/sell_rewardGird/1000/m_lblNumber: 15", screen);
            Client.Click("NewInventoryView/OnClickConfirmSell");
            Assert.EndsWith("01" + "15000000" + "03000000", Client.Last("CMSG_SELL_MUL_ITEM("));
            Client.Click("NewInventoryView/OnClickCloseSellView");
            Assert.DoesNotContain("sell_rewardGird", Client.Screen());
        }
        finally
        {
            Client.CloseAll();
        }
    }

    [Fact]
    public void PickedUpItemsAreListedAndANewSwordInTheBagIsOfferedToWear()
    {
        Items.World();
        Items.Bag();
        try
        {
            Packets.Receive(Opcodes.SMSG_PICKITEMNOTE, (byte)2, Items.Potion, 3u, Items.Elixir, 1u);
            Client.Shows("ShowItemForm/m_grid_items/1000/lbl_name: Red Potion", "ShowItemForm/m_grid_items/1000/lbl_count: 3",
                "ShowItemForm/m_grid_items/1001/lbl_name: Elixir of Might");
            Client.Click("ShowItemForm/OnClickClose");
            Assert.False(Client.IsOpen("ShowItemForm"));

            NetPacket create = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_CREATE_OBJECT);
            Items.Write(create, ObjectDef.MAKE_GUID(6, 905), Items.Sword, 20, 1, 0);
            Client.Receive(create);
            Client.Shows("NewEquipView/lblItemName: Iron Sword");
            int sent = Client.Count("CMSG_ITEM_EQUIP(");
            Client.Click("NewEquipView/OnClickUse");
            Client.Sent("CMSG_ITEM_EQUIP(", sent);
            Assert.False(Client.IsOpen("NewEquipView"));
        }
        finally
        {
            Client.CloseAll();
        }
    }

    [Fact]
    public void AFullBagOrAnItemErrorIsToldToThePlayer()
    {
        Items.World();
        Client.Click("MainView/OnClickBagView");
        Items.BagOf(2, 902, Items.Potion, 20, 1, 903, Items.Elixir, 21, 1);
        try
        {
            int sent = Client.Count("CMSG_ITEM_USE(");
            Client.Click(Slots + "1000");
            Client.Click("GameTips/OnClickUse");
            Assert.Contains("The bag is full.", Client.Screen());
            Assert.Equal(sent, Client.Count("CMSG_ITEM_USE("));

            NetPacket error = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_ITEM_RESP);
            error.Write(521u);
            error.Write(Items.Potion);
            error.Write(0u);
            Client.Receive(error);
            Assert.Contains("You cannot equip this item.", Client.Screen());
        }
        finally
        {
            Client.CloseAll();
        }
    }

    // The tips read the item's own tables: a wing's attributes, and the power they make, at its
    // strengthen level (item_wing), a gear's name prefix (item_prefix), a scroll's gifts (item_formula);
    // gear is compared with the worn piece of its part (the Storm Blade, with a Ruby), which a tip of
    // anything else does not show.
    [Fact]
    public void TheTipsShowAWingAtItsLevelAPrefixAndAScrollsGifts()
    {
        Items.World();
        Client.Click("MainView/OnClickBagView");
        Items.Bag(901, Wing, 20, 1, 902, Scroll, 21, 1, 903, Items.Sword, 22, 1, 904, StormBlade, 2, 1, 905, DragonFang, 23, 1, 906, Items.Potion, 24, 1);
        Update(901, Wing, 20, 2, 0);
        Update(903, Items.Sword, 22, 0, 1);
        Update(904, StormBlade, 2, 0, 0, Ruby);
        try
        {
            Client.Click(Slots + "1000");
            Client.Shows("GameTips/lvlItemName: Wings of Dawn", "GameTips/lblitembaseinfo3: +2", "GameTips/lblFight: 270",
                "GameTips/baseAttrGameObject/baseAttrGrid/1000/lblName: Physical Attack:",
                "GameTips/baseAttrGameObject/baseAttrGrid/1000/lblValue: 60", "GameTips/baseAttrGameObject/baseAttrGrid/1001/lblValue: 40");
            Client.Click("GameTips/OnClickClose");
            Client.Click(Slots + "1002");
            Client.Shows("GameTips/lvlItemName: Iron Sword", "GameTips/Prefix/lvlItemPrefixName: Keen",
                "GameTips/gbDiff/baseDiffGameObject/baseDiffGrid/1000/attName: Physical Attack : ",
                "GameTips/gbDiff/baseDiffGameObject/baseDiffGrid/1000/attNum: -20", "GameTips/gbDiff/gemDiffGameObject/gemDiffGrid/1000/attNum: -25");
            Client.Click("GameTips/OnClickClose");
            Client.Click(Slots + "1003");
            Client.Shows("GameTips/lvlItemName: Dragon Fang", "attrQualityName: Legendary");
            Client.Click("GameTips/OnClickClose");
            Client.Click(Slots + "1004");
            Client.Shows("GameTips/lvlItemName: Red Potion");
            Assert.DoesNotContain("Legendary", Client.Screen());
            Client.Click("GameTips/OnClickClose");
            Client.Click(Slots + "1001");
            Client.Shows("GameTips/boxDesGameObject/boxDesc: Opening it gives 1 of these at random:",
                "GameTips/boxDesGameObject/boxGrid/1000/m_lblName: Forge Stone", "GameTips/boxDesGameObject/boxGrid/1000/m_lblNumber: 5",
                "GameTips/boxDesGameObject/boxGrid/1001/m_lblName: Ruby");
            Assert.DoesNotContain("gbDiff", Client.Screen());
            Assert.DoesNotContain("baseAttrGrid", Client.Screen());
        }
        finally
        {
            Client.CloseAll();
        }
    }

    static void Update(ulong guid, uint id, uint slot, uint strengthen, uint prefix, uint gem = 0)
    {
        NetPacket item = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_ITEM_UPDATE);
        item.Write(slot);
        Items.Write(item, guid, id, slot, 1, strengthen, gem, prefix);
        Client.Receive(item);
        Client.Frames(2);
    }

    [Fact]
    public void AMoveFromASlotTheItemHasLeftIsIgnored()
    {
        Items.World();
        Client.Click("MainView/OnClickBagView");
        Items.Bag(902, Items.Potion, 21, 5);
        ItemStorage bag = Hero.MyHero.GetItemStorage();
        NetPacket stale = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_ITEM_CHANGE_SLOT);
        stale.Write(902UL);
        stale.Write(20u);
        stale.Write(25u);
        Client.Receive(stale);
        Assert.Equal(902UL, bag.GetItem(21).GetGuid());
        NetPacket move = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_ITEM_CHANGE_SLOT);
        move.Write(902UL);
        move.Write(21u);
        move.Write(25u);
        Client.Receive(move);
        Assert.Null(bag.GetItem(21));
        Assert.Equal(25u, bag.GetItem(25).GetSlot());
        Client.CloseAll();
    }
}
