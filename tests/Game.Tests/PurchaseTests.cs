using ENUM;

namespace Game.Tests;

public class PurchaseTests
{
    private const string Failure = "The purchase could not be completed.";

    // The IAP screen is not among the files: the test calls GameManager as its product button would.
    [Fact]
    public void BuyingGemsEndsInTheFailureMessageAndTheServerGrantsNothing()
    {
        using var game = new GameSession();
        game.IntoLobby();
        int quartz;
        lock (game.Server.Sync) quartz = game.Account().Currencies["quartz"];
        bool queried = false, bought = false;

        GameManager.Instance.InitIAPInfo(new[] { "quartz_60" }, () => queried = true);
        Assert.Contains(Failure, game.Run("wait 1"));
        Assert.DoesNotContain(Failure, game.Run("tap OK_Button"));

        GameManager.Instance.Purchase("1", "quartz_60", () => bought = true);
        Assert.Contains(Failure, game.Run("wait 1"));
        Assert.False(queried);
        Assert.False(bought);
        Assert.False(GameManager.Instance.IsButtonLocked);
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
