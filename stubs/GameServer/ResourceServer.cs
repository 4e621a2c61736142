// Stand-in for the game's resource server: a plain http listener on 127.0.0.1 that serves the folder res/
// beside this program, as DownLoadManager fetches it (DownLoadByWWW with GET, DownLoadByHttp with HEAD for
// the size and GET from the byte where an earlier try stopped, "Range: bytes=N-").
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public static class ResourceServer
{
    // Starts serving on a free port; returns the address.
    public static string Start()
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        string address = "http://127.0.0.1:" + port + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(address);
        listener.Start();
        Thread thread = new Thread(() => Serve(listener));
        thread.IsBackground = true;
        thread.Start();
        return address;
    }

    private static void Serve(HttpListener listener)
    {
        string root = Path.Combine(AppContext.BaseDirectory, "res");
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            try
            {
                string path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/')));
                if (!path.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(path))
                {
                    response.StatusCode = 404;
                }
                else
                {
                    byte[] data = File.ReadAllBytes(path);
                    long start = 0;
                    string range = request.Headers["Range"];
                    if (range != null && range.StartsWith("bytes=") && long.TryParse(range.Substring(6).Split('-')[0], out start) && start > 0)
                    {
                        start = Math.Min(start, data.Length);
                        response.StatusCode = 206;
                        response.AddHeader("Content-Range", "bytes " + start + "-" + (data.Length - 1) + "/" + data.Length);
                    }
                    response.ContentLength64 = data.Length - start;
                    if (request.HttpMethod != "HEAD")
                        response.OutputStream.Write(data, (int)start, (int)(data.Length - start));
                }
                Connection.Print("<- http " + request.HttpMethod + " " + request.Url.AbsolutePath + " " + response.StatusCode);
            }
            catch (Exception e)
            {
                Connection.Print("!! http " + request.Url.AbsolutePath + ": " + e.Message);
            }
            finally
            {
                response.Close();
            }
        }
    }
}
