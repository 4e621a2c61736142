using Xunit;

// The start chain: AppStart to the login panel, registering, the server pick, a new character and
// the main view, against the game-server stand-in.
public class StartTests
{
    // Registering with no name gets the sign-in form's message box; a name that the server has
    // already gets its own message (AccountRegisterResp Account_Exit).
    [Fact]
    public void SignInRefusesAnEmptyNameAndANameThatIsTaken()
    {
        Client.Boot();
        ZalleVik.MainUILayer.Instance.PushForm("SignInView");
        Client.Wait("SignInView");
        Client.Click("SignInView/OnClickSignIn");
        Client.Wait("MessageBox");
        Assert.Contains("Please enter an account name.", Client.Screen());
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Assert.False(Client.IsOpen("MessageBox"));
        NetPacket taken = Packets.Make(GLOBAL_OPCODE.LC_ACCOUNT_REGISTER_RESP, (int)AccountRegisterResp.ReturnCode.Account_Exit, 0u);
        taken.Content.Seek(0, System.IO.SeekOrigin.Begin);
        Hero.MyHero.GlobalServerSession.QueuePacket(taken);
        Client.Frames(1);
        Assert.Equal("That account name is taken.", Client.Hint(true));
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
