using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestCollectionOrderer("StartFirst", "Game.Tests")]

// The start chain's test begins where a new player does, at the login panel of a program just
// started: its class runs before any test enters the world, after the first start's update screen
// and the download's, which starts the program again; the others keep xunit's order.
public class StartFirst : ITestCollectionOrderer
{
    static readonly string[] s_First = { " SplashTests", " ResourceDownloadTests", " StartTests" };

    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
    {
        return new DefaultTestCollectionOrderer().OrderTestCollections(collections)
            .OrderBy(c => { int i = Array.FindIndex(s_First, c.DisplayName.EndsWith); return i < 0 ? s_First.Length : i; });
    }
}

// The start chain as a new player takes it from the login panel, against the game-server stand-in:
// registering, logging in, the server pick, the login queue, a new character and the role selector
// that enters the world, with the refusals each step checks.
public class StartTests
{
    static void Register(string account, string password)
    {
        Client.Click("Login_Panel/OnClickRegister");
        Client.Wait("SignInView");
        Client.Type("SignInView/User", account);
        Client.Type("SignInView/PassWord", password);
        Client.Type("SignInView/PassWordConfirm", password);
        Client.Click("SignInView/OnClickSignIn");
    }

    static void Login(string account, string password)
    {
        Client.Type("Login_Panel/Account", account);
        Client.Type("Login_Panel/PassWord", password);
        Client.Click("Login_Panel/OnClickLogin");
    }

    static void Refused(string text)
    {
        Assert.True(Client.RunUntil(() => Client.Hint() == text, 10), "not shown: " + text + "\n" + Client.Shown());
        Client.Hint(true);
    }

    // The class models that stand at the login scene's characterPos.
    static int Models()
    {
        UnityEngine.Transform place = UnityEngine.GameObject.Find("characterPos").transform;
        int shown = 0;
        for (int i = 0; i < place.childCount; i++)
        {
            if (place.GetChild(i).gameObject.activeSelf) shown++;
        }
        return shown;
    }

