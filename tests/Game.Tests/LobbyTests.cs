/*
 * Covers the lobby and the screens reached from it. This includes the header values built from the
 * server account, a refresh after a server-side change, and the AP regeneration timer. It also
 * covers the InfiniteScroll carousel's page callbacks, back navigation, the profile popup with its
 * signature field, the choice between prologue and lobby at login, and some lobby buttons. Most
 * tests seed the account in the IntoLobby callback, then compare the text returned by Run with
 * expected fields.
 */
namespace Game.Tests;

public class LobbyTests
{
    [Fact]
    public void TheLobbyShowsTheAccountAndAServerPushRefreshesIt()
    {
        using var game = new GameSession();
        // Gold and AP are set here, but diamonds are not. The 300 shown below is therefore the
        // account's starting quartz.
        string s = game.IntoLobby(a => { a.Nickname = "Aoi"; a.Currencies["gold"] = 1234; a.Ap = 40; });
        Assert.Contains("name_Text: Aoi", s);
        Assert.Contains("lv_Text: 1", s);
        Assert.Contains("gold_Text: 1234", s);
        Assert.Contains("diamond_Text: 300", s);
        // Stamina shows the current AP over a maximum of 60.
        Assert.Contains("stamina_Text: <color=#FFFFFFFF>40</color> / 60", s);

        // These edits change only the server, under its lock. The client shows nothing new until
        // its next request returns.
        lock (game.Server.Sync)
        {
            GameServer.Account a = game.Account();
            a.Currencies["gold"] = 2000;
            a.Currencies["quartz"] = 77;
            a.Ap = 45;
        }
        // The profile's request answers with the refresh_notification of what changed.
        s = game.Run("tap playerInfo_btn");
        Assert.Contains("gold_Text: 2000", s);
        // diamond_Text reflects the quartz currency, so the 77 set above appears here.
        Assert.Contains("diamond_Text: 77", s);
        Assert.Contains("stamina_Text: <color=#FFFFFFFF>45</color> / 60", s);
    }

    [Fact]
    public void TheApTimerAddsOnePointWhenDue()
    {
        using var game = new GameSession();
        long due = 0;
        string s = game.IntoLobby(a =>
        {
            // The next point is due when ApAt plus ap_restore_sec is reached. Setting ApAt to due
            // minus that period puts it 8 seconds from now. For a 300-second period, ApAt would be
            // now + 8 - 300.
            due = GameServer.Server.Now() + 8;
            a.ApAt = due - (int)game.Server.Data.Table("game_settings_table_data")["ap_restore_sec"];
        });
        Assert.Contains("stamina_Text: <color=#FFFFFFFF>50</color> / 60", s);
        // With under ten seconds to go, the countdown reads 00:0x.
        Assert.Matches(@"reChargeTime_Text: 00:0\d", s);

        // Sleeps until one second past the due time. This ensures the server has crossed it before
        // the client's next tick.
        Thread.Sleep(TimeSpan.FromSeconds(due + 1 - GameServer.Server.Now()));
        s = game.Run("wait 1");
        Assert.Contains("stamina_Text: <color=#FFFFFFFF>51</color> / 60", s);
        // After the point is added, the countdown restarts for the next one, which the pattern
        // expects at 04:xx or 05:xx.
        Assert.Matches(@"reChargeTime_Text: 0[45]:\d\d", s);
    }

    [Fact]
    public void TheCarouselFillsItsPagesOnlyThroughTheLatestCallback()
    {
        // No boot is needed, since the test only builds and calls its own InfiniteScroll.
        using var game = new GameSession(boot: false);
        InfiniteScroll scroll = new UnityEngine.GameObject("scroll").AddComponent<InfiniteScroll>();
        // Three pages under the grid, matching the count of 3 passed to SetInfo.
        for (int i = 0; i < 3; i++)
            new UnityEngine.GameObject("page").transform.SetParent(scroll.scrollView_grid.transform, false);
        var first = new List<int>();
        var second = new List<int>();

        // Each SetInfo fills the pages in the order current, previous (wrapping) and next. Start 0
        // of 3 gives 0, 2, 1, and start 1 gives 1, 0, 2. The first list keeps exactly its own
        // three entries, which shows the second call did not go through the first callback.
        scroll.SetInfo(first.Add, 0, 3);
        scroll.SetInfo(second.Add, 1, 3);
        Assert.Equal(new[] { 0, 2, 1 }, first);
        Assert.Equal(new[] { 1, 0, 2 }, second);
    }

