namespace Game.Tests;

public class BuildTests
{
    [Fact]
    public void GameAssemblyLoads()
    {
        Assert.Equal("Game", System.Reflection.Assembly.Load("Game").GetName().Name);
    }
}
