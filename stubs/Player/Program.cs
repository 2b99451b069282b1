// Stand-in for the Unity player: the start.
namespace Player;

public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
