/*
 * Drives the client's welfare screens end to end: gift codes, sign-in days and chests, the timed
 * event tab, the blessing costs and the first-charge gift. Each test clicks through forms by path,
 * feeds server replies through Packets.Receive and then checks what the screen, the tips and the
 * outgoing packets show. Sends are checked by counting a packet's name before the action and
 * passing that count to Client.Sent afterwards. The constructor and Dispose give every test a
 * fresh start in the world and close all forms at its end.
 */
using System;
using Xunit;

public class WelfareTests : IDisposable
{
    public WelfareTests() { Client.EnterWorld(); }

    public void Dispose() { Client.CloseAll(); }

    [Fact]
    public void AGiftCodeIsCheckedThenClaimedAndItsErrorShown()
    {
        int infos = Client.Count("CMSG_BENEFIT_GET_INFO");
        Client.Click("MainView/m_menu/OnClickBenefit");
        Client.Wait("BenefitView");
        Client.Sent("CMSG_BENEFIT_GET_INFO", infos);
        Client.Click("BenefitView/OnClickActiveCode");
        Client.Type("BenefitView/ChildContainer/ActiveCodeView/inputCode", "GIFT1");
        int checks = Client.Count("CMSG_ACTIVATION_CODE_VERIFY");
        int claims = Client.Count("CMSG_ACTIVATION_CODE_OBTAIN_BENEFIT");
        // The server's refusals are ActivationCodeError values, each with its text.
        Client.Click("BenefitView/ChildContainer/ActiveCodeView/OnClickConfirm");
        // Clicking confirm must send only the check; the claim waits on the server's answer.
        Client.Sent("CMSG_ACTIVATION_CODE_VERIFY", checks);
        Packets.Receive(GAME_OPCODE.SMSG_ACTIVATION_CODE_VERIFY_RESP, (uint)ActivationCodeError.ActivationCodeTimeEnd);
        Assert.Contains("tip: This code has expired.", Client.Message());
        // An expired code must not lead to a claim packet, so the claim count is unchanged.
        Assert.Equal(claims, Client.Count("CMSG_ACTIVATION_CODE_OBTAIN_BENEFIT"));
        Client.Click("BenefitView/ChildContainer/ActiveCodeView/OnClickConfirm");
        // A zero reply to the check is what triggers the claim sent on the next line.
        Packets.Receive(GAME_OPCODE.SMSG_ACTIVATION_CODE_VERIFY_RESP, 0u);
        Client.Sent("CMSG_ACTIVATION_CODE_OBTAIN_BENEFIT", claims);
        // The claim must also show up in the server log as this string.
        Assert.Contains("4749465431", Client.ServerLog);
        Packets.Receive(GAME_OPCODE.SMSG_ACTIVATION_CODE_OBTAIN_BENEFIT_RESP, (uint)ActivationCodeError.ActivationCodeBagFull);
        Assert.Contains("tip: Your bag is full.", Client.Message());
    }

    [Fact]
    public void TheWelfareFormOpensOnTheSignDaysAndItsEventTabClaimsTheServersEvent()
    {
        // benefit: days 1 to 5 (two taken) and the chests for 5 (to claim) and 10 sign-ins.
        Packets.Receive(OpCode.SMSG_GET_BENEFIT_INFO, 0u, 4u, 0u, (ushort)7, 301u, (byte)0, 302u, (byte)0, 303u, (byte)1, 304u, (byte)2, 305u, (byte)2, 401u, (byte)1, 402u, (byte)2);
        ActivityList.Activities(ActivityList.Activity(1, 20, "Harvest Gift", 2));
        Client.Click("MainView/m_menu/OnClickBenefit");
        Client.Wait("SignBenefit");
        Client.Shows("lblSignDay: Days signed in: 4", "gridSignReward/1000/m_lblNumber: 2", "gridSignReward/1001/m_lblNumber: 5000",
            "gridSignReward/1004/m_lblNumber", "gridSignbox/1000/m_lblNumber: Claimable", "gridSignbox/1001/m_lblNumber: 10 sign-ins");
        // The count is taken before the click so that Client.Sent can tell whether one more
        // benefit claim went out.
        int gets = Client.Count("CMSG_BENEFIT_GET(");
        Client.Click("SignBenefit/gridSignbox/1000");
        Client.Sent("CMSG_BENEFIT_GET(", gets);
        // The first chest, marked claimable by status 1, is benefit 401, so that id must be in the
        // claim just sent.
        Assert.Contains(Packets.Hex(401), Client.Last("CMSG_BENEFIT_GET("));
        Client.Click("BenefitView/OnClickLvBenefit");
        Client.Wait("LevelBenifitView");
        Client.Shows("activityGrid/1000/m_lbl_activityname: Harvest Gift", "lblDes: Harvest Gift for all", "prizeGrid/1000/rankDes: Reach 10", "m_prize_item_grid/1000/m_lblName: Gold");
        // With every form closed, reopening through the main view's own button must ask the server
        // for the activity list again.
        Client.CloseAll();
        int asks = Client.Count("CMSG_ACTIVITY_GET_LIST");
        Client.Click("MainView/OnClickXianShiActivity");
        Client.Wait("LevelBenifitView");
        Client.Sent("CMSG_ACTIVITY_GET_LIST", asks);
        Assert.Contains("lblDes: Harvest Gift for all", Client.Screen());
        int claims = Client.Count("CMSG_ACTIVITY_GET_PRIZE");
        Client.Click("LevelBenifitView/prizeGrid/1000/OnClickGet");
        Client.Sent("CMSG_ACTIVITY_GET_PRIZE", claims);
        // A prize claim closes the event view.
        Assert.False(Client.IsOpen("LevelBenifitView"));
    }

