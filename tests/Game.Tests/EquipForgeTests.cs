using Xunit;
using ZalleVik;

// Job 9: forging gear from a blueprint (the forge tab of the equipment view) and breaking gear down.
public class EquipForgeTests
{
    const uint Stone = 9630001, StormBlade = 9610002;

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
            Client.Click("EquipMakeForm/blueprintGrid/0");
            string screen = Client.Screen();
            Assert.Contains("EquipMakeForm/lblEquipName: Sword Blueprint", screen);
            Assert.Contains("EquipMakeForm/gridNeedMate/0/m_lblNumber: 5/3", screen);
            Assert.Contains("EquipMakeForm/needMoney: 200", screen);

            // A second click within the second is dropped.
            int sent = Client.Count("CMSG_ITEM_MAKE(");
            Client.Click("EquipMakeForm/OnClickMakeEquip");
            Client.Click("EquipMakeForm/OnClickMakeEquip");
            Assert.Equal(sent + 1, Client.Count("CMSG_ITEM_MAKE("));
            Assert.EndsWith("41189300" + "00" + "00", Client.Last("CMSG_ITEM_MAKE("));

            Items.Bag(904, Stone, 20, 2, 905, Items.Sword, 21, 1);
            NetPacket made = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_EQUIP_MAKE);
            made.Write(500u);
            made.Write(Items.Sword);
            made.Write(5u);
            made.Write(false);
            made.Write(21u);
            Client.Receive(made);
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
            Assert.DoesNotContain("Iron Sword", Client.Screen());
            Client.Click("EquipmentResolve/equipGrid/0");
            Client.Click("EquipmentResolve/equipGrid/1");
            string screen = Client.Screen();
            Assert.Contains("EquipmentResolve/getItemNum0: 4-8", screen);
            Assert.Contains("EquipmentResolve/getItemNum1: 200-600", screen);
            Client.Click("EquipmentResolve/OnClickResolve");
            Assert.EndsWith("02000000" + "14000000" + "15000000", Client.Last("CMSG_ITEM_SPLIT("));

            NetPacket done = NetPacket.CreateNetPacket((ushort)Opcodes.SMSG_ITEMSPLIT_RESP);
            done.Write(true);
            done.Write(6);
            done.Write(400);
            Client.Receive(done);
            Assert.Contains("You got 6 essence and 400 silver.", Client.Screen());
        }
        finally
        {
            Client.CloseAll();
        }
    }
}
