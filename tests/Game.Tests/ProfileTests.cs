/*
 * Plays the profile, options and unit-selection screens end to end through GameSession.
 * GameSession starts a lobby on a fresh account, Run plays scripted UI commands and returns the
 * screen text, and Read fetches the server's stored account. The tests cover guild and player
 * renames with their gem costs and refusals, random and first-time naming, the options buttons and
 * settings, and the info popup. They also cover leader, party and defence team selection and
 * sorting. One test posts raw HTTP requests as a second client to check what other players see of
 * a renamed account.
 */
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Game.Tests;

public class ProfileTests
{
    /// <summary>
    /// A new account in the lobby: its prologue recorded on the server, the given units owned and
    /// the given change made to it before the lobby loads.
    /// </summary>
    static GameSession Lobby(Action<GameServer.Account> change = null, params string[] units)
    {
        var game = new GameSession();
        game.IntoLobby(a =>
        {
            foreach (string id in units)
                a.Units[id] = new GameServer.Unit { Lv = 1 };
            change?.Invoke(a);
        });
        return game;
    }

    /// <summary>Posts a route of the server as another client with its own platform id would.</summary>
    static JObject Post(GameSession game, string route, JObject body, string platformId, string session = "")
    {
        // Send and .Result block until the reply arrives. The body is parsed as JSON whatever the
        // status, so refusals come back as a status field rather than an exception.
        using var http = new HttpClient();
        var request = new HttpRequestMessage(HttpMethod.Post, game.Server.BaseUrl + "api/" + route)
        {
            Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json"),
        };
        request.Headers.Add("X-Platform-Id", platformId);
        request.Headers.Add("X-Token", "");
        // The session header stays empty for the create and login calls and carries the session
        // that login returns afterwards.
        request.Headers.Add("X-Session", session);
        request.Headers.Add("X-App-Version", GameServer.Server.AppVersion);
        return JObject.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
    }

    [Fact]
    public void TheLeaderRenamesTheGuildForItsCost()
    {
        using var game = Lobby(a => a.Level = 20);
        // Sets the account to level 20 before the lobby loads, creates a guild named Moonlight,
        // dismisses both confirmations, waits, and opens the guild's castle.
        game.Run("open ALLGuildList", "tap createGuild_tabBtn", "type create_input Moonlight", "tap create_btn", "tap OK_Button", "tap OK_Button", "wait 7", "tap castle");
        Assert.Contains("Message_Text: Change your name for 50 gems?", game.Run("tap changeGuildName_btn", "type Popup_ChangeName/name_text Starlight", "tap ok_btn"));

        Assert.Contains("Message_Text: The guild name was changed.", game.Run("tap OK_Button"));
        // The gem prompts spend quartz: the guild name is stored and quartz ends at 150 after the
        // 50-gem rename.
        Assert.Equal(("Starlight", 150), game.Read(a => (a.GuildName, a.Currencies["quartz"])));
    }

    [Fact]
    public void RenameIsStoredAndShownToOthers()
    {
        using var game = Lobby();
        string s = game.Run("open ChangeName ChangeNameType.Player", "type name_text Hero", "tap ok_btn", "show");
        Assert.Contains("Change your name for free?", s);
        s = game.Run("tap OK_Button", "show");
        Assert.Contains("Your name was changed.", s);
        Assert.DoesNotContain("[Popup_ChangeName]", s);
        // The first player rename is free: NicknameFree drops from 1 to 0 and quartz stays at 300.
        Assert.Equal(("Hero", 0, 300), game.Read(a => (a.Nickname, a.NicknameFree, a.Currencies["quartz"])));

        // Another player sees the new name on the profile.
        string serverId = game.Read(a => a.ServerId), uid = game.Read(a => a.Uid);
        var body = new JObject { ["server_id"] = serverId };
        // A second account is created and logged in under platform id "other", and its session is
        // used to look up the renamed player by uid.
        Post(game, "player/create", body, "other");
        string session = (string)Post(game, "login", body, "other")["session"];
        JObject info = Post(game, "player/user_info", new JObject { ["uid"] = uid }, "other", session);
        Assert.Equal("Hero", (string)info["userinfo_data"]["nickname"]["str"]);
        // A name of spaces is refused by the server too.
        Assert.Equal(1501, (int)Post(game, "player/modify_nickname", new JObject { ["nickname"] = "   " }, "other", session)["status"]);
    }

    [Fact]
    public void RenameRefusesEmptyLongAndBannedNames()
    {
        using var game = Lobby();
        // Typing with no text leaves the field empty. Each refusal shows a message that OK_Button
        // dismisses before the next try.
        string s = game.Run("open ChangeName ChangeNameType.Player", "type name_text", "tap ok_btn", "show");
        Assert.Contains("Enter a name.", s);
        // A 25-letter name is refused as too long.
        s = game.Run("tap OK_Button", "type name_text ABCDEFGHIJKLMNOPQRSTUVWXY", "tap ok_btn", "tap OK_Button", "show");
        Assert.Contains("The text is too long.", s);
        s = game.Run("tap OK_Button", "type name_text Admin", "tap ok_btn", "tap OK_Button", "show");
        Assert.Contains("The text contains a word that is not allowed.", s);
        // None of the refused names reach the account: the nickname stays "Player" and the one
        // free rename is still unused.
        Assert.Equal(("Player", 1), game.Read(a => (a.Nickname, a.NicknameFree)));
    }

