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
        Client.Click("BenefitView/ChildContainer/ActiveCodeView/OnClickConfirm");
        Client.Sent("CMSG_ACTIVATION_CODE_VERIFY", checks);
        Packets.Receive(GAME_OPCODE.SMSG_ACTIVATION_CODE_VERIFY_RESP, 0u);
        Client.Sent("CMSG_ACTIVATION_CODE_OBTAIN_BENEFIT", claims);
        Assert.Contains("4749465431", Client.ServerLog);
        Packets.Receive(GAME_OPCODE.SMSG_ACTIVATION_CODE_OBTAIN_BENEFIT_RESP, 98000001u);
        Assert.Contains("tip: This code has already been used.", Client.Message());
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
}
