using Xunit;
using ZalleVik;

// Job 55: the help (FAQ) pages the main view opens.
public class SettingsTests
{
    [Fact]
    public void TheTowerHelpListsTheTowerQuestions()
    {
        Client.EnterWorld();
        Client.Click("MainView/OnClickFAQ1");
        string screen = Client.Screen();
        Assert.Contains("Tower help", screen);
        Assert.Contains("How do I climb?", screen);
        Assert.Contains("Every fifth floor gives a chest.", screen);
        Client.Click("UIFAQ/OnClickClose");
        Assert.False(Client.IsOpen("UIFAQ"));
    }

    [Fact]
    public void AHelpPageWithNoQuestionsClosesAtOnce()
    {
        Client.EnterWorld();
        Client.Click("MainView/OnClickGM5");
        Assert.False(Client.IsOpen("UIFAQ"));
    }
}
