using Xunit;
using ZalleVik;

// Strengthening worn gear, from the main view's equipment button.
public class EquipEnhanceTests
{
    const uint Stone = 9630001, StormBlade = 9610002, DragonFang = 9610003, Ruby = 9680001, Shard = 1380001;

    [Fact]
    public void StrengtheningCostsWhatTheTableSaysAndShowsTheNewLevel()
    {
        Items.World();
        Client.Money(CurrencyType.eSilver, 0);
        Client.Money(CurrencyType.eGoldStock, 20);
        Items.Bag(901, Items.Sword, 2, 1, 904, Stone, 20, 2);
        Client.Click("MainView/OnClickEquip");
        try
        {
            string screen = Client.Screen();
            Assert.Contains("EquipStrengthForm/lblEquipName: Iron Sword", screen);
            Assert.Contains("EquipStrengthForm/lblStrenthLv: +0", screen);
            Assert.Contains("EquipStrengthForm/needItemGrid/1000/m_lblNumber: 2/2", screen);
            Assert.Contains("EquipStrengthForm/needItemGrid/1001/m_lblNumber: 0/500", screen);

            // Short of silver: the exchange for the shortfall (500, in bundles of 30) opens and nothing is sent.
            int sent = Client.Count("CMSG_ITEM_STRENGHEN_EQUIP(");
            Client.Click("EquipStrengthForm/OnClickStrength");
            Assert.Contains("input BuyWnd/BuyNUM: \"17\"", Client.Screen());
            Assert.Equal(sent, Client.Count("CMSG_ITEM_STRENGHEN_EQUIP("));
            MainUILayer.Instance.PopForm();

            Client.Money(CurrencyType.eSilver, 1000);
            Client.Click("EquipStrengthForm/OnClickStrength");
            Assert.EndsWith("02000000" + "00000000", Client.Last("CMSG_ITEM_STRENGHEN_EQUIP("));

            NetPacket done = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_EQUIP_STRENGTHEN);
            done.Write(500u);
            done.Write((byte)1);
            done.Write((byte)0);
            Client.Receive(done);
            NetPacket item = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_ITEM_UPDATE);
            item.Write(2u);
            Items.Write(item, 901, Items.Sword, 2, 1, 1);
            Client.Receive(item);
            Client.Frames(2);
            screen = Client.Screen();
            Assert.Contains("Strengthening finished.", screen);
            Assert.Contains("EquipStrengthForm/lblStrenthLv: +1", screen);
            Assert.Contains("EquipStrengthForm/needItemGrid/1000/m_lblNumber: 2/3", screen);
            Assert.Contains("EquipStrengthForm/needItemGrid/1001/m_lblNumber: 1000/800", screen);

