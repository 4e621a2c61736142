/*
 * Opens help pages from the main view, the strengthen form, the PK menu and two activity views,
 * and checks each page's title and text on screen. The later tests close every form in finally so
 * a failed assertion leaves no page open for the next test.
 */
using Xunit;
using ZalleVik;

// The help (FAQ) pages the main view opens.
public class HelpTests
{
    [Fact]
    public void TheTowerHelpListsTheTowerQuestions()
    {
        Client.EnterWorld();
        // The FAQ1 button opens the tower's page directly.
        Client.Click("MainView/OnClickFAQ1");
        string screen = Client.Screen();
        Assert.Contains("Tower help", screen);
        Assert.Contains("How do I climb?", screen);
        Assert.Contains("Every fifth floor gives a chest.", screen);
        Client.Click("UIFAQ/OnClickClose");
        // The close button removes UIFAQ from the open forms.
        Assert.False(Client.IsOpen("UIFAQ"));
    }

    // The strengthen form's help (type 6) and the PK menu's rules (type 24) open their pages.
    [Fact]
    public void TheStrengthenAndPkRulesHelpButtonsOpenTheirPages()
    {
        Items.World();
        try
        {
            Client.Click("MainView/OnClickEquip");
            Client.Click("EquipStrengthForm/OnClickFAQ");
            Client.Shows("UIFAQ/lblName: Strengthen help", "How does strengthening work?", "A full bar raises the gear a level, up to +18.");
            Client.Click("UIFAQ/OnClickClose");
            Client.CloseAll();
            // The PK rules sit behind the game-mode menu: GameModel opens it and GM5 opens the
            // rules page.
            Client.Click("MainView/OnClickGameModel");
            Client.Click("MainView/OnClickGM5");
            Client.Shows("UIFAQ/lblName: PK rules", "How do I change my PK mode?", "pick Peace, Justice or Villain");
        }
        finally
        {
            Client.CloseAll();
        }
    }
    // The wheel's and the fund's help buttons in the activity form open their pages (faq types 31 and 27).
    [Fact]
    public void TheWheelAndTheFundHelpButtonsOpenTheirPages()
    {
        Client.EnterWorld();
        try
        {
            // Registers two activities, ids 21 and 22, so the activity form has a wheel view and a
            // fund view to open.
            ActivityList.Activities(ActivityList.Activity(21, 9, "Lucky Wheel", 1), ActivityList.Activity(22, 8, "Growth Fund", 1));
            Client.Click("MainView/m_menu/OnClickActivity");
            Client.Wait("NewActivityForm");
            Client.Click("NewActivityForm/OnClickGacha");
            Client.Wait("GachaView");
            Client.Click("NewActivityForm/GachaView/OnClickFAQ");
            Client.Shows("UIFAQ/lblName: Wheel help", "How do I spin?", "the prizes beside the wheel open at their counts.");
            Client.Click("UIFAQ/OnClickClose");
            // The fund view opens from the same activity form once the wheel's help page is
            // closed.
            Client.Click("NewActivityForm/OnClickInvestBack");
            Client.Wait("NewInvestBackView");
            Client.Click("NewActivityForm/NewInvestBackView/OnClickFAQ");
            Client.Shows("UIFAQ/lblName: Fund help", "How does the fund work?", "A plan may ask for a VIP level");
        }
        finally
        {
            Client.CloseAll();
        }
    }
}
