using System;
using Xunit;
using ZalleVik;

// The escort. The Escort Master's guide button opens the escort form (BiaoJu), whose cart
// comes from biaoju_proto and level from biaoju_level; the main view's escort button shows the run
// in BiaoJuTips.
public class EscortTests : IDisposable
{
    internal static readonly ulong Master = ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 1041);

    public EscortTests() { Client.EnterWorld(); }

    public void Dispose()
    {
        Status(0, 0, 0);
        Client.CloseAll();
        UnitRuntimeTests.Remove(AppGame.Instance.GetGameObject(Master));
        Items.Bag();
    }

    // The server's state of the hero's cart: its id, state, revives, seconds left and raiders.
    static void Status(uint cart, int state, int seconds, params object[] raiders)
    {
        Packets.Receive(OpCode.SMSG_UPDATE_BIAOJUSTATUS, cart, state, 0, seconds, (byte)(raiders.Length / 2), raiders);
    }

    internal static void OpenFromMaster()
    {
        NpcTests.Spawn(Master);
        NpcTests.Talk(Master);
        Client.Shows("NpcView/m_curNpcName: Escort Master", "NpcView/gbBtnGuide/grideBtn/1000/lbl_name: Escort a Cart");
        Client.Click("NpcView/gbBtnGuide/grideBtn/1000");
        Client.Wait("BiaoJu");
    }

    [Fact]
    public void TheEscortMasterStartsACartWhoseRunTheTipsShow()
    {
        OpenFromMaster();
        Client.Shows("BiaoJu/m_freeTimes: Free runs left: 3/3 (VIP +0)", "BiaoJu/m_level: Escort Lv.1", "m_SliderLable: 0/100",
            "BiaoJu/m_currTimes: Cart grade: 0");
        Items.Bag(7001, BiaoJuView.BIAOJU_FRESH_ITEM_ID, 0, 1);
        int refreshes = Client.Count("CMSG_REFRESH_BIAOJU(");
        Client.Click("BiaoJu/OnClickRefresh");
        Client.Sent("CMSG_REFRESH_BIAOJU(", refreshes);
        Packets.Receive(OpCode.SMSG_REFRESH_BIAOJU_RESPONSE, 0u, 2u);
        Client.Shows("BiaoJu/m_carInfoGrid/1000/lblName: Blue Cart", "BiaoJu/m_currTimes: Cart grade: 2", "BiaoJu/m_currMoney: 2000");

        Client.Money(CurrencyType.eSilver, 2500);
        int starts = Client.Count("CMSG_CREATE_BIAOJU(");
        Client.Click("BiaoJu/isUseGodItem");
        Client.Click("BiaoJu/OnClickConfirm");
        Assert.Equal("You have no Cart Ward.", Client.Hint(true));
        Client.Click("BiaoJu/isUseGodItem");
        Client.Click("BiaoJu/OnClickConfirm");
        Client.Sent("CMSG_CREATE_BIAOJU(", starts);
        Assert.EndsWith("1 bytes: 00", Client.Last("CMSG_CREATE_BIAOJU("));
        Packets.Receive(OpCode.SMSG_CREATE_BIAOJU_RESP, 0u);
        Assert.False(Client.IsOpen("BiaoJu"));

        Status(2, 1, 125, 77u, "Raven");
        Client.Click("MainView/OnClickYunBiaoInfo");
        Client.Wait("BiaoJuTips");
        Client.Frames(2);
        Client.Shows("BiaoJuTips/m_biaoName: Run 2: Blue Cart", "BiaoJuTips/m_biaoTime: 2 min 5 s left",
            "BiaoJuTips/m_biaoState: Can be raided", "BiaoJuTips/m_biaoTargetName: Green Valley Smith",
            "m_biaoLootInfo: Raided by Raven (1/3): money 3200, experience 1000", "girdItem1/1000/m_lblNumber: 4000", "girdItem1/1001/m_lblName: Experience");
    }

    // During a run the master starts no other cart; a failed run ends it, and the tips with it.
    [Fact]
    public void ARunningCartBlocksAnotherAndAFailedRunLeavesNoTips()
    {
        Status(2, 1, 300);
        OpenFromMaster();
        int starts = Client.Count("CMSG_CREATE_BIAOJU(");
        Client.Click("BiaoJu/OnClickConfirm");
        Assert.Equal("You are already escorting a cart.", Client.Hint(true));
        Assert.Equal(starts, Client.Count("CMSG_CREATE_BIAOJU("));
        Client.CloseAll();
        Packets.Receive(OpCode.SMSG_BIAOJU_RESULT, 2u, 0);
        Assert.Equal("The escort failed.", Client.Hint(true));
        Client.Click("MainView/OnClickYunBiaoInfo");
        Assert.False(Client.IsOpen("BiaoJuTips"));
        Assert.Equal("You are not escorting a cart.", Client.Hint(true));
        // A raider's won raid (0) brings the silver, then the bound gold.
        Packets.Receive(OpCode.SMSG_PLUNDER_RESULT, 0, 3000, 500u);
        Assert.Contains("Cart robbed! You got 3000 silver and 500 bound gold.", Client.Message());
    }

    // At the top escort level (600 experience, biaoju_level) there is no next level: the bar is full.
    [Fact]
    public void AtTheTopEscortLevelTheBarIsFull()
    {
        Client.SelfValue((uint)EntityFieldsValue.CHARACTEREFV_BIAOJUEXP, 700);
        try
        {
            OpenFromMaster();
            Client.Shows("BiaoJu/m_level: Escort Lv.4", "m_SliderLable: 100\n");
            Assert.Equal(1f, Client.Form<BiaoJuView>("BiaoJu").m_Slider.value);
        }
        finally
        {
            Client.SelfValue((uint)EntityFieldsValue.CHARACTEREFV_BIAOJUEXP, 0);
        }
    }
}
