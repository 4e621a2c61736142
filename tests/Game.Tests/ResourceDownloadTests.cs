using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Xunit;
using ZalleVik;

// The resource check and download that the start runs before the login panel, against the
// folder the server stand-in names (stubs/GameServer/res/).
public class ResourceDownloadTests
{
    static string Md5(byte[] data)
    {
        return BitConverter.ToString(MD5.Create().ComputeHash(data)).Replace("-", "").ToLowerInvariant();
    }

    // The start asks the global server where the resources are; readme.txt comes before the login (the
    // entry step); notice.txt (step 4) comes over http in the background (the silent step,
    // DownLoadByHttp), and each is recorded in the local version list.
    [Fact]
    public void TheStartDownloadsTheServersNewerFilesAndRecordsThemLocally()
    {
        Client.Boot();
        Assert.Contains("<- global CL_RES_SERVER(17)", Client.ServerLog);
        Assert.Contains("<- http GET /PC/readme.txt 200", Client.ServerLog);
        string local = DownLoadManager.LOCAL_RES_PATH;
        Assert.Equal("16cdfc8dbc175c2aa293e19f8cf8d7f9", Md5(File.ReadAllBytes(Path.Combine(local, "readme.txt"))));
        string notice = Path.Combine(local, "notice.txt");
        Assert.True(Client.RunUntil(() => File.Exists(notice) && File.ReadAllText(Path.Combine(local, "version.txt")).Contains("notice.txt,"), 10), "the silent download did not finish");
        Assert.Equal("e09c1285cacd18d67944a74600957bbe", Md5(File.ReadAllBytes(notice)));
        Assert.Contains("<- http GET /PC/notice.txt", Client.ServerLog);
        string versions = File.ReadAllText(Path.Combine(local, "version.txt"));
        Assert.Contains("readme.txt,16cdfc8dbc175c2aa293e19f8cf8d7f9,63,", versions);
        Assert.Contains("notice.txt,e09c1285cacd18d67944a74600957bbe,60,4,", versions);
    }