    [Fact]
    public void BackClosesThePopupAndThenGoesToThePreviousPanel()
    {
        using var game = new GameSession();
        game.IntoLobby();
        // The first back closes only the profile popup and leaves the lobby top showing.
        string s = game.Run("tap playerInfo_btn", "back");
        Assert.DoesNotContain("[Popup_PlayerInfo]", s);
        Assert.Contains("[GameLobby_Top]", s);
        // The wait lets the mission screen finish opening. The back after it then leaves that
        // panel for the lobby.
        Assert.Contains("[Mission_Main]", game.Run("tap mission_btn", "wait 1"));
        s = game.Run("back");
        Assert.DoesNotContain("[Mission_Main]", s);
        Assert.Contains("[GameLobby_Top]", s);
    }

    [Fact]
    public void TheAvatarOpensTheProfileWithNameAndLevel()
    {
        using var game = new GameSession();
        // Level 3 and some experience are set, and the profile shows the level.
        game.IntoLobby(a => { a.Nickname = "Aoi"; a.Level = 3; a.Exp = 60; });
        string s = game.Run("tap playerInfo_btn");
        Assert.Contains("title_text: My Profile", s);
        Assert.Contains("name_text: Aoi", s);
        Assert.Contains("lv_obj/Value_Text: 3", s);
        // The player id field shows the account's Uid, read from the server through game.Read.
        Assert.Contains("playerId_obj/Value_Text: " + game.Read(a => a.Uid), s);
    }

    [Fact]
    public void TheSignatureIsStoredAndAnOverLongOneRefused()
    {
        using var game = new GameSession();
        game.IntoLobby();
        // Typing into the signature field sends it to the server, which stores it on the account.
        game.Run("tap playerInfo_btn", "type signature_text Hello there");
        Assert.Equal("Hello there", game.Read(a => a.Signature));

        // A 91-character signature is refused with a message, and the stored one is kept.
        string s = game.Run("type signature_text " + new string('A', 91));
        Assert.Contains("The signature is too long.", s);
        Assert.Equal("Hello there", game.Read(a => a.Signature));
        // Leaving and reopening the profile shows the input filled from the stored signature.
        s = game.Run("back", "back", "tap playerInfo_btn");
        Assert.Contains("[input] signature_text = \"Hello there\"", s);
    }

    [Fact]
    public void ANewAccountPlaysThePrologueAndOneThatFinishedItGoesToTheLobby()
    {
        using var game = new GameSession();
        // No IntoLobby here, so a fresh account logs in through the title taps and goes to loading
        // on the way to the prologue.
        string s = game.Run("wait 15", "tap touchButton_Obj", "tap OK_Button");
        Assert.Contains("[Loading_Main]", s);
        Assert.Contains("char_info_obj/Name_Text:", s);
        // Polls for up to 60 one-second waits until the Gameplay panel is current.
        for (int i = 0; i < 60 && GamePanelManager.Instance.CurrentPanel?.type != ENUM.GamePanelType.Gameplay; i++)
            s = game.Run("wait 1");
        Assert.Equal("GameplayPrologue", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Contains("title_Text: Prologue", s);

        // Started again, with the prologue recorded, the same account goes to the lobby (a change made
        // on the server since the last session is not pushed before this login's player/me).
        game.Restart();
        s = game.IntoLobby(a => a.Currencies["gold"] = 999);
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Contains("gold_Text: 999", s);
    }

    [Fact]
    public void TheOffersButtonOpensTheLimitedOffers()
    {
        using var game = new GameSession();
        game.IntoLobby();
        Assert.Contains("[EventIAP_Main]", game.Run("tap iap_btn"));
    }

    [Fact]
    public void TheGuildWarButtonSendsAPlayerWithoutAGuildToTheGuildList()
    {
        using var game = new GameSession();
        // The account is at level 10 but in no guild, so the guild-war button opens the list of
        // all guilds.
        game.IntoLobby(a => a.Level = 10);
        Assert.Contains("[Popup_ALLGuildList]", game.Run("tap guildBattle_btn"));
    }

    [Fact]
    public void FocusOffRegistersEachEventApReminderOncePerDay()
    {
        using var game = new GameSession();
        game.IntoLobby();
        // Losing focus schedules local notifications. Between 12 and 14 "Event stamina" reminders
        // are expected, with no two at the same delay.
        game.Run("focus off");
        var delays = ElneRo.API.LocalNotifications.Where(n => n.title == "Event stamina").Select(n => n.delaySeconds).ToList();
        Assert.InRange(delays.Count, 12, 14);
        Assert.Equal(delays.Count, delays.Distinct().Count());
    }
}
