using Xunit;
using ZalleVik;

// Job 8: strengthening worn gear, from the main view's equipment button.
public class EquipEnhanceTests
{
    const uint Stone = 9630001;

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
            Assert.Contains("EquipStrengthForm/needItemGrid/0/m_lblNumber: 2/2", screen);
            Assert.Contains("EquipStrengthForm/needItemGrid/1/m_lblNumber: 0/500", screen);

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
            Assert.Contains("EquipStrengthForm/needItemGrid/0/m_lblNumber: 2/3", screen);
            Assert.Contains("EquipStrengthForm/needItemGrid/1/m_lblNumber: 1000/800", screen);

            NetPacket refused = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_EQUIP_STRENGTHEN);
            refused.Write(503u);
            Client.Receive(refused);
            Assert.Contains("The target slot is not empty.", Client.Screen());
        }
        finally
        {
            Client.CloseAll();
        }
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
            Client.Shows("EquipStrengthForm/lblStrenthLv: +5", "EquipStrengthForm/needItemGrid/0/m_lblNumber: 9/7",
                "EquipStrengthForm/needItemGrid/1/m_lblNumber: 5000/2000");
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
