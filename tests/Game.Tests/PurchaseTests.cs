/*
 * Covers two flows. Buying in the shop ends in the failure message with the buttons unlocked, and
 * the server records one order for product serial 1 while quartz stays unchanged. Losing app focus
 * registers local notifications, including a delayed event stamina one, and regaining focus clears
 * them all.
 */
using ENUM;

namespace Game.Tests;

public class PurchaseTests
{
    private const string Failure = "The purchase could not be completed.";

    [Fact]
    public void TappingTheShopsProductEndsInTheFailureMessageAndTheServerGrantsNothing()
    {
        using var game = new GameSession();
        game.IntoLobby();
        int quartz = game.Read(a => a.Currencies["quartz"]);

        Assert.Contains("quartz_60/Text: 60", game.Run("tap diamond_btn"));
        Assert.Contains(Failure, game.Run("tap quartz_60"));
        Assert.False(GameManager.Instance.IsButtonLocked);
        // Orders and the account are read under the server's Sync lock, the lock every test here
        // takes for direct access to server state.
        lock (game.Server.Sync)
        {
            Assert.Equal("1", Assert.Single(game.Server.Orders.Values).ProductSerial);
            Assert.Equal(quartz, game.Account().Currencies["quartz"]);
        }
    }

    [Fact]
    public void LosingFocusRegistersNotificationsAndGettingItBackClearsThem()
    {
        using var game = new GameSession();
        game.IntoLobby();

        game.Run("focus off");
        Assert.Contains(ElneRo.API.LocalNotifications, n => n.title == "Event stamina" && n.delaySeconds > 0);

        game.Run("focus on");
        Assert.Empty(ElneRo.API.LocalNotifications);
    }
}
