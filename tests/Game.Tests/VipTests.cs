using System;
using Xunit;
using ZalleVik;

// The VIP tables as the forms read them for the VIP level and top-up total the server sends (SMSG_VIP_INFO):
// vip_service's extra escort runs and vip_benefit's top-up for each level in the pay shop.
public class VipTests : IDisposable
{
    public VipTests() { Client.EnterWorld(); }

    public void Dispose()
    {
        Vip(0, 0);
        Client.CloseAll();
        if (AppGame.Instance.GetGameObject(EscortTests.Master) != null) UnitRuntimeTests.Remove(AppGame.Instance.GetGameObject(EscortTests.Master));
    }

    static void Vip(uint level, uint toppedUp)
    {
        Packets.Receive(OpCode.SS_GET_VIPINFO, level, toppedUp);
    }

    // The first-charge button, then its way to the pay form, whose pay shop tab opens first.
    static void OpenPayShop()
    {
        Client.Click("MainView/m_menu/OnClickFirstPay");
        Client.Wait("FirstChargeForm");
        Client.Click("FirstChargeForm/OnClickGetReward");
        Client.Wait("NewPayForm");
        Client.Frames(2);
    }

    [Fact]
    public void AVipHeroHasTheEscortRunsOfHisLevel()
    {
        Vip(2, 0);
        EscortTests.OpenFromMaster();
        // Runs an earlier escort used stay used: the VIP level adds to the runs a day.
        Assert.Matches(@"BiaoJu/m_freeTimes: Free runs left: \d/5 \(VIP \+2\)", Client.Screen());
    }

    [Fact]
    public void ThePayShopShowsTheTopUpToTheNextVipLevelAndTheTopLevel()
    {
        Vip(1, 150);
        OpenPayShop();
        Client.Shows("PayShopView/lblvipRate: 50 / 400", "PayShopView/m_lbl_vipupgradetip: Top up 350 more to reach VIP 2.");

        Client.CloseAll();
        Vip(3, 1750);
        OpenPayShop();
        Client.Shows("PayShopView/lblvipRate: 250 / 1000000", "PayShopView/m_lbl_vipupgradetip: You are at the top VIP level, VIP 3.");
    }
}
