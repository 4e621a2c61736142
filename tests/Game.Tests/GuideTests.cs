using Xunit;

// Job 52: the "get stronger" guide of the main view.
public class GuideTests
{
    [Fact]
    public void TheStrongButtonOpensTheStrengthGuide()
    {
        Client.EnterWorld();
        Client.Click("MainView/OnClickStrong");
        Assert.True(Client.IsOpen("HelpStrengthForm"));
        Client.Click("HelpStrengthForm/OnClickClose");
        Assert.False(Client.IsOpen("HelpStrengthForm"));
    }
}