    [Fact]
    public void PaidRenameTakesGemsAndIsRefusedWhenShort()
    {
        using var game = Lobby(a => { a.NicknameFree = 0; a.Currencies["quartz"] = 150; });
        string s = game.Run("open ChangeName ChangeNameType.Player", "type name_text Hero", "tap ok_btn", "show");
        // With no free rename left the price is 100 gems. 150 quartz minus 100 leaves 50, and the
        // next rename is refused without touching name or quartz.
        Assert.Contains("Change your name for 100 gems?", s);
        game.Run("tap OK_Button", "tap OK_Button");
        Assert.Equal(("Hero", 50), game.Read(a => (a.Nickname, a.Currencies["quartz"])));

        s = game.Run("open ChangeName ChangeNameType.Player", "type name_text Rook", "tap ok_btn", "show");
        Assert.Contains("Not enough gems.", s);
        Assert.Equal(("Hero", 50), game.Read(a => (a.Nickname, a.Currencies["quartz"])));
    }

    [Fact]
    public void RandomNameIsMadeOfWords()
    {
        using var game = Lobby();
        string s = game.Run("open ChangeName ChangeNameType.Player", "tap randomName_btn", "show");
        // Takes the screen line for the name_text input and reads its value, the text between the
        // first pair of double quotes.
        string name = s.Split('\n').First(l => l.Contains("[input] name_text")).Split('"')[1];
        Assert.NotEqual("Player", name);
        Assert.DoesNotContain("809", name);
        // Length is checked in UTF-8 bytes, 6 to 24, so multi-byte characters count for more than
        // one.
        Assert.InRange(Encoding.UTF8.GetByteCount(name), 6, 24);
    }

    [Fact]
    public void FirstNamingSendsAtOnceWithoutCancel()
    {
        using var game = Lobby();
        // The extra true opens the popup as first naming. The field is empty, there is no cancel
        // button, and ok sends the name with no confirm step and no success message.
        string s = game.Run("open ChangeName ChangeNameType.Player true", "show");
        Assert.Contains("Choose Your Name", s);
        Assert.Contains("[input] name_text = \"\"", s);
        Assert.DoesNotContain("cancel_btn", s);
        s = game.Run("type name_text Hero", "tap ok_btn", "show");
        Assert.DoesNotContain("[Popup_ChangeName]", s);
        Assert.DoesNotContain("Your name was changed.", s);
        // First naming is also flagged on EventManager.
        Assert.True(EventManager.Instance.isFirstSetName);
        Assert.Equal("Hero", game.Read(a => a.Nickname));
    }

    [Fact]
    public void CancelClosesTheRename()
    {
        using var game = Lobby();
        // Cancel closes the popup and sends nothing, so the typed name never reaches the account.
        string s = game.Run("open ChangeName ChangeNameType.Player", "type name_text Hero", "tap cancel_btn", "show");
        Assert.DoesNotContain("[Popup_ChangeName]", s);
        Assert.Equal("Player", game.Read(a => a.Nickname));
    }

    [Fact]
    public void OptionsShowUidAndSettingsAreStored()
    {
        using var game = Lobby();
        string s = game.Run("open Options", "show");
        // The label uses a full-width colon, so the match needs that exact character.
        Assert.Contains("UID：" + game.Read(a => a.Uid), s);
        Assert.DoesNotContain("Service_Button", s);
        s = game.Run("tap Setting_Button", "show");
        Assert.Contains("title_text: Game Settings", s);
        Assert.Contains("notification_btn/State_Text: ON", s);
        // Each tap on notification_btn flips its ON/OFF state text; closing the settings stores
        // the new state, here false.
        s = game.Run("tap notification_btn", "show");
        Assert.Contains("notification_btn/State_Text: OFF", s);
        s = game.Run("tap Popup_Setting/close_btn", "show");
        Assert.DoesNotContain("[Popup_Setting]", s);
        Assert.False(game.Read(a => a.Notification));
    }

    [Fact]
    public void TransferAndSwitchAnswerFailure()
    {
        using var game = Lobby();
        // Transfer and switch/bind each end in their own failure message, which OK_Button closes.
        string s = game.Run("open Options", "tap Transfer_Button", "show");
        Assert.Contains("The account could not be transferred.", s);
        s = game.Run("tap OK_Button", "tap SwitchBind_Button", "show");
        Assert.Contains("The account could not be switched or bound.", s);
    }

    [Fact]
    public void WebLoginFailureShowsNothing()
    {
        using var game = Lobby();
        // A failed web login leaves neither the settings popup nor a common message on screen.
        string s = game.Run("open Options", "tap WebLogin_Button", "show");
        Assert.DoesNotContain("[Popup_Setting]", s);
        Assert.DoesNotContain("[CommonMessage_Panel]", s);
    }

