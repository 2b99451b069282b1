/*
 * Checks that Parse hands out one shared instance per id, compared by reference, and that ToString
 * returns the id.
 */
namespace Game.Tests;

public class Fruit : PartialEnum<Fruit>
{
    public static Fruit Apple => Parse("apple");
}

public class PartialEnumTests
{
    [Fact]
    public void ParseGivesOneValuePerId()
    {
        Fruit a = Fruit.Parse("apple");

        Assert.Same(a, Fruit.Apple);
        Assert.Same(Fruit.Parse("pear"), Fruit.Parse("pear"));
        Assert.NotSame(a, Fruit.Parse("pear"));
        Assert.Equal("apple", a.ToString());
    }
}
