using Xunit;

// Job 52: the "get stronger" guide of the main view.
public class GuideTests
{
    // The guide lists the strength rows of help_show (not the function guide's), each with the hero's
    // fighting power as the server gives it against the power the row recommends, and the level that
    // opens it; Go opens the row's form.
    [Fact]
    public void TheStrongButtonOpensTheStrengthGuideAndItsRowsLeadOn()
    {
        Client.EnterWorld();
        Packets.Receive(Opcodes.SMSG_FIGHTING_RESP, 350, 200);
        Client.Click("MainView/OnClickStrong");
        try
        {
            Client.Shows("HelpStrengthForm/typeGrid/0/m_Title: Strengthen your gear", "HelpStrengthForm/typeGrid/0/m_NowFightingNum: 350",
                "HelpStrengthForm/typeGrid/0/m_RdFightingNum: 500", "HelpStrengthForm/typeGrid/1/m_NotOpen: Opens at Lv 10");
            Assert.DoesNotContain("Join a guild", Client.Screen());
            Client.Click("HelpStrengthForm/typeGrid/0/OnClickGo");
            Client.Wait("SystemEquipView");
            Assert.False(Client.IsOpen("HelpStrengthForm"));
        }
        finally
        {
            Client.CloseAll();
            Packets.Receive(Opcodes.SMSG_FIGHTING_RESP, 0, 0);
        }
    }
}