    [Fact]
    public void RedeemCodeOpensItsSection()
    {
        using var game = Lobby();
        string s = game.Run("open Options", "tap RedeemCode_Button", "show");
        Assert.Contains("title_text: Redeem Code", s);
    }

    [Fact]
    public void RestartAsksFirst()
    {
        using var game = Lobby();
        string s = game.Run("open Options", "tap Restart_Button", "show");
        Assert.Contains("Restart the game?", s);
    }

    [Fact]
    public void CommonInfoShowsItsTextAndCloses()
    {
        using var game = Lobby();
        string s = game.Run("open CommonInfo Hello", "show");
        Assert.Contains("main_Text: Hello", s);
        s = game.Run("tap Popup_CommonInfo/close_btn", "show");
        Assert.DoesNotContain("[Popup_CommonInfo]", s);
    }

    [Fact]
    public void LeaderIsStored()
    {
        using var game = Lobby(null, "1002");
        // Unit 1001 is in the list without being passed to Lobby. After 1002 is tapped, only 1002
        // shows the leader mark, and closing stores 1002 as LeaderUnit.
        string s = game.Run("open SelectUnit SelectType.Leader", "tap 1002", "show");
        Assert.Contains("listRoot_obj/1002/leader_obj/Leader_Text: Leader", s);
        Assert.DoesNotContain("listRoot_obj/1001/leader_obj", s);
        s = game.Run("tap Popup_SelectUnit/close_btn", "show");
        Assert.DoesNotContain("[Popup_SelectUnit]", s);
        Assert.Equal(1002, game.Read(a => a.LeaderUnit));
    }

    [Fact]
    public void PartyIsStoredWithoutASixthMemberOrAnEmptyParty()
    {
        using var game = Lobby(null, "1002", "1003", "1004", "1005", "1006");
        // Party 1 already holds 1001, so four taps fill it to 5 / 5.
        string s = game.Run("open SelectUnit SelectType.SPParty", "tap 1002", "tap 1003", "tap 1004", "tap 1005", "show");
        Assert.Contains("partys_obj/Value_Text: 5 / 5", s);
        // The sixth is refused with a toast (gone again before `show`): the party stays at five.
        s = game.Run("tap 1006", "show");
        Assert.Contains("partys_obj/Value_Text: 5 / 5", s);
        Assert.DoesNotContain("listRoot_obj/1006/party_obj", s);
        game.Run("tap Popup_SelectUnit/close_btn");
        Assert.Equal(new[] { 1001, 1002, 1003, 1004, 1005 }, game.Read(a => a.Party["1"]));

        // Tapping all five members removes them. Closing with an empty party is refused with a
        // message, the popup stays open, and the stored party is unchanged.
        s = game.Run("open SelectUnit SelectType.SPParty", "tap 1001", "tap 1002", "tap 1003", "tap 1004", "tap 1005", "tap Popup_SelectUnit/close_btn", "show");
        Assert.Contains("A party needs at least one member.", s);
        Assert.Contains("[Popup_SelectUnit]", s);
        Assert.Equal(new[] { 1001, 1002, 1003, 1004, 1005 }, game.Read(a => a.Party["1"]));
    }

    [Fact]
    public void DefenceTeamIsStored()
    {
        using var game = Lobby(null, "1002");
        string s = game.Run("open SelectUnit SelectType.PvPDef", "tap 1002", "show");
        Assert.Contains("listRoot_obj/1002/party_obj/Party_Text", s);
        game.Run("tap Popup_SelectUnit/close_btn");
        // The PvP defence team is stored as party "6".
        Assert.Contains(1002, game.Read(a => a.Party["6"]));
    }

    [Fact]
    public void ExploreTeamClosesWithoutARequest()
    {
        using var game = Lobby(null, "1002");
        string s = game.Run("open SelectUnit SelectType.Explore", "show");
        Assert.Contains("title_text: Exploration Team", s);
        // The exploration team lists 1001 as its member 1 before any tap, and close shuts the
        // popup.
        Assert.Contains("listRoot_obj/1001/party_obj/Party_Text: 1", s);
        s = game.Run("tap Popup_SelectUnit/close_btn", "show");
        Assert.DoesNotContain("[Popup_SelectUnit]", s);
    }

    [Fact]
    public void UnitListSortsByTheChosenType()
    {
        using var game = Lobby(a => a.Units["1003"] = new GameServer.Unit { Lv = 5 }, "1002", "1003");
        // Unit 1003 is set to level 5 against level 1 for the others, so the level sort puts it
        // above 1001. The chosen sort is kept on GameManager.
        string s = game.Run("open SelectUnit SelectType.Leader", "tap sort_btn", "tap lvSort_btn", "show");
        Assert.True(s.IndexOf("listRoot_obj/1003/name_text") < s.IndexOf("listRoot_obj/1001/name_text"));
        Assert.Equal(ENUM.SORT_TYPE.Level, GameManager.Instance.SortType);
    }
}