    [Fact]
    public void ASignInCountsTheDaysOnlyWhenTheServerTakesIt()
    {
        Packets.Receive(OpCode.SS_SIGNIN_INFO, true, 4u);
        Assert.Equal(4u, Hero.MyHero.m_continuousdays);
        Assert.Contains("tip: Signed in.", Client.Message());
        Packets.Receive(OpCode.SS_SIGNIN_INFO, false, 9u);
        Assert.Equal(4u, Hero.MyHero.m_continuousdays);
        Assert.Contains("tip: You have already signed in today.", Client.Message());
    }

    // item_prototype 10232005: the blessing's third cost, the lottery ticket.
    [Fact]
    public void TheBlessingAsksForSilverBoundGoldOrALotteryTicket()
    {
        Client.Click("MainView/m_menu/OnClickBenefit");
        Client.Wait("BenefitView");
        Client.Click("BenefitView/OnClickLotView");
        Client.Wait("LotteryView");
        // The lottery ticket is the third cost, and its count reads 0/1.
        Client.Shows("m_needItemGrid/1000/m_lblName: Silver", "m_needItemGrid/1001/m_lblName: Bound gold",
            "m_needItemGrid/1002/m_lblName: Lottery Ticket", "m_needItemGrid/1002/m_lblNumber: 0/1");
    }
    // benefit 501, the first-charge gift (type 5) of every class: the menu's red dot shows once the server
    // says it may be taken, the first-charge form shows its box and claims it, and once the server says it
    // is taken the form says so and claims it no more.
    [Fact]
    public void TheFirstChargeFormShowsItsGiftAndClaimsItOnceItMayBeTaken()
    {
        try
        {
            Items.Bag();
            // The menu is held directly so that its red dot can be read without opening a form.
            MainMenu menu = Client.Form<MainView>("MainView").m_menu;
            Packets.Receive(OpCode.SMSG_GET_BENEFIT_INFO, 0u, 0u, 0u, (ushort)1, 501u, (byte)2);
            // With status 2 the red dot stays hidden.
            Assert.False(menu.gbRdFirstPay.activeSelf);
            Packets.Receive(OpCode.SMSG_GET_BENEFIT_INFO, 0u, 0u, 1u, (ushort)1, 501u, (byte)1);
            // With status 1 and the third field at 1, the red dot shows.
            Assert.True(menu.gbRdFirstPay.activeSelf);
            Client.Click("MainView/m_menu/OnClickFirstPay");
            Client.Wait("FirstChargeForm");
            Client.Shows("FirstChargeForm/firstChargeReward/1000/m_lblName: Silver", "FirstChargeForm/firstChargeReward/1001/m_lblName: Forge Stone", "FirstChargeForm/btnLbl: Claim");
            int gets = Client.Count("CMSG_BENEFIT_GET(");
            Client.Click("FirstChargeForm/OnClickGetReward");
            Client.Sent("CMSG_BENEFIT_GET(", gets);
            Assert.Contains(Packets.Hex(501), Client.Last("CMSG_BENEFIT_GET("));
            // Status 0 marks the gift as taken, so the button label changes and the dot hides
            // again.
            Packets.Receive(OpCode.SMSG_GET_BENEFIT_INFO, 0u, 0u, 1u, (ushort)1, 501u, (byte)0);
            Client.Shows("FirstChargeForm/btnLbl: Claimed");
            Assert.False(menu.gbRdFirstPay.activeSelf);
            Client.Click("FirstChargeForm/OnClickGetReward");
            Assert.Contains("tip: You have already claimed this reward.", Client.Shown());
            // Only the first click sent a claim; the click after the gift was taken added none.
            Assert.Equal(gets + 1, Client.Count("CMSG_BENEFIT_GET("));
        }
        finally
        {
            // Resends the packet from the start of the test, so the gift is left in its hidden-dot
            // state even when an assert fails.
            Packets.Receive(OpCode.SMSG_GET_BENEFIT_INFO, 0u, 0u, 0u, (ushort)1, 501u, (byte)2);
        }
    }
}