    [Fact]
    public void ANewPlayerIsRefusedWhereTheChainChecksAndEntersTheWorldThroughTheSelector()
    {
        Client.Boot();
        string account = "starter" + DateTime.Now.Ticks % 100000;
        string name = "Nova" + DateTime.Now.Ticks % 1000;

        Register(string.Empty, string.Empty);
        Client.Wait("MessageBox");
        Client.Shows("Please enter an account name.");
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Client.Click("SignInView/OnClickGoback");
        Register(account, "secret");
        Client.Wait("ServerSelector");
        ServerItem own = (ServerItem)ServerDataCache.Instance._serverListConfig._recommand[0];
        string server = own.gsName;
        Client.Shows("ServerSelector/m_rec_serverItemGrid/1000/ServerName: " + server);
        // A page of the list with a server under maintenance until tomorrow and one that opens
        // tomorrow: a pick of either says until when and stays in the selector. The server itself
        // is listed as opening two seconds from the server's time: then it turns normal, and a pick
        // goes on to the login form.
        Client.Click("ServerSelector/m_serverRangeItemGrid/1001");
        Client.Frames(5);
        Client.Shows("ServerSelector/m_serverItemGrid/1000/ServerName: " + server);
        DateTime tomorrow = DateTime.Now.AddDays(1);
        uint unix = (uint)DateTimeOffset.Now.AddDays(1).ToUnixTimeSeconds();
        NetPacket page = Packets.Make(GLOBAL_OPCODE.LC_GET_SERVER_LIST_RESP, 0u, 3u, (byte)3,
            2u, 2u, "Closed", "127.0.0.1", (ushort)1, 0u, 0u, unix, 0u, false, 4u, 0u, 0u, false,
            3u, 3u, "Soon", "127.0.0.1", (ushort)1, unix, 0u, 0u, 0u, false, 0u, 0u, 0u, false,
            own.gsLogicId, own.gsPhyId, server, own.gsIp, own.gsListenPort, Hero.MyHero.GlobalServerTime + 2, 0u, 0u, 0u, false, 0u, own.configType, own.serverbuildversion, false);
        page.Content.Position = 0;
        Hero.MyHero.GlobalServerSession.QueuePacket(page);
        Assert.True(Client.RunUntil(() => Client.Screen().Contains("m_serverItemGrid/1001/ServerName: Soon"), 5), Client.Screen());
        Client.Click("ServerSelector/m_serverItemGrid/1000");
        Client.Shows(string.Format("This server is under maintenance until {0}/{1} {2}:{3:D2}.", tomorrow.Month, tomorrow.Day, tomorrow.Hour, tomorrow.Minute));
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Assert.True(Client.IsOpen("ServerSelector"));
        Client.Click("ServerSelector/m_serverItemGrid/1001");
        Client.Shows(string.Format("This server opens on {0}/{1} at {2}:00.", tomorrow.Month, tomorrow.Day, tomorrow.Hour));
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Client.Frames(90);
        Client.Click("ServerSelector/m_serverItemGrid/1002");
        Client.Wait("ServerLoginForm");
        Client.Shows("ServerLoginForm/loginServerName: " + server);
        Client.Click("ServerLoginForm/OnClickBack");
        Client.Wait("Login_Panel");
        Register(account, "other");
        Refused("That account name is taken.");
        Assert.True(Client.IsOpen("SignInView"));
        Client.Click("SignInView/OnClickGoback");

        Login(account, string.Empty);
        Client.Wait("MessageBox");
        Client.Shows("Please enter the password.");
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Login(account, "wrong");
        Refused("The account name or the password is wrong.");
        Assert.False(Client.IsOpen("ServerLoginForm"));
        Login(account, "secret");
        Assert.True(Client.RunUntil(() => Client.IsOpen("ServerLoginForm") && Hero.MyHero.GlobalServerSession.currentServer != null, 10), Client.Screen());

        // The game server puts the login in its queue: its packet comes in the frame that the session
        // connects, before the login's answer, which closes the queue form.
        Assert.True(Program.Click("ServerLoginForm/OnClickContinue"));
        Packets.Receive(GAME_OPCODE.SMSG_LOGIN_PENDING, 7u);
        Client.Shows("LoginPendingForm/lblNum: 7", "LoginPendingForm/lblServer: " + Hero.MyHero.GlobalServerSession.currentServer.gsName);
        Refused("You are in the login queue. Please wait.");
        Client.Wait("RoleCreator");
        Assert.False(Client.IsOpen("LoginPendingForm"));

        // The creator opens on the picked class, the first entry of the class grid: the Warrior's model
        // stands at the login scene's characterPos and, once loaded, his first skills show (spell_learn's
        // 10001001-10003001, which ResetSkill names), the first one described.
        Assert.True(Client.RunUntil(() => Client.Screen().Contains("RoleCreator/talentSpellGrid/1002/lbl_name: Whirlwind"), 5), Client.Shown());
        Client.Shows("RoleCreator/classDesc: Fights up close in heavy armour.", "RoleCreator/calssName: Heavy Strike",
            "RoleCreator/calssDesc: A heavy blow at the foe in front.");
        Assert.Equal(1, Models());
        // A tap on a class in the grid previews it in place of the one before; a tap on a skill
        // describes it.
        Client.Click("RoleCreator/classGrid/1001");
        Assert.True(Client.RunUntil(() => Client.Screen().Contains("RoleCreator/talentSpellGrid/1001/lbl_name: War Cry"), 5), Client.Shown());
        Client.Shows("RoleCreator/classDesc: Trades defence for fury.", "RoleCreator/talentSpellGrid/1000/lbl_name: Cleave",
            "RoleCreator/calssName: Cleave", "RoleCreator/calssDesc: Hits every foe in front of the axe.");
        Assert.Equal(1, Models());
        Client.Click("RoleCreator/talentSpellGrid/1001");
        Client.Shows("RoleCreator/calssName: War Cry", "RoleCreator/calssDesc: A roar that raises the berserker's attack.");
        // A pick in the class list previews its first entry, the class itself: the Warrior again,
        // the Gunner, then the Warrior.
        Client.Click("RoleCreator/classSelectGrid/1000");
        Assert.True(Client.RunUntil(() => Client.Screen().Contains("RoleCreator/talentSpellGrid/1002/lbl_name: Whirlwind"), 5), Client.Shown());
        Client.Shows("RoleCreator/classDesc: Fights up close in heavy armour.");
        Assert.Equal(1, Models());
        Client.Click("RoleCreator/classSelectGrid/1001");
        Assert.True(Client.RunUntil(() => Client.Screen().Contains("RoleCreator/talentSpellGrid/1002/lbl_name: Backstep"), 5), Client.Shown());
        Client.Shows("RoleCreator/calssName: Quick Shot", "RoleCreator/calssDesc: Two fast shots at one foe.");
        Assert.Equal(1, Models());
        Client.Click("RoleCreator/classSelectGrid/1000");
        Assert.True(Client.RunUntil(() => Client.Screen().Contains("RoleCreator/talentSpellGrid/1002/lbl_name: Whirlwind"), 5), Client.Shown());
        Client.Click("RoleCreator/talentSpellGrid/1001");
        Client.Shows("RoleCreator/calssName: Charge", "RoleCreator/calssDesc: Rushes at a foe and knocks him down.");

        int creates = Client.Count("CMSG_CHARACTER_CREATE(");
        Client.Type("RoleCreator/AccountName", " ");
        Client.Click("RoleCreator/OnClickCreate");
        Refused("Please enter a name.");
        Client.Type("RoleCreator/AccountName", "Nova-1");
        Client.Click("RoleCreator/OnClickCreate");
        Refused("The name holds characters that are not allowed.");
        Client.Type("RoleCreator/AccountName", "Novanovanovanov");
        Client.Click("RoleCreator/OnClickCreate");
        Refused("The name must be 2 to 14 characters long.");
        Assert.Equal(creates, Client.Count("CMSG_CHARACTER_CREATE("));
        // The random name button draws from random_name: a common name for the class, or a given and
        // a family name once the naming style is switched.
        Client.Click("RoleCreator/OnClickRandom");
        Assert.Matches("input RoleCreator/AccountName: \"(Aldric|Corwin)\"", Client.Screen());
        Client.Click("RoleCreator/OnClickFireName");
        Client.Click("RoleCreator/OnClickRandom");
        Client.Shows("input RoleCreator/AccountName: \"BranStone\"");

        Client.Type("RoleCreator/AccountName", name);
        Client.Click("RoleCreator/OnClickCreate");
        Client.Wait("RoleSelector");
        Client.Shows("RoleSelector/lblRoleNames0: " + name, "RoleSelector/lblRoleLevels0: 1");
        Assert.Contains("name=\"" + name + "\" cls=1", Client.Last("CMSG_CHARACTER_CREATE("));
        // Entering the map logs no exception in the engine's log (client.log).
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            Client.Click("RoleSelector/OnClickEnter");
            Client.Wait("MainView");
            Client.Shows("MainView/lbl_name: " + name, "MainView/PlayerLevel: 1");
            Assert.True(Client.RunUntil(() => !Client.IsOpen("LoadingForm"), 30), Client.Screen());
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.False(log.ToString().Contains("[Exception]"), log.ToString());
    }
}
