using Xunit;

// The start chain: AppStart to the login panel, registering, the server pick, a new character and
// the main view, against the game-server stand-in.
public class StartTests
{
    [Fact]
    public void AnEmptyAccountNameAtSignInGetsItsMessageBox()
    {
        Client.Boot();
        ZalleVik.MainUILayer.Instance.PushForm("SignInView");
        Client.Wait("SignInView");
        Client.Click("SignInView/OnClickSignIn");
        Client.Wait("MessageBox");
        Assert.Contains("Please enter an account name.", Client.Screen());
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Assert.False(Client.IsOpen("MessageBox"));
        ZalleVik.MainUILayer.Instance.PopForm();
    }

    [Fact]
    public void ANewAccountReachesTheMainViewWithItsNewCharacter()
    {
        string name = Client.EnterWorld();
        Assert.Equal(name, Hero.MyHero.Name);
        Assert.Contains("[MainView]", Client.Screen());
        Assert.Contains("CMSG_CHARACTER_CREATE", Client.ServerLog);
    }
}
