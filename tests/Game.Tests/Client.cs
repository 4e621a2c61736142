using System;
using System.Diagnostics;
using System.IO;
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
        Type("RoleCreator/AccountName", name);
        Click("RoleCreator/OnClickCreate");
        Wait("RoleSelector");
        Click("RoleSelector/OnClickEnter");
        Wait("MainView");
        return name;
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
        Thread.Sleep(1);
    }

    static int FreePort()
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
