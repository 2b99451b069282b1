/*
 * Checks that equipment stats read after a login come from the server's equipment tables, through
 * EquipStatManager's stat, rate and combined values.
 */
namespace Game.Tests;

public class EquipStatManagerTests
{
    // Equipment 10011: p_atk 10, +2 a level; rarity 2 adds 4; quality 2 adds 50 (% in StatValue).
    [Fact]
    public void StatsComeFromTheDownloadedEquipmentTables()
    {
        using var game = new GameSession();
        game.Run("wait 15", "tap touchButton_Obj", "tap OK_Button");

        EquipStatManager stats = EquipStatManager.Instance;
        Assert.Equal(33f, stats.StatValue("10011", 5, 2, 2), 3);
        Assert.Equal(72f, stats.RateValue("10011", 5, 2, 2, ENUM.StatType.p_atk), 3);
        Assert.Equal(72f, stats.MSStatValue("10011", 5, 2, 2), 3);
        // Asking for hp, a stat 10011 lacks, gives zero.
        Assert.Equal(0f, stats.StatValue("10011", 5, 2, 2, ENUM.StatType.hp));
    }
}