    // CompareVersion: a file whose md5 matches the local list stays, a changed one of the entry
    // step is downloaded at once, one of the silent step is left to the background download.
    [Fact]
    public void ChangedFilesAreSplitIntoTheEntryAndTheSilentDownload()
    {
        Client.Boot();
        DownLoadManager down = DownLoadManager.Instance;
        Assert.True(Client.RunUntil(() => !down.IsStep(DownLoadStep.DLS_Silence), 10), "the start's silent download did not finish");
        string server = Path.Combine(Path.GetTempPath(), "res-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(server);
        byte[] news = Encoding.ASCII.GetBytes("today's news");
        File.WriteAllBytes(Path.Combine(server, "news.txt"), news);
        File.WriteAllText(Path.Combine(server, "version.txt"),
            "readme.txt,16cdfc8dbc175c2aa293e19f8cf8d7f9,63\n" +
            "news.txt," + Md5(news) + "," + news.Length + ",3,1\n" +
            "later.txt,00000000000000000000000000000000,5,4,1\n" +
            "not a file line\n");
        string url = DownLoadManager.SERVER_RES_URL;
        int client = down.GetClientVersion(DownLoadStep.DLS_EnterDown);
        int serverVersion = down.GetServerVersion(DownLoadStep.DLS_EnterDown);
        try
        {
            DownLoadManager.SERVER_RES_URL = new Uri(server).AbsoluteUri + "/";
            down.SetClientVersion(DownLoadStep.DLS_EnterDown, 1);
            down.SetServerVersion(DownLoadStep.DLS_EnterDown, 2);
            down.DoStep(DownLoadStep.DLS_EnterDown);
            Assert.True(Client.RunUntil(() => down.IsState(DownLoadState.DLS_S_Pop), 10), "no download was offered");
            Assert.Equal((float)news.Length, down.m_fTotalSizeCount);
            Assert.True(down.HasNeedDownLoadFile(DownLoadStep.DLS_Silence));
            down.DoStepBeginFinished();
            Assert.True(Client.RunUntil(() => down.IsState(DownLoadState.DLS_S_Finished), 10), "the download did not finish");
            Assert.Equal(news, File.ReadAllBytes(Path.Combine(DownLoadManager.LOCAL_RES_PATH, "news.txt")));
            Assert.Contains("news.txt," + Md5(news), File.ReadAllText(Path.Combine(DownLoadManager.LOCAL_RES_PATH, "version.txt")));
        }
        finally
        {
            // The same list as the local one: nothing is left to download.
            File.WriteAllText(Path.Combine(server, "version.txt"), "readme.txt,16cdfc8dbc175c2aa293e19f8cf8d7f9,63\n");
            down.DoStep(DownLoadStep.DLS_EnterDown);
            Client.RunUntil(() => down.IsState(DownLoadState.DLS_S_Finished), 10);
            DownLoadManager.SERVER_RES_URL = url;
            down.SetClientVersion(DownLoadStep.DLS_EnterDown, client);
            down.SetServerVersion(DownLoadStep.DLS_EnterDown, serverVersion);
        }
        Assert.False(down.HasNeedDownLoadFile(DownLoadStep.DLS_Silence));
    }

    // A resource server of the test's own on http, as DownLoadByHttp asks (HEAD for the size, then GET):
    // it serves Files whole; a GET of Held waits until Release. Requests counts the requests of Held.
    sealed class HttpRes : IDisposable
    {
        readonly HttpListener m_Listener = new HttpListener();
        readonly ManualResetEventSlim m_Released = new ManualResetEventSlim(false);
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly string Url = "http://127.0.0.1:" + Client.FreePort() + "/";
        public string Held;
        public int Requests;

        public HttpRes()
        {
            m_Listener.Prefixes.Add(Url);
            m_Listener.Start();
            new Thread(() =>
            {
                while (m_Listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext c = m_Listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => { try { Serve(c); } catch (Exception) { } });
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }

        void Serve(HttpListenerContext c)
        {
            string name = c.Request.Url.AbsolutePath.TrimStart('/');
            if (name == Held)
            {
                Interlocked.Increment(ref Requests);
                if (c.Request.HttpMethod == "GET")
                {
                    m_Released.Wait();
                }
            }
            byte[] data;
            lock (Files)
            {
                Files.TryGetValue(name, out data);
            }
            c.Response.StatusCode = data == null ? 404 : 200;
            if (data != null)
            {
                c.Response.ContentLength64 = data.Length;
                if (c.Request.HttpMethod == "GET")
                {
                    c.Response.OutputStream.Write(data, 0, data.Length);
                }
            }
            c.Response.Close();
        }

        public void Release()
        {
            m_Released.Set();
        }

        public void Dispose()
        {
            Release();
            m_Listener.Close();
        }
    }

    // From the start's finished download, a check against a server of the test's own (a newer
    // version), then the start's addresses and versions back.
    static void Check(Action<DownLoadManager, HttpRes> test)
    {
        Client.Boot();
        DownLoadManager down = DownLoadManager.Instance;
        Assert.True(Client.RunUntil(() => !down.IsStep(DownLoadStep.DLS_Silence), 10), "the start's silent download did not finish");
        string url = DownLoadManager.SERVER_RES_URL, local = DownLoadManager.LOCAL_RES_URL;
        int client = down.GetClientVersion(DownLoadStep.DLS_EnterDown), server = down.GetServerVersion(DownLoadStep.DLS_EnterDown);
        using (HttpRes res = new HttpRes())
        {
            try
            {
                DownLoadManager.SERVER_RES_URL = res.Url;
                down.SetClientVersion(DownLoadStep.DLS_EnterDown, 1);
                down.SetServerVersion(DownLoadStep.DLS_EnterDown, 2);
                test(down, res);
            }
            finally
            {
                res.Release();
                Client.RunUntil(() => !down.IsStep(DownLoadStep.DLS_Silence), 10);
                DownLoadManager.SERVER_RES_URL = url;
                DownLoadManager.LOCAL_RES_URL = local;
                down.SetClientVersion(DownLoadStep.DLS_EnterDown, client);
                down.SetServerVersion(DownLoadStep.DLS_EnterDown, server);
                down.m_bNeedRetry = false;
                down.DoStep(DownLoadStep.DLS_Finished);
            }
        }
    }

    // The check (the local list's readme.txt and a file of the silent step, listed with its hash), then
    // the silent download, as the update screen begins it on wifi.
    static void DownloadSilently(DownLoadManager down, HttpRes res, string file, byte[] listed)
    {
        lock (res.Files)
        {
            res.Files["version.txt"] = Encoding.ASCII.GetBytes("readme.txt,16cdfc8dbc175c2aa293e19f8cf8d7f9,63\n" +
                file + "," + Md5(listed) + "," + listed.Length + ",4,1\n");
        }
        down.DoStep(DownLoadStep.DLS_EnterDown);
        Assert.True(Client.RunUntil(() => down.IsState(DownLoadState.DLS_S_Finished) && down.HasNeedDownLoadFile(DownLoadStep.DLS_Silence), 10), "the check left nothing to the silent download");
        down.DoStep(DownLoadStep.DLS_Silence);
        down.ResumeSilenceDown();
    }

    // The silent download, stopped while its request hangs and resumed (on wifi, at once), goes on in the
    // one thread that has the file, and the file comes once the request is answered; a second thread
    // would take the same list and the same local file.
    [Fact]
    public void ASilentDownloadResumedWhileItsRequestHangsKeepsOneThread()
    {
        Check((down, res) =>
        {
            byte[] hint = Encoding.ASCII.GetBytes("a slow hint");
            res.Files["hint.txt"] = hint;
            res.Held = "hint.txt";
            DownloadSilently(down, res, "hint.txt", hint);
            Assert.True(Client.RunUntil(() => res.Requests == 2, 10), "the download did not ask for the file");
            down.StopSilenceDown();
            Assert.False(Client.RunUntil(() => res.Requests > 2, 2), "a second download began beside the first");
            res.Release();
            Assert.True(Client.RunUntil(() => down.IsStep(DownLoadStep.DLS_Finished), 10), "the download did not finish");
            Assert.Equal(hint, File.ReadAllBytes(DownLoadManager.LOCAL_RES_PATH + "hint.txt"));
        });
    }

    // A file whose bytes fail the listed hash goes: the next check downloads it afresh, where the bad
    // copy at full length would fail again at every later try.
    [Fact]
    public void AFileFailingItsHashIsDownloadedAfreshOnTheNextCheck()
    {
        Check((down, res) =>
        {
            byte[] good = Encoding.ASCII.GetBytes("the right tips");
            res.Files["tips.txt"] = Encoding.ASCII.GetBytes("the wrong tips");
            res.Held = "tips.txt";
            res.Release();
            DownloadSilently(down, res, "tips.txt", good);
            Assert.True(Client.RunUntil(() => res.Requests == 2 && !down.m_bSilenceRunning, 10), "the download did not end");
            Assert.True(down.IsStep(DownLoadStep.DLS_Silence));
            lock (res.Files)
            {
                res.Files["tips.txt"] = good;
            }
            DownloadSilently(down, res, "tips.txt", good);
            Assert.True(Client.RunUntil(() => down.IsStep(DownLoadStep.DLS_Finished), 10), "the download did not finish");
            Assert.Equal(good, File.ReadAllBytes(DownLoadManager.LOCAL_RES_PATH + "tips.txt"));
        });
    }

    // A read that stalls on every try and whose failure is not handed on as an error (the local version
    // list) asks for a retry, as the update screen shows it, where its callback got no download at all.
    [Fact]
    public void AReadStallingOnEveryTryAsksForARetry()
    {
        Check((down, res) =>
        {
            res.Held = "version.txt";
            DownLoadManager.LOCAL_RES_URL = res.Url;
            down.DoStep(DownLoadStep.DLS_EnterDown);
            Assert.True(Client.RunUntil(() => down.m_bNeedRetry, 60), "no retry was asked for");
            Assert.Equal(5, res.Requests);
        });
    }

    // The program started again over the same folders: the splash, the resource check, back to the
    // login panel.
    static void StartAgain()
    {
        MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SPLASH);
        Client.Wait("SplashForm");
        Assert.True(Client.RunUntil(() => !Client.IsOpen("SplashForm") && !Client.IsOpen("ResUpdateForm") && !Client.IsOpen("LoadingForm")
            && Client.IsOpen("Login_Panel"), 30), "the start did not reach the login panel:\n" + Client.Screen());
    }

    // The build's own package (the streaming assets' version.txt and the zips it names): a start with
    // no download flag unpacks it, each file into its own folder; the finished download leaves its
    // flag (RawFile.flag), and the next start leaves the package alone, so a file changed since stays.
    // Its classes run before any test enters the world (StartFirst), as a start leaves the world.
    [Fact]
    public void ThePackageIsUnpackedIntoItsFoldersOnce()
    {
        Client.Boot();
        string local = DownLoadManager.LOCAL_RES_PATH;
        string flag = local + "RawFile.flag";
        Assert.True(Client.RunUntil(() => File.Exists(flag), 10), "the first start left no flag");
        string package = Path.Combine(Path.GetTempPath(), "package-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(package);
        using (ZipArchive zip = ZipFile.Open(Path.Combine(package, "pack.zip"), ZipArchiveMode.Create))
        {
            foreach (string name in new[] { "pack/a/one.txt", "pack/b/two.txt", "pack/a/three.txt" })
            {
                using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open()))
                {
                    w.Write(Path.GetFileName(name));
                }
            }
        }
        byte[] bytes = File.ReadAllBytes(Path.Combine(package, "pack.zip"));
        string readme = File.ReadAllLines(local + "version.txt").First(l => l.StartsWith("readme.txt,"));
        File.WriteAllText(Path.Combine(package, "version.txt"), readme + "\npack.zip," + Md5(bytes) + "," + bytes.Length + "\n");
        string raw = DownLoadManager.Local_RAW_URL;
        try
        {
            DownLoadManager.Local_RAW_URL = new Uri(package).AbsoluteUri + "/";
            File.Delete(flag);
            StartAgain();
            Assert.Equal("three.txt", File.ReadAllText(local + "pack/a/three.txt"));
            Assert.Equal("two.txt", File.ReadAllText(local + "pack/b/two.txt"));
            Assert.False(File.Exists(local + "pack/b/three.txt"));
            Assert.True(Client.RunUntil(() => File.Exists(flag), 10), "the download left no flag");
            File.WriteAllText(local + "pack/a/one.txt", "newer");
            StartAgain();
            Assert.Equal("newer", File.ReadAllText(local + "pack/a/one.txt"));
        }
        finally
        {
            DownLoadManager.Local_RAW_URL = raw;
        }
    }
}
