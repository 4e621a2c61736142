// Stand-in for the game's servers: a console program that listens on 127.0.0.1 for the client's global
// session (account register and login, server list) and its game session (game-server login, characters,
// entering a map), each on its own port, serves its resources over http, and prints every packet it gets
// and sends.
// Usage: GameServer [globalPort] [gamePort]
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public static class Program
{
    public const int DEFAULT_GLOBAL_PORT = 7000;
    public const int DEFAULT_GAME_PORT = 7001;

    public static int Main(string[] args)
    {
        int globalPort = DEFAULT_GLOBAL_PORT;
        int gamePort = DEFAULT_GAME_PORT;
        if (args.Length > 2 || (args.Length > 0 && !int.TryParse(args[0], out globalPort)) || (args.Length > 1 && !int.TryParse(args[1], out gamePort)))
        {
            Console.Error.WriteLine("usage: GameServer [globalPort] [gamePort]   (defaults " + DEFAULT_GLOBAL_PORT + " " + DEFAULT_GAME_PORT + ")");
            return 2;
        }

        Store store = new Store();
        TcpListener global = Listen(globalPort);
        TcpListener game = Listen(gamePort);
        string resAddress = ResourceServer.Start();
        Connection.Print("global session on 127.0.0.1:" + globalPort + ", game session on 127.0.0.1:" + gamePort + " (the server list names this one), resources on " + resAddress);

        Thread gameThread = new Thread(() => Accept(game, () => new GameService(store)));
        gameThread.IsBackground = true;
        gameThread.Start();
        Accept(global, () => new GlobalService(store, (ushort)gamePort, resAddress));
        return 0;
    }

    private static TcpListener Listen(int port)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        return listener;
    }

    private static void Accept(TcpListener listener, Func<Service> service)
    {
        while (true)
        {
            Socket socket = listener.AcceptSocket();
            socket.NoDelay = true;
            Connection connection = new Connection(socket, service());
            Thread thread = new Thread(connection.Run);
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
