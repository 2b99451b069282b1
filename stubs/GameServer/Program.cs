// Stand-in for the game's server: serves the client's api routes on 127.0.0.1.
using System.Runtime.InteropServices;

namespace GameServer;

public static class Program
{
    public static int Main(string[] args)
    {
        int port = 8580;
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--port") port = int.Parse(args[i + 1]);

        using var server = new Server(port);
        server.Start();

        // Runs until Ctrl-C or SIGTERM; stdin is not read, so it keeps running in the background.
        var done = new ManualResetEventSlim();
        using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; done.Set(); });
        using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); });
        done.Wait();
        Console.Error.WriteLine("GameServer: stopped");
        return 0;
    }
}