            NetPacket refused = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_EQUIP_STRENGTHEN);
            refused.Write(503u);
            Client.Receive(refused);
            Assert.Contains("The target slot is not empty.", Client.Screen());

            // An empty part (the helmet) picked: the last gear's level pair goes with the rest.
            Assert.Contains("strengthLevelL: 1", Client.Screen());
            Client.Click("SystemEquipView/equipItemGrid/1001");
            Client.Frames(2);
            Client.Shows("PromptInfoLabel: Put on a helmet to");
            Assert.DoesNotContain("strengthLevel", Client.Screen());
        }
        finally
        {
            Client.CloseAll();
        }
    }

    // The gem tab (module 5): the sword's open socket offers the bag's gems that fit its part; the pick is
    // sent, and the server's update shows the gem in its socket and its bonus.
    [Fact]
    public void TheGemTabOffersTheGemsThatFitAndShowsTheOneInlaid()
    {
        Items.World();
        Items.Bag(901, StormBlade, 2, 1, 905, Ruby, 20, 2);
        Client.Click("MainView/OnClickEquip");
        try
        {
            Client.Click("SystemEquipView/OnClickGemForm");
            Client.Frames(2);
            Client.Shows("EquipGemForm/lblEquipName: Storm Blade", "EquipGemForm/InlayGemInfo/GemInfo: Attack gems");
            Client.Click("EquipGemForm/gemGrid/1000");
            Client.Shows("EquipGemForm/materialItemGrid/1000/m_lblName: Ruby", "EquipGemForm/materialItemGrid/1000/m_lblAttr: Physical Attack + 25");
            Client.Click("EquipGemForm/OnClickInlay");
            Assert.EndsWith("14000000" + "02000000" + "00000000", Client.Last("CMSG_ITEM_GEM_MOUNT("));

            NetPacket item = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_ITEM_UPDATE);
            item.Write(2u);
            Items.Write(item, 901, StormBlade, 2, 1, 0, Ruby);
            Client.Receive(item);
            Packets.Receive(Opcodes.SMSG_ITEMGEMMOUNT_RESP, 500, 0u);
            Client.Frames(2);
            Client.Shows("EquipGemForm/gemGrid/1000/itemLevel: 2 levels", "EquipGemForm/lblAttrDesc: Gem bonuses: Physical Attack+25");
        }
        finally
        {
            Client.CloseAll();
        }
    }

    // The soul (143), quality wash (144) and star (120) tabs show what each asks for the gear picked: the
    // soul's power and cost, refused while a stone is missing; the wash's cost, sent once the silver is
    // there; the next hunter mark of the part and its cost, sent once both are there.
    [Fact]
    public void TheSoulWashAndStarTabsShowTheirCostsAndSendWhenTheyAreMet()
    {
        Items.World();
        Client.Money(CurrencyType.eSilver, 0);
        Items.Bag(901, DragonFang, 2, 1, 904, Stone, 20, 1);
        Client.Click("MainView/OnClickEquip");
        try
        {
            Client.Click("SystemEquipView/OnClickSoulForm");
            Client.Shows("EquipSoulForm/equipNamePart: Dragon Fang", "EquipSoulForm/needFight: Requires power 100",
                "EquipSoulForm/needItemGrid/1000/m_lblNumber: 0/500", "EquipSoulForm/needItemGrid/1001/m_lblNumber: 1/2");
            int unlocks = Client.Count("CMSG_ITEM_SOUL_UNLOCK(");
            Client.Click("EquipSoulForm/OnClickSoulUnLock");
            Assert.True(Client.IsOpen("ItemGuideView"));
            Assert.Equal(unlocks, Client.Count("CMSG_ITEM_SOUL_UNLOCK("));
            MainUILayer.Instance.PopForm();

            Client.Click("SystemEquipView/OnClickQualityWashForm");
            Client.Shows("EquipQualityWashForm/lblEquipName: Dragon Fang", "EquipQualityWashForm/needItemGrid/1000/m_lblName: Forge Stone",
                "EquipQualityWashForm/needItemGrid/1001/m_lblNumber: 0/200");
            // Short of silver: the exchange for the 200 missing (in bundles of 30) opens and nothing is sent.
            Client.Money(CurrencyType.eGoldStock, 20);
            int washes = Client.Count("CMSG_ITEM_QUALITY_ATT_WASH(");
            Client.Click("EquipQualityWashForm/OnClickWash");
            Client.Shows("BuyWnd/lblGoodsName: Silver x30", "input BuyWnd/BuyNUM: \"7\"");
            Assert.Equal(washes, Client.Count("CMSG_ITEM_QUALITY_ATT_WASH("));
            MainUILayer.Instance.PopForm();
            Client.Money(CurrencyType.eSilver, 1000);
            Client.Click("EquipQualityWashForm/OnClickWash");
            Assert.EndsWith("02000000" + "00000000" + "00000000", Client.Last("CMSG_ITEM_QUALITY_ATT_WASH("));

            Client.Click("SystemEquipView/OnClickEquipStar");
            Client.Shows("CharacterStarForm/equipGrid/1000/starLevelName: No mark", "CharacterStarForm/rewardGrid/1000/m_lblNumber: 10");
            Client.Click("CharacterStarForm/OnClickLevelButton");
            Client.Shows("CharacterStarForm/perLevelUpGrid/1000/levelName: Hunter Mark I", "CharacterStarForm/perLevelUpGrid/1000/levelCondition: Ready",
                "CharacterStarForm/needGrid/1000/m_lblName: Star Shard", "CharacterStarForm/needGrid/1000/m_lblNumber: 0/2");
            Items.Bag(901, DragonFang, 2, 1, 906, Shard, 21, 2);
            Client.Click("CharacterStarForm/OnClickStarUpdate");
            Assert.EndsWith("02000000" + "00000000", Client.Last("CMSG_CHARACTER_LEVELUP_STAR("));
        }
        finally
        {
            Client.Money(CurrencyType.eSilver, 0);
            Client.Money(CurrencyType.eGoldStock, 0);
            Client.CloseAll();
        }
    }

    // The quality wash lists the gear's quality attributes (sources 33 on) with their range in its group
    // (item_attr_active 1); a lock doubles the stones and adds the locked attribute's own cost, the wash
    // is refused while the doubled stones are missing, then sends the locked source, and the server's
    // update of the gear shows the new roll.
    [Fact]
    public void TheQualityWashListsTheGearsAttributesAndSendsTheLockedOne()
    {
        Items.World();
        Client.Money(CurrencyType.eSilver, 1000);
        Items.Bag(901, DragonFang, 2, 1, 904, Stone, 20, 5);
        QualityFang(60);
        Client.Click("MainView/OnClickEquip");
        try
        {
            const string Rows = "EquipQualityWashForm/equipQualityAttrGrid/";
            Client.Click("SystemEquipView/OnClickQualityWashForm");
            Client.Shows(Rows + "1000/name: Physical Attack:", Rows + "1000/value: 60", Rows + "1000/value1: (20-100)",
                Rows + "1001/name: Physical Defence:", "EquipQualityWashForm/needItemGrid/1000/m_lblNumber: 5/1");
            Client.Click(Rows + "1001/OnClickLock");
            Client.Shows("EquipQualityWashForm/needItemGrid/1000/m_lblNumber: 5/1", "EquipQualityWashForm/needItemGrid/1001/m_lblNumber: 5/2");
            Packets.Receive(Opcodes.SMSG_ITEM_UPDATE_COUNT_RESP, 20u, 904UL, 1u);
            int washes = Client.Count("CMSG_ITEM_QUALITY_ATT_WASH(");
            Client.Click("EquipQualityWashForm/OnClickWash");
            Assert.Equal("Not enough materials.", Client.Hint(true));
            Assert.Equal(washes, Client.Count("CMSG_ITEM_QUALITY_ATT_WASH("));
            Packets.Receive(Opcodes.SMSG_ITEM_UPDATE_COUNT_RESP, 20u, 904UL, 5u);
            Client.Click("EquipQualityWashForm/OnClickWash");
            Assert.EndsWith("02000000" + "00000000" + "01000000" + "22000000", Client.Last("CMSG_ITEM_QUALITY_ATT_WASH("));
            QualityFang(95);
            Client.Shows(Rows + "1000/value: 95", Rows + "1001/value: 40");
        }
        finally
        {
            // The view keeps its tab's filter when it opens again: back to the strengthen tab.
            Client.Click("SystemEquipView/OnClickStrengthForm");
            Client.CloseAll();
        }
    }

    // The Dragon Fang worn with two quality attributes: Physical Attack at the value given, Physical Defence 40.
    static void QualityFang(uint attack)
    {
        NetPacket item = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_ITEM_UPDATE);
        item.Write(2u);
        Items.Write(item, 901, DragonFang, 2, 1, 0, 0, 0, 0, 0, Items.Active(33, 1, attack, 50), Items.Active(34, 2, 40, 30));
        Client.Receive(item);
        Client.Frames(2);
    }

    // The gear's star rows (sources 1-3), with what item_star_active asks of each: the strengthen form's
    // break tip shows the active star's value and its reroll's Rubies, the next star locked until +5; the
    // tip of such gear in the bag names each star row by its mark (character_star), and shows the active
    // star's attribute and the next ones' unknown values.
    [Fact]
    public void TheBreakTipAndTheGearsTipShowItsStarRows()
    {
        Items.World();
        Items.Bag(901, DragonFang, 2, 1, 902, DragonFang, 20, 1);
        foreach (uint slot in new uint[] { 2, 20 })
        {
            NetPacket item = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_ITEM_UPDATE);
            item.Write(slot);
            Items.Write(item, 899 + slot / 2, DragonFang, slot, 1, 0, 0, 0, 1, 0, Items.Active(1, 1, 120, 60), Items.Active(2, 1, 90, 40), Items.Active(3, 1, 70, 30));
            Client.Receive(item);
        }
        Client.Click("MainView/OnClickEquip");
        try
        {
            const string Rows = "EquipStrengthForm/breakTips/breakDetailGrid/";
            Client.Click("SystemEquipView/OnClickStrengthForm");
            Client.Click("EquipStrengthForm/OnClickBreakTip");
            Client.Shows(Rows + "1000/grade: Star 1", Rows + "1000/attName: Physical Attack", Rows + "1000/attValue: +120",
                Rows + "1000/needGrid/1000/m_lblName: Ruby", Rows + "1001/grade: Star 2", Rows + "1001/attValue: +?",
                Rows + "1001/unlockDesc: Strengthen to +5 to unlock.");
            Client.CloseAll();
            Client.Click("MainView/OnClickBagView");
            Client.Click("NewInventoryView/goBagView/m_bagSlotGrid/1000");
            Client.Shows("GameTips/starGameObject/starAttrGrid/1000/lblAttName: Hunter Mark I:",
                "GameTips/starGameObject/starAttrGrid/1000/lblCurrent: Physical Attack + 120",
                "GameTips/starGameObject/starAttrGrid/1001/lblCurrent: Physical Attack        ??",
                "GameTips/starGameObject/starAttrGrid/1001/lblAttName: Hunter Mark II:",
                "GameTips/starGameObject/starAttrGrid/1002/lblAttName: Hunter Mark III:");
        }
        finally
        {
            Client.CloseAll();
        }
    }

    // A soul once unlocked shows its attribute (item_attr_active, the gear's soul group) and what a
    // reroll costs (item_wash_consume 5); the reroll waits for its stones, then is sent.
    [Fact]
    public void AnUnlockedSoulShowsItsAttributeAndRerollsForItsCost()
    {
        Items.World();
        Client.Money(CurrencyType.eSilver, 1000);
        SouledFangAndStones(1);
        Client.Click("MainView/OnClickEquip");
        try
        {
            Client.Click("SystemEquipView/OnClickSoulForm");
            Client.Shows("EquipSoulForm/soulActiveAttr: Physical Attack +85", "EquipSoulForm/needItemGrid/1000/m_lblNumber: 1000/300",
                "EquipSoulForm/needItemGrid/1001/m_lblName: Forge Stone", "EquipSoulForm/needItemGrid/1001/m_lblNumber: 1/2");
            int sent = Client.Count("CMSG_ITEM_SOUL_WASH(");
            Client.Click("EquipSoulForm/OnClickSoulWash");
            Assert.True(Client.IsOpen("ItemGuideView"));
            MainUILayer.Instance.PopForm();
            SouledFangAndStones(2);
            Client.Click("EquipSoulForm/OnClickSoulWash");
            Client.Sent("CMSG_ITEM_SOUL_WASH(", sent);
            Assert.EndsWith("02000000" + "00000000", Client.Last("CMSG_ITEM_SOUL_WASH("));
        }
        finally
        {
            Client.Money(CurrencyType.eSilver, 0);
            Client.CloseAll();
        }
    }

    // The Dragon Fang worn, its soul (Flame, 1) rolled to Physical Attack 85, and Forge Stones.
    static void SouledFangAndStones(uint stones)
    {
        Items.Bag(901, DragonFang, 2, 1, 904, Stone, 20, stones);
        NetPacket item = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_ITEM_UPDATE);
        item.Write(2u);
        Items.Write(item, 901, DragonFang, 2, 1, 0, 0, 0, 0, 1, Items.Active(25, 1, 85, 80));
        Client.Receive(item);
        Client.Frames(2);
    }

    // A quality wash (537) or a soul wash (518) that the server refuses for want of gold (eDiamond, the
    // currency eGold) names that currency, not the bound one.
    [Fact]
    public void AWashRefusedForWantOfGoldNamesTheGold()
    {
        Items.World();
        Client.Hint(true);
        Packets.Receive(Opcodes.SMSG_EQUIP_QUALITY_ATT_WASH, 537u);
        Assert.Equal("Not enough gold.", Client.Hint(true));
        Packets.Receive(Opcodes.SMSG_SOUL_WASH, 518u);
        Assert.Equal("Not enough gold.", Client.Hint(true));
    }

    // item_strength_config: each level past +1 costs more stones and silver.
    [Fact]
    public void GearAtPlusFiveCostsWhatItsLevelsRowSays()
    {
        Items.World();
        Client.Money(CurrencyType.eSilver, 5000);
        Items.Bag(901, Items.Sword, 2, 1, 904, Stone, 20, 9);
        NetPacket item = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_ITEM_UPDATE);
        item.Write(2u);
        Items.Write(item, 901, Items.Sword, 2, 1, 5);
        Client.Receive(item);
        Client.Click("MainView/OnClickEquip");
        try
        {
            Client.Shows("EquipStrengthForm/lblStrenthLv: +5", "EquipStrengthForm/needItemGrid/1000/m_lblNumber: 9/7",
                "EquipStrengthForm/needItemGrid/1001/m_lblNumber: 5000/2000");
            int sent = Client.Count("CMSG_ITEM_STRENGHEN_EQUIP(");
            Client.Click("EquipStrengthForm/OnClickStrength");
            Client.Sent("CMSG_ITEM_STRENGHEN_EQUIP(", sent);
        }
        finally
        {
            Client.CloseAll();
        }
    }
}
