using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;
using ZalleVik;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The client as the start runs it: the first scene is built once per test run, pointed at the
// game-server stand-in (started here on free ports), and frames run on demand.
public static class Client
{
    const float FrameTime = 1f / 30f;
    static bool s_Booted;
    static int s_Accounts;
    static Process s_Server;

    public static string ServerLog { get { lock (s_ServerLog) return s_ServerLog.ToString(); } }
    static readonly System.Text.StringBuilder s_ServerLog = new System.Text.StringBuilder();

    // Up to the login panel, once.
    public static void Boot()
    {
        if (s_Booted)
        {
            return;
        }
        s_Booted = true;
        string run = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = Path.Combine(run, "persistent");
        Application.dataPath = Path.Combine(run, "Data");
        Directory.CreateDirectory(Application.persistentDataPath);
        int globalPort = FreePort();
        StartServer(globalPort, FreePort());
        Program.BuildFirstScene("127.0.0.1", globalPort);
        Assert.True(RunUntil(() => IsOpen("Login_Panel"), 60), "the login panel did not open:\n" + Program.ScreenText());
    }

    // A new account, registered and logged in, with a new character, in the map with the main view.
    // Returns the character's name.
    public static string EnterWorld()
    {
        Boot();
        if (IsOpen("MainView"))
        {
            return Hero.MyHero.Name;
        }
        string account = "tester" + (++s_Accounts) + DateTime.Now.Ticks % 100000;
        string name = "Hero" + s_Accounts + DateTime.Now.Ticks % 1000;
        Click("Login_Panel/OnClickRegister");
        Wait("SignInView");
        Type("SignInView/User", account);
        Type("SignInView/PassWord", "secret");
        Type("SignInView/PassWordConfirm", "secret");
        Click("SignInView/OnClickSignIn");
        Wait("ServerSelector");
        Click("ServerSelector/OnClickContinue");
        Wait("ServerLoginForm");
        Click("ServerLoginForm/OnClickBack");
        Wait("Login_Panel");
        Type("Login_Panel/Account", account);
        Type("Login_Panel/PassWord", "secret");
        Click("Login_Panel/OnClickLogin");
        Assert.True(RunUntil(() => IsOpen("ServerLoginForm") && Hero.MyHero.GlobalServerSession.currentServer != null, 30), "no server after login:\n" + Screen());
        Click("ServerLoginForm/OnClickContinue");
        Wait("RoleCreator");
        // A second on the creator, as the README's example waits: it loads the class's model on
        // opening, and a Create before the load ends closes it under the load's callback.
        Frames(30);
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            Type("RoleCreator/AccountName", name);
            Click("RoleCreator/OnClickCreate");
            Wait("RoleSelector");
            Click("RoleSelector/OnClickEnter");
            Wait("MainView");
            // The map's load ends (LoadComplete.LoadSceneFinished: the loading form closes and the map's
            // requests go out) after the main view opens; the tests count requests from then on.
            Assert.True(RunUntil(() => !IsOpen("LoadingForm"), 30), "the map did not finish loading:\n" + Screen());
        }
        finally
        {
            Console.SetOut(console);
        }
        // Entering the world logs no exception in the engine's log.
        Assert.DoesNotContain("[Exception]", log.ToString());
        return name;
    }

    // A drag on the joystick, as the start's drag line makes it, until the finger is lifted.
    public static void Drag(float dx, float dy, float seconds)
    {
        Program.Drag(dx, dy, seconds);
        Assert.True(RunUntil(() => Input.touchCount == 0, seconds + 10), "the drag did not end");
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Frame();
        }
    }

    // Runs frames until the condition holds or the seconds of real time are up.
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > seconds)
            {
                return false;
            }
            Frame();
        }
        return true;
    }

    public static void Wait(string form)
    {
        Assert.True(RunUntil(() => IsOpen(form), 30), form + " did not open:\n" + Program.ScreenText());
    }

    public static bool IsOpen(string form)
    {
        return Program.FindOpenForm(form) != null;
    }

    public static T Form<T>(string form) where T : Form
    {
        Form found = Program.FindOpenForm(form);
        Assert.True(found != null, form + " is not open:\n" + Program.ScreenText());
        return (T)found;
    }

    public static void Click(string path)
    {
        Assert.True(Program.Click(path), "nothing to click at " + path + ":\n" + Program.ScreenText());
        Frame();
    }

    public static void Type(string path, string text)
    {
        GameObject field = Program.FindObject(path);
        Assert.True(field != null && field.GetComponent<UIInput>() != null, "no input at " + path);
        field.GetComponent<UIInput>().value = text;
    }

    public static string Screen()
    {
        return Program.ScreenText();
    }

    // Each text is on the screen.
    public static void Shows(params string[] texts)
    {
        string screen = Screen();
        foreach (string text in texts)
        {
            Assert.True(screen.Contains(text), "not shown: " + text + "\n" + screen);
        }
    }

    // The hint bubble's text (HintUILayer.PopMsgBox), cleared when asked.
    public static string Hint(bool clear = false)
    {
        BubblingBoxOnlyOne[] boxes = HintUILayer.Instance.GetComponentsInChildren<BubblingBoxOnlyOne>(true);
        if (boxes.Length == 0)
        {
            return string.Empty;
        }
        string text = boxes[0].tipsLabel.text;
        if (clear)
        {
            boxes[0].tipsLabel.text = string.Empty;
        }
        return text;
    }

    // The screen and the hint bubble's text, which is then cleared.
    public static string Shown()
    {
        return Screen() + "tip: " + Hint(true) + "\n";
    }

    // What Shown() gives; then the open message box, if any, is confirmed.
    public static string Message()
    {
        string text = Shown();
        if (IsOpen("MessageBox"))
        {
            Click("MessageBox/ButtonPanel/btn_confirm");
        }
        return text;
    }

    // Closes every form over the main view, message boxes too (without running their buttons).
    public static void CloseAll()
    {
        MainUILayer.Instance.ClearFormUntilMain();
        Frames(2);
    }

    // The hero stops walking: an auto-walk to an NPC or a place ends where the hero is.
    public static void Stand()
    {
        Hero.MyHero.CleanAutoWayInfo();
        Hero.MyHero.Controller.m_MovementComponent.StopFindWay();
    }

    // One of the hero's own values (money, counters) as the server's self-value update sets it: the
    // field count, a bit mask with that field's bit, then its value.
    public static void SelfValue(uint field, uint value)
    {
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_SELF_VALUE_UPDATE);
        p.Write((ushort)(field + 1));
        for (uint i = 0; i <= field / 8; i++)
        {
            p.Write((byte)(i == field / 8 ? 1 << (int)(field % 8) : 0));
        }
        p.Write(value);
        Receive(p);
    }

    public static void Money(CurrencyType type, uint value)
    {
        SelfValue(Hero.GetMoneyField((uint)type), value);
    }

    // The hero's level, as the server's value update sets it (unit field 42).
    public static void Level(int level)
    {
        Receive(Packets.Make(GAME_OPCODE.SMSG_VALUE_UPDATE, Hero.MyHero.Guid, (ushort)43, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)4, (uint)level));
        Assert.Equal(level, Hero.MyHero.Level);
    }

    // Once this returns, all the client has sent is in ServerLog: the stand-in logs packets in the
    // order they come, so once two pings sent now are logged (a heartbeat's may be on its way), so is
    // everything sent before them.
    public static void Flush()
    {
        int pings = Lines("<- game CMSG_PING(");
        Hero.MyHero.GameServerSession.SendPing();
        Hero.MyHero.GameServerSession.SendPing();
        Assert.True(RunUntil(() => Lines("<- game CMSG_PING(") >= pings + 2, 10), "the server stand-in did not log the pings");
    }

    // How many lines of the server's log hold all the texts, once what was sent has arrived.
    public static int Count(params string[] texts)
    {
        Flush();
        return Lines(texts);
    }

    // Runs until the server's log has more lines holding the text than before.
    public static void Sent(string text, int before)
    {
        Assert.True(RunUntil(() => Lines(text) > before, 10), "not sent: " + text + "\n" + ServerLog);
    }

    // The last line of the server's log holding the text (empty if none), once what was sent has arrived.
    public static string Last(string text)
    {
        Flush();
        return (ServerLog.Split('\n').LastOrDefault(l => l.Contains(text)) ?? string.Empty).Trim();
    }

    // A place in the server's log, once what was sent has arrived.
    public static int Mark()
    {
        Flush();
        return ServerLog.Length;
    }

    // The lines the server got since the mark with that opcode number, waiting a little for the first.
    public static string Since(int mark, int opcode)
    {
        string tag = "(" + opcode + ") ";
        RunUntil(() => ServerLog.Substring(mark).Contains(tag), 5);
        Flush();
        return string.Concat(ServerLog.Substring(mark).Split('\n').Where(l => l.Contains(tag)).Select(l => l + "\n"));
    }

    static int Lines(params string[] texts)
    {
        return ServerLog.Split('\n').Count(l => texts.All(l.Contains));
    }

    // Hands a packet to the game session as the socket does when one arrives, and runs a frame.
    public static void Receive(NetPacket packet)
    {
        packet.Content.Seek(0, SeekOrigin.Begin);
        Hero.MyHero.GameServerSession.QueuePacket(packet);
        Frame();
    }

    static void Frame()
    {
        EngineLoop.RunFrame(FrameTime);
        Program.MoveTouch();
        Thread.Sleep(1);
    }

    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static void StartServer(int globalPort, int gamePort)
    {
        // Built beside the tests: in the project's own bin folder, or under an --artifacts-path.
        string server = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "GameServer", "debug", "GameServer.dll"));
        if (!File.Exists(server))
        {
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "GameServer")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            server = Path.Combine(dir, "stubs", "GameServer", "bin", "Debug", "net10.0", "GameServer.dll");
        }
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + server + "\" " + globalPort + " " + gamePort);
        start.RedirectStandardOutput = true;
        start.UseShellExecute = false;
        s_Server = Process.Start(start);
        s_Server.OutputDataReceived += (sender, e) => { lock (s_ServerLog) s_ServerLog.AppendLine(e.Data); };
        s_Server.BeginOutputReadLine();
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => { if (!s_Server.HasExited) s_Server.Kill(); };
        Assert.True(SpinWait.SpinUntil(() => ServerLog.Contains("global session on"), 20000), "the server stand-in did not start");
    }
}
