/*
 * Tests the cave screen against the local game server. Strong enemies are planted in the server's
 * table for the account's uid before the screen opens. A fight then spends one of its three tries,
 * an expired enemy drops from the list and a late fight against it is refused, a sweep shows its
 * rounds and pays gold, and a new account sees floor 1 rewards with nothing to sweep. Server data
 * is read and written under Server.Sync.
 */
using GameServer;
using UnityEngine.SceneManagement;

namespace Game.Tests;

public class CaveTests
{
    /// <summary>
    /// A player in the lobby whose cave holds the given strong enemies (stage → seconds left), on
    /// the cave screen, which fetches the cave's state when it opens.
    /// </summary>
    private static GameSession Cave(Action<Account> change = null, params (string stage, int seconds)[] enemies)
    {
        // The session is returned undisposed; each test owns it through using.
        var game = new GameSession();
        game.IntoLobby(change);
        // Each enemy gets ExpiredAt = Server.Now() + seconds and three fights, so ("1001", 3600)
        // lives an hour and ("1001", 2) two seconds.
        lock (game.Server.Sync)
            game.Server.CaveEnemies[game.Account().Uid] = enemies.ToDictionary(e => e.stage,
                e => new StrongEnemy { ExpiredAt = Server.Now() + e.seconds, FightsLeft = 3 });
        // The enemies are set before the screen opens, so the cave's fetch on opening already sees
        // them.
        game.Run("open Cave");
        return game;
    }

    [Fact]
    public void AStrongEnemyIsFought()
    {
        using var game = Cave(null, ("1001", 3600));
        string shown = game.Run("open CaveStrongEnemy");
        Assert.Contains("strongEnemy_Obj(Clone)/name_Text: Shadow Beast", shown);
        Assert.Contains("strongEnemy_Obj(Clone)/tip_Text: Fights left: 3", shown);

        // Starting the fight moves to the Gameplay scene. The server takes one fight off the enemy
        // (3 becomes 2) and records cave_1001 as the account's entered stage.
        game.Run("tap start_Btn");
        Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
        Assert.Equal("cave_1001", DataManager.Instance.CurrentStageID);
        lock (game.Server.Sync)
        {
            Assert.Equal(2, game.Server.CaveEnemies[game.Account().Uid]["1001"].FightsLeft);
            Assert.Equal("cave_1001", game.Account().EnteredStage);
        }
    }

    [Fact]
    public void AStrongEnemyWhoseTimeIsUpLeavesTheList()
    {
        // The enemy has two seconds to live. The list fetched when the cave opened still holds it,
        // then three real seconds pass so the server's clock is past ExpiredAt.
        using var game = Cave(null, ("1001", 2));
        Assert.True(GameAPI.Instance.GetCave_Current().enemy_list.ContainsKey("1001"));
        Thread.Sleep(3000);
        string shown = game.Run("open CaveStrongEnemy");
        Assert.Contains("title_Text: Strong Enemies", shown);
        Assert.DoesNotContain("strongEnemy_Obj(Clone)", shown);

        // A Fight sent after the time is up, from a row that had not yet gone, is refused.
        GameAPI.Instance.Cave_Special_Fight_Start(1001);
        // The refusal text appears after a second of frames, and the game stays in the Menu scene.
        Assert.Contains("This strong enemy is gone.", game.Run("wait 1"));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheSweepResultPlaysEachFloor()
    {
        // With floor 3 reached, the sweep shows Round 1 and Round 2 and pays between 1300 and 3800
        // gold in all.
        using var game = Cave(account => account.CaveFloor = 3);
        int gold = game.Account().Currencies["gold"];
        string shown = game.Run("tap sweep_btn", "wait 2");
        Assert.Contains("sweepOneSlotObj(Clone)/Title/Text: Round 1", shown);
        Assert.Contains("sweepOneSlotObj(Clone)/Title/Text: Round 2", shown);
        Assert.Contains("sweepCompleteObj(Clone)/Text: Sweep Complete", shown);
        lock (game.Server.Sync)
            Assert.InRange(game.Account().Currencies["gold"] - gold, 1300, 3800);

        Assert.DoesNotContain("[Popup_CaveSweepResult]", game.Run("tap confirmBtnObj"));
        // After the result is closed, today's floor is 3, and a second sweep the same day is
        // refused with a message.
        Assert.Equal(3, GameAPI.Instance.GetCave_Current().today_floor);
        Assert.Contains("There is nothing to sweep today.", game.Run("tap sweep_btn"));
    }

    [Fact]
    public void TodaysFloorShowsItsRewardsAndANewAccountHasNothingToSweep()
    {
        using var game = Cave();
        string shown = game.Run("show");
        // A new account sees floor 1 rewards: an item of 500 and ranItem_Obj with a count of 2.
        Assert.Contains("rewardList/title_Text: Floor 1 Rewards", shown);
        Assert.Contains("rewardList/item_Obj(Clone)/count_Text: 500", shown);
        Assert.Contains("rewardList/ranItem_Obj/count_Text: 2", shown);

        shown = game.Run("tap sweep_btn");
        Assert.Contains("There is nothing to sweep today.", shown);
        Assert.DoesNotContain("[Popup_CaveSweepResult]", shown);
    }
}
