// Stand-in for the Unity player: makes the first scene, runs frames and reads typed commands.
namespace Player;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.Error.WriteLine("Player: nothing to start yet");
        return 0;
    }
}
