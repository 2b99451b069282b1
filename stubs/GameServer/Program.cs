// Stand-in for the game's server: serves the client's api routes on 127.0.0.1.
namespace GameServer;

public static class Program
{
    public static int Main(string[] args)
    {
        int port = 8580;
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
        Console.Error.WriteLine($"GameServer: 127.0.0.1:{port} (no routes yet)");
        return 0;
    }
}
