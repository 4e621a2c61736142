using Xunit;

// The quiz entry of the main menu (NewQuestionForm); its answer and picture forms are not in src.
public class QuizTests
{
    [Fact]
    public void TheQuestionMenuOpensTheQuizFormOnceAndItCloses()
    {
        Client.EnterWorld();
        Client.Click("MainView/m_menu/OnClickQuestion");
        Client.Click("MainView/m_menu/OnClickQuestion");
        int open = 0;
        foreach (ZalleVik.Form form in ZalleVik.MainUILayer.Instance.StackComLayer)
        {
            open += form.gameObject.name == "NewQuestionForm" ? 1 : 0;
        }
        Assert.Equal(1, open);
        Client.Click("NewQuestionForm/OnClickClose");
        Assert.False(Client.IsOpen("NewQuestionForm"));
    }
}
