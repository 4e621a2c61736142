using System;
using Xunit;

public class WelfareTests : IDisposable
{
    public WelfareTests() { Client.EnterWorld(); }

    public void Dispose() { JobC.CloseAll(); }

    [Fact]
    public void AGiftCodeIsCheckedThenClaimedAndItsErrorShown()
    {
        int infos = JobC.Count("CMSG_BENEFIT_GET_INFO");
        Client.Click("MainView/m_menu/OnClickBenefit");
        Client.Wait("BenefitView");
        JobC.Sent("CMSG_BENEFIT_GET_INFO", infos);
        Client.Click("BenefitView/OnClickActiveCode");
        Client.Type("BenefitView/ChildContainer/ActiveCodeView/inputCode", "GIFT1");
        int checks = JobC.Count("CMSG_ACTIVATION_CODE_VERIFY");
        int claims = JobC.Count("CMSG_ACTIVATION_CODE_OBTAIN_BENEFIT");
        Client.Click("BenefitView/ChildContainer/ActiveCodeView/OnClickConfirm");
        JobC.Sent("CMSG_ACTIVATION_CODE_VERIFY", checks);
        JobC.Receive(GAME_OPCODE.SMSG_ACTIVATION_CODE_VERIFY_RESP, 0u);
        JobC.Sent("CMSG_ACTIVATION_CODE_OBTAIN_BENEFIT", claims);
        Assert.Contains("4749465431", Client.ServerLog);
        JobC.Receive(GAME_OPCODE.SMSG_ACTIVATION_CODE_OBTAIN_BENEFIT_RESP, 98000001u);
        Assert.Contains("tip: This code has already been used.", JobC.Message());
    }

    [Fact]
    public void ASignInCountsTheDaysOnlyWhenTheServerTakesIt()
    {
        JobC.Receive(OpCode.SS_SIGNIN_INFO, true, 4u);
        Assert.Equal(4u, Hero.MyHero.m_continuousdays);
        Assert.Contains("tip: Signed in.", JobC.Message());
        JobC.Receive(OpCode.SS_SIGNIN_INFO, false, 9u);
        Assert.Equal(4u, Hero.MyHero.m_continuousdays);
        Assert.Contains("tip: You have already signed in today.", JobC.Message());
    }
}
