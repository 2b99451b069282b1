// Stand-in for the Unity player: the start. Reads typed commands from standard input or from a file.
namespace Player;

public static class Program
{
    public static int Main(string[] args)
    {
        var host = new PlayerHost(Console.Out);
        host.Boot();
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while (!host.Quitted && (line = input.ReadLine()) != null)
        {
            host.Run(line);
        }
        return 0;
    }
}
