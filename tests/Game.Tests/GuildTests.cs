/*
 * Tests the guild list, guild island, hall and guild war against the in-process server. Lobby
 * boots the player on an account it creates through the HTTP routes, and Remote plays extra
 * accounts through the same routes, so guilds, applications and members exist on the server before
 * the player's screens load them. Tests also change server state directly under Server.Sync, such
 * as building levels, funds, castles and the war stage. They then drive the screens by command and
 * check both what `show` prints and the server's guild and account records.
 */
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game.Tests;

public class GuildTests
{
    /// <summary>An account that plays through direct route calls (the second player of a test).</summary>
    private sealed class Remote
    {
        /// <summary>
        /// One HttpClient is shared by every Remote; each request carries its own headers, so the
        /// client holds no per-account state.
        /// </summary>
        private static readonly HttpClient s_Http = new HttpClient();
        private readonly Server m_Server;
        /// <summary>
        /// A fresh id per Remote makes it a separate server account, found by this key in
        /// Server.Accounts.
        /// </summary>
        public readonly string PlatformId = Guid.NewGuid().ToString("N");
        /// <summary>
        /// Empty until Create logs in; before that the session header is sent empty.
        /// </summary>
        public string Session = "";

        public Remote(Server server) { m_Server = server; }

        public JObject Call(string route, object body = null)
        {
            // Posts JSON to api/route on the server's base address; a null body becomes an empty
            // object.
            var request = new HttpRequestMessage(HttpMethod.Post, m_Server.BaseUrl + "api/" + route)
            {
                Content = new StringContent(JObject.FromObject(body ?? new { }).ToString(), Encoding.UTF8, "application/json"),
            };
            request.Headers.Add("X-Platform-Id", PlatformId);
            request.Headers.Add("X-Token", "token");
            request.Headers.Add("X-Session", Session);
            request.Headers.Add("X-App-Version", Server.AppVersion);
            // The call blocks on the response and parses its body, so callers read status and
            // other fields from the returned object.
            return JObject.Parse(s_Http.Send(request).Content.ReadAsStringAsync().Result);
        }

        /// <summary>Makes the character, logs in and records the prologue as played.</summary>
        public Remote Create(int level)
        {
            // Order matters: the character is made first, login then gives the session that Call
            // sends from here on, and the check point is recorded under that session.
            Call("player/create", new { server_id = Server.ServerId });
            Session = (string)Call("login", new { server_id = Server.ServerId })["session"];
            Call("story/check_point", new { check_point = Server.PrologueCheckPoint });
            lock (m_Server.Sync)
            {
                Account a = m_Server.Accounts[PlatformId];
                // Level is set on the server record directly, under the lock, instead of through
                // play.
                a.Level = level;
                a.Reported = null;
            }
            return this;
        }

        public Account Account()
        {
            lock (m_Server.Sync) return m_Server.Accounts[PlatformId];
        }
    }

    /// <summary>
    /// A player of the given level in the lobby: the account (prologue played) is made through the
    /// routes with the platform account of the player's data folder, then the player starts.
    /// </summary>
    private static GameSession Lobby(int level = 20)
    {
        // The player is not booted yet, so the platform account file written below is in place
        // when it starts.
        var game = new GameSession(boot: false);
        var me = new Remote(game.Server);
        Directory.CreateDirectory(Application.persistentDataPath);
        // The file holds the platform id and token on two lines; the player logs in with them and
        // so reaches the account Create makes.
        File.WriteAllLines(Path.Combine(Application.persistentDataPath, "PlatformAccount.txt"), new[] { me.PlatformId, "token" });
        me.Create(level);
        game.Player.Boot();
        // The first wait covers the title screen; the tap and OK log in, then 30 s are given for
        // the lobby.
        string shown = game.Run("wait 15", "tap touchButton_Obj", "tap OK_Button", "wait 30");
        // Loading may take longer than that; up to ten more 5 s waits are tried before the lobby
        // is asserted.
        for (int i = 0; i < 10 && !shown.Contains("[GameLobby_Main]"); i++)
            shown = game.Run("wait 5");
        Assert.Contains("[GameLobby_Main]", shown);
        return game;
    }

    /// <summary>A guild made by a second account (its leader), reviewed (corps_type 2) unless changed.</summary>
    private static Remote LeaderOf(GameSession game, string name, int type = Guild.Reviewed)
    {
        Remote leader = new Remote(game.Server).Create(20);
        // corps_create answers status 200 on success; the guild's icon is "2".
        Assert.Equal(200, (int)leader.Call("system/corps_create", new { corps_name = name, icon_id = "2" })["status"]);
        // The type is set after creation, under the lock: Reviewed holds applications, Free lets a
        // join take effect at once.
        lock (game.Server.Sync) game.Server.GuildOf(leader.Account()).Type = type;
        return leader;
    }

    private static Guild GuildNamed(GameSession game, string name)
    {
        // Null when no guild has that name.
        lock (game.Server.Sync) return game.Server.Guilds.Values.FirstOrDefault(g => g.Name == name);
    }

    /// <summary>The player founds "Moonlight" and opens the guild island.</summary>
    private static string Island(GameSession game)
    {
        // Founding asks to confirm and then reports success, hence the two OK taps; the wait lets
        // the island open.
        game.Run("open ALLGuildList", "tap createGuild_tabBtn", "type create_input Moonlight", "tap create_btn", "tap OK_Button", "tap OK_Button");
        return game.Run("wait 7");
    }

    [Fact]
    public void TheGuildIslandShowsTheGuild()
    {
        using var game = Lobby();
        string shown = Island(game);
        Assert.Contains("[GuildIsland_Main]", shown);
        Assert.Contains("guild_title_text: Moonlight", shown);
        // Founding leaves 200 gems, as CreatingNeedsTheLevelANameAndTheQuartz checks.
        Assert.Contains("gem_text: 200", shown);
    }

    // A panel is active while its In runs, so the castle's idle animation starts on a later visit.
    [Fact]
    public void TheCastleIdlesOnTheNextVisit()
    {
        using var game = Lobby();
        Island(game);
        // Leaving for the lobby and returning through guild_btn makes the second visit.
        game.Run("tap back_btn", "wait 2", "tap guild_btn", "wait 5");
        Assert.Equal(1f, PanelManager.Instance.GetPanelScript<GuildIsland_Main>(ENUM.GamePanelType.GuildIsland).castle_spine_skeleton.color.a);
    }

    [Fact]
    public void ABuildingZoomsInToItsMenuAfterItsLevelUp()
    {
        using var game = Lobby();
        Island(game);
        // Raising the level to 2 on the server gives the island a level-up since its last visit.
        lock (game.Server.Sync) GuildNamed(game, "Moonlight").Buildings["Guild_Dining"] = new GuildBuilding { Level = 2, Exp = 100 };
        game.Run("open GuildIsland", "wait 2");

        // The level-up since the last visit plays first; the next tap opens the menu.
        Assert.DoesNotContain("menu_title", game.Run("tap Guild_Dining", "wait 3"));
        string shown = game.Run("tap Guild_Dining", "wait 2");
        Assert.Contains("menu_title/BuildingName_Text: Dining Hall", shown);
        Assert.Contains("menu_title/BuildingLv_Text: Lv. 2", shown);
        // Exp 100 of the 270 on the level 2 bar.
        Assert.Contains("menu_invest_bar/InvestmentBar_Text: 100/270", shown);
        // Tapping the mask closes the menu.
        Assert.DoesNotContain("menu_title", game.Run("tap mask", "wait 2"));
    }

    // The level-up's zoom takes the island's scroll into account.
    [Fact]
    public void ALevelUpZoomsToTheBuildingWhereverTheIslandIsScrolled()
    {
        using var game = Lobby();
        Island(game);
        lock (game.Server.Sync) GuildNamed(game, "Moonlight").Buildings["Guild_Dining"] = new GuildBuilding { Level = 2, Exp = 100 };
        game.Run("open GuildIsland", "wait 2");
        GuildIsland_Main island = PanelManager.Instance.GetPanelScript<GuildIsland_Main>(ENUM.GamePanelType.GuildIsland);
        // Scrolls the island content 200 to the left before the tap.
        island.content.transform.localPosition = new Vector3(-200f, 0f, 0f);
        game.Run("tap Guild_Dining");
        // Expected zoom target: the building's x mirrored and tripled, then shifted back by the
        // 200 scroll; a building at x 100 gives -300 + 200 = -100.
        float x = -island.building.First(b => b.name == "Guild_Dining").transform.localPosition.x * 3f + 200f;
        // Compared to one decimal place.
        Assert.Equal(x, island.world_pos.transform.localPosition.x, 1);
    }

    [Fact]
    public void TheTempleAndTheShopCanBeEntered()
    {
        using var game = Lobby();
        Island(game);
        Assert.Contains("[MythEquip_Main]", game.Run("tap Guild_Temple", "wait 2", "tap menu_enter_btn", "wait 2"));
        Assert.Contains("[Shop_Main]", game.Run("back", "wait 2", "tap Guild_Shop", "wait 2", "tap menu_enter_btn", "wait 2"));
    }

    [Fact]
    public void InvestingNeedsALevelLeftATryLeftAndTheGems()
    {
        using var game = Lobby();
        Island(game);
        // The server keys the day's investments by this date text, so funds set for today count
        // against the player now.
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        string Invest()
        {
            // Each try reopens the island and the dormitory's menu before pressing invest, and the
            // mask closes the menu afterwards, so every try starts the same way.
            string shown = game.Run("open GuildIsland", "wait 2", "tap Guild_Dorm", "wait 2", "tap menu_invest_btn");
            game.Run("tap mask", "wait 2");
            return shown;
        }

        Assert.Contains("[Popup_GuildIslandInvestment]", Invest());
        game.Run("back");
        // Five investments today use up the day's tries.
        lock (game.Server.Sync) game.Server.BuildingFunds[game.Account().Uid] = (today, 5);
        Assert.Contains("No more investments today.", Invest());
        lock (game.Server.Sync)
        {
            // Four tries leave one, but 150 gems fall short of that investment's cost.
            game.Server.BuildingFunds[game.Account().Uid] = (today, 4);
            game.Account().Currencies["quartz"] = 150;
        }
        Assert.Contains("Message_Text: Not enough gems.", Invest());

        // At the highest level (a level-up since the last visit plays at the first tap).
        lock (game.Server.Sync) GuildNamed(game, "Moonlight").Buildings["Guild_Bath"].Level = 10;
        // The first tap on the bath plays its level-up to 10; the second opens the menu, whose
        // invest button refuses.
        Assert.Contains("This building is at its highest level.", game.Run("tap OK_Button", "open GuildIsland", "wait 2", "tap Guild_Bath", "wait 3", "tap Guild_Bath", "wait 2", "tap menu_invest_btn"));
    }

    [Fact]
    public void AnInvestmentTakesTheDaysCostAndRaisesTheBuilding()
    {
        using var game = Lobby();
        // One investment already made today puts the day's cost at the 50 gems shown below.
        lock (game.Server.Sync) game.Server.BuildingFunds[game.Account().Uid] = (DateTime.Now.ToString("yyyy-MM-dd"), 1);
        Island(game);
        Assert.Contains("cost_text: Investing costs 50 gems.", game.Run("tap Guild_Dorm", "wait 2", "tap menu_invest_btn"));
        string shown = game.Run("tap confirm_btn", "wait 2");
        Assert.Contains("menu_title/BuildingLv_Text: Lv. 1", shown);
        Assert.Contains("menu_invest_bar/InvestmentBar_Text: 0/90", shown);
        // 200 gems after founding, less the 50 invested.
        Assert.Contains("gem_text: 150", shown);
        // Investing also gives 20 guild coins.
        Assert.Contains("guild_coin_text: 20", shown);
        // The day's count rises from 1 to 2.
        Assert.Equal(2, game.Server.BuildingFunds[game.Account().Uid].Times);
    }

    [Fact]
    public void ABuildingsStatAddsToThePower()
    {
        using var game = Lobby();
        // Reads the first power figure that show prints.
        static int Power(string shown) => int.Parse(Regex.Match(shown, @"power_Text: (\d+)").Groups[1].Value);
        int before = Power(game.Run());
        Island(game);
        // Invests in the dining hall and closes the result, whose power gain is shown.
        string shown = game.Run("tap Guild_Dining", "wait 2", "tap menu_invest_btn", "tap confirm_btn", "wait 2", "tap ok_btn", "wait 1");
        // Lv. 1 adds HP 50 to the party's one unit: 50 × 0.1 power.
        Assert.Contains("showPower_Obj/plusValue_Text: ＋5", shown);
        // Back in the lobby, the party's power is 5 higher.
        Assert.Equal(before + 5, Power(game.Run("wait 3", "tap back_btn", "wait 2", "tap back_btn", "wait 2")));
    }

    [Fact]
    public void TheCastleOpensTheGuildHall()
    {
        using var game = Lobby();
        Island(game);
        string shown = game.Run("tap castle");
        Assert.Contains("[Popup_GuildLobby]", shown);
        Assert.Contains("0/position_text: Leader", shown);
        // One member of 30 places: the founder.
        Assert.Contains("memberCount_obj/Value_Text: 1/30", shown);
    }

    [Fact]
    public void TheHallOffersTheRankingOnBothPages()
    {
        using var game = Lobby();
        Island(game);
        Assert.Contains("guild_view/rank_btn", game.Run("tap castle"));
        Assert.Contains("guild_view/rank_btn", game.Run("tap guildBattleTab_btn"));
    }

    // Only the leader is offered the rename.
    [Fact]
    public void AMemberIsNotOfferedTheRename()
    {
        // A level 3 player joins the free guild at once, then opens its hall as a plain member.
        using var game = Lobby(3);
        LeaderOf(game, "Starfall", Guild.Free);
        string shown = game.Run("open ALLGuildList", "tap 0", "tap join_btn", "tap OK_Button", "wait 7", "tap castle");
        Assert.Contains("[Popup_GuildLobby]", shown);
        Assert.DoesNotContain("changeGuildName_btn", shown);
    }

    [Fact]
    public void TheDailyTreasureIsGivenOnceADay()
    {
        using var game = Lobby();
        Island(game);
        // After a castle is added on the server, the daily treasure can be taken.
        lock (game.Server.Sync) GuildNamed(game, "Moonlight").Castles.Add("castle_1");
        game.Run("open GuildIsland", "wait 2");

        Assert.Contains("[Popup_CommonObtain]", game.Run("tap guild_gift"));
        // The treasure gives 100 guild gold; the second tap gives nothing more.
        Assert.Equal(100, game.Account().Currencies["guild_gold"]);
        Assert.Contains("You already received today's treasure.", game.Run("tap guild_gift"));
        Assert.Equal(100, game.Account().Currencies["guild_gold"]);
    }

    [Fact]
    public void IslandHelpOpensAndBackReturnsToTheLobby()
    {
        using var game = Lobby();
        Island(game);
        Assert.Contains("[Popup_Information]", game.Run("tap question_btn"));
        // With a building's menu open, back only closes the menu; then it leaves.
        Assert.DoesNotContain("menu_title", game.Run("back", "tap Guild_Dining", "wait 2", "tap back_btn", "wait 2"));
        string shown = game.Run("tap back_btn", "wait 2");
        Assert.DoesNotContain("[GuildIsland_Main]", shown);
        Assert.Contains("[GameLobby_Main]", shown);
    }

    [Fact]
    public void TheListShowsEveryGuildAndItsDetails()
    {
        using var game = Lobby();
        // No guild exists yet on the server.
        Assert.Contains("listMsg_text: There are no guilds.", game.Run("open ALLGuildList"));

        LeaderOf(game, "Starfall");
        // The list is closed and reopened so it loads the new guild.
        string shown = game.Run("tap close_btn", "open ALLGuildList", "tap 0");
        Assert.Contains("0/name_text: Starfall", shown);
        Assert.Contains("0/state_text: Review", shown);
        Assert.Contains("guild_view/member_obj/Value_Text: 1/30", shown);
        Assert.Contains("guild_view/join_btn/Btn_Text: Join", shown);
    }

    [Fact]
    public void ApplyingToAReviewedGuildWaitsAndToAFreeOneJoins()
    {
        // Level 1 is below the founding level, but joining and applying still go through.
        using var game = Lobby(1);
        LeaderOf(game, "Starfall");
        string shown = game.Run("open ALLGuildList", "tap 0", "tap join_btn");
        Assert.Contains("Application sent.", shown);
        Assert.Contains("0/state_text: Waiting", shown);
        // The server records the application in the guild's applicants.
        Assert.Contains(game.Account().Uid, GuildNamed(game, "Starfall").Applicants);

        // Switching Starfall to Free means the next join, after withdrawing, takes effect at once.
        lock (game.Server.Sync) GuildNamed(game, "Starfall").Type = Guild.Free;
        shown = game.Run("tap OK_Button", "tap close_btn", "open ALLGuildList", "tap waitJoinList_tabBtn", "tap 0", "tap cancel_btn", "tap OK_Button", "tap OK_Button",
            "tap allList_tabBtn", "tap 0", "tap join_btn");
        Assert.Contains("You joined Starfall!", shown);
        // Joining sets the account's guild name on the server.
        Assert.Equal("Starfall", game.Account().GuildName);
    }

    [Fact]
    public void QuickJoinJoinsAGuildTheServerPicks()
    {
        using var game = Lobby(1);
        LeaderOf(game, "Starfall");
        string shown = game.Run("open ALLGuildList", "tap 0", "tap fastJoin_btn");
        Assert.Contains("You joined Starfall!", shown);
        // Leader plus the player.
        Assert.Equal(2, GuildNamed(game, "Starfall").Members.Count);
    }

    [Fact]
    public void AnApplicationCanBeWithdrawn()
    {
        using var game = Lobby(1);
        LeaderOf(game, "Starfall");
        game.Run("open ALLGuildList", "tap 0", "tap join_btn", "tap OK_Button", "tap 0");
        Assert.Contains("Withdraw your application to Starfall?", game.Run("tap cancel_btn"));
        string shown = game.Run("tap OK_Button");
        Assert.Contains("Your application was withdrawn.", shown);
        Assert.Contains("0/state_text: Review", shown);
        // The withdrawal removes the player from the applicants on the server.
        Assert.Empty(GuildNamed(game, "Starfall").Applicants);
    }

    // A guild founded after the list was opened is found by the search and applied to.
    [Fact]
    public void AGuildFoundOnlyBySearchIsAppliedTo()
    {
        using var game = Lobby(1);
        game.Run("open ALLGuildList");
        LeaderOf(game, "Starfall");
        // The search reaches the server, so it finds Starfall although the open list was loaded
        // before the guild existed.
        string shown = game.Run("tap searchGuild_tabBtn", "type search_input star", "tap searchGuild_btn", "tap 0", "tap join_btn", "tap OK_Button");
        Assert.Contains("0/state_text: Waiting", shown);
    }

    [Fact]
    public void CreatingNeedsTheLevelANameAndTheQuartz()
    {
        using (var low = Lobby(1))
        {
            string shown = low.Run("open ALLGuildList", "tap createGuild_tabBtn", "type create_input Moonlight", "tap create_btn");
            Assert.Contains("Message_Text: Your level is too low to found a guild.", shown);
            // The refused founding creates no guild.
            Assert.Empty(low.Server.Guilds);
        }

        using var game = Lobby();
        // A name of only spaces counts as empty.
        Assert.Contains("Message_Text: Enter a name.", game.Run("open ALLGuildList", "tap createGuild_tabBtn", "type create_input    ", "tap create_btn"));
        Assert.Contains("Found the guild \"Moonlight\"?", game.Run("tap OK_Button", "type create_input Moonlight", "tap create_btn"));
        Assert.Contains("Your guild was founded!", game.Run("tap OK_Button"));
        // The founder becomes the guild's leader.
        Assert.Equal(Guild.Leader, GuildNamed(game, "Moonlight").Members[game.Account().Uid]);
        Assert.Equal(200, game.Account().Currencies["quartz"]);
    }

    // The list opened below the level unlocks founding once the level is reached.
    [Fact]
    public void CreatingOpensOnceTheLevelIsReached()
    {
        using var game = Lobby(1);
        game.Run("open ALLGuildList", "tap close_btn");
        // The level is raised both on the server and in the client's player data, so neither side
        // still holds level 1.
        lock (game.Server.Sync) game.Account().Level = 20;
        GameAPI.Instance.GetPlayer_Me().user_data.level = 20;
        string shown = game.Run("open ALLGuildList", "tap createGuild_tabBtn", "type create_input Moonlight", "tap create_btn");
        Assert.Contains("Found the guild \"Moonlight\"?", shown);
    }

    [Fact]
    public void SearchingFindsGuildsByName()
    {
        using var game = Lobby();
        LeaderOf(game, "Starfall");
        game.Run("open ALLGuildList", "tap searchGuild_tabBtn");
        // An unknown name gives the empty-result message.
        Assert.Contains("listMsg_text: No guild found by that name.", game.Run("type search_input Nobody", "tap searchGuild_btn"));
        string shown = game.Run("type search_input star", "tap searchGuild_btn");
        Assert.DoesNotContain("listMsg_text", shown);
        Assert.Contains("0/name_text: Starfall", shown);
    }

    [Fact]
    public void TheAppliedTabListsMyApplications()
    {
        using var game = Lobby(1);
        LeaderOf(game, "Starfall");
        LeaderOf(game, "Moonlight");
        game.Run("open ALLGuildList", "tap 0", "tap join_btn", "tap OK_Button");
        string shown = game.Run("tap waitJoinList_tabBtn");
        Assert.Contains("0/name_text: Starfall", shown);
        // Only the applied guild is listed, not Moonlight.
        Assert.DoesNotContain("1/name_text", shown);
        // On this tab the search covers only applications, so Moonlight, not applied to, is not
        // found.
        Assert.Contains("listMsg_text: No guild found by that name.", game.Run("type search_input Moonlight", "tap searchGuild_btn"));
    }

    /// <summary>The player applied to Starfall and then Moonlight and is on the Applied tab.</summary>
    private static GameSession TwoApplications()
    {
        GameSession game = Lobby(1);
        LeaderOf(game, "Starfall");
        LeaderOf(game, "Moonlight");
        // tap 1 picks the second row, Moonlight.
        game.Run("open ALLGuildList", "tap 0", "tap join_btn", "tap OK_Button", "tap 1", "tap join_btn", "tap OK_Button", "tap waitJoinList_tabBtn");
        return game;
    }

    [Fact]
    public void TheAppliedTabFiltersToAnyApplication()
    {
        using var game = TwoApplications();
        string shown = game.Run("type search_input Moonlight", "tap searchGuild_btn", "tap 1");
        Assert.Contains("guild_view/guildName_text: Moonlight", shown);
    }

    [Fact]
    public void WithdrawingOnTheAppliedTabKeepsTheOtherApplication()
    {
        using var game = TwoApplications();
        // Withdrawing from Starfall leaves Moonlight first on the tab.
        string shown = game.Run("tap 0", "tap cancel_btn", "tap OK_Button", "tap OK_Button");
        Assert.Contains("0/name_text: Moonlight", shown);
        Assert.DoesNotContain("listMsg_text", shown);
    }

    [Fact]
    public void GuildListHelpAndClose()
    {
        using var game = Lobby();
        Assert.Contains("[Popup_Information]", game.Run("open ALLGuildList", "tap help_btn"));
        // back closes the help popup before close shuts the list.
        Assert.DoesNotContain("[Popup_ALLGuildList]", game.Run("back", "tap close_btn"));
    }

    [Fact]
    public void TheHallListsTheMembers()
    {
        using var game = Lobby();
        Island(game);
        Remote member = new Remote(game.Server).Create(3);
        // Quick join puts the new account in Moonlight, the only guild here.
        member.Call("system/corps_join_quickly");
        string shown = game.Run("open GuildIsland", "wait 2", "tap castle");
        Assert.Contains("memberCount_obj/Value_Text: 2/30", shown);
        Assert.Contains("1/position_text: Member", shown);
        // Row 1 is the new member, at level 3.
        Assert.Contains("1/level_text: 3", shown);
    }

    [Fact]
    public void TheLeaderEditsTheDescription()
    {
        using var game = Lobby();
        Island(game);
        game.Run("tap castle");
        // Entering the text saves it as the description.
        Assert.Contains("The description was saved.", game.Run("type guild_view/info_input We meet on Sundays."));
        Assert.Equal("We meet on Sundays.", GuildNamed(game, "Moonlight").Info);

        // 211 characters are refused; the field reverts to the saved text and the server keeps it.
        string shown = game.Run("tap OK_Button", "type guild_view/info_input " + new string('x', 211));
        Assert.Contains("The text is too long.", shown);
        Assert.Contains("[input] guild_view/info_input = \"We meet on Sundays.\"", shown);
        Assert.Equal("We meet on Sundays.", GuildNamed(game, "Moonlight").Info);
    }

    [Fact]
    public void TheIconIsPickedWhenFoundingAndChangedByTheLeader()
    {
        using var game = Lobby();
        game.Run("open ALLGuildList", "tap createGuild_tabBtn", "tap IconSelect_btn", "tap icon_btn3", "type create_input Moonlight", "tap create_btn", "tap OK_Button", "tap OK_Button", "wait 7");
        Assert.Equal("3", GuildNamed(game, "Moonlight").Icon);
        Assert.DoesNotContain("[Popup_SetGuildIcon]", game.Run("tap castle", "tap guild_view/icon_image", "tap icon_btn5"));
        Assert.Equal("5", GuildNamed(game, "Moonlight").Icon);
    }

    [Fact]
    public void LeavingTheGuildGoesBackToTheLobby()
    {
        using var game = Lobby();
        Island(game);
        Remote member = new Remote(game.Server).Create(3);
        member.Call("system/corps_join_quickly");
        Assert.Contains("Leave Moonlight?", game.Run("tap castle", "tap leave_btn"));
        Assert.Contains("You left Moonlight.", game.Run("tap OK_Button"));
        string shown = game.Run("tap OK_Button");
        Assert.Contains("[GameLobby_Main]", shown);
        // After leaving, the account has no guild name and the remaining member is made leader.
        Assert.Equal("", game.Account().GuildName);
        Assert.Equal(Guild.Leader, GuildNamed(game, "Moonlight").Members[member.Account().Uid]);
    }

    [Fact]
    public void TheBoardTakesMessagesOfTheRightLength()
    {
        using var game = Lobby();
        Island(game);
        Remote member = new Remote(game.Server).Create(3);
        member.Call("system/corps_join_quickly");
        member.Call("system/corps_send_message", new { message = "Hi all" });

        game.Run("tap castle");
        string shown = game.Run("tap msgBoardTab_btn");
        Assert.Contains("playerMsg_oneSlot(Clone): Hi all", shown);
        Assert.Contains("Message_Text: Write a message.", game.Run("tap sendMsg_btn"));
        // 136 characters are refused when typed and again when sent.
        Assert.Contains("Message_Text: The text is too long.", game.Run("tap OK_Button", "type message_input " + new string('x', 136)));
        Assert.Contains("Message_Text: The text is too long.", game.Run("tap OK_Button", "tap sendMsg_btn"));
        shown = game.Run("tap OK_Button", "type message_input Hello guild", "tap sendMsg_btn");
        Assert.Contains("playerMsg_oneSlot(Clone): Hello guild", shown);
        // The input is cleared once the message is posted.
        Assert.Contains("[input] message_input = \"\"", shown);
        // Messages keep posting order.
        Assert.Equal(new[] { "Hi all", "Hello guild" }, GuildNamed(game, "Moonlight").Messages.Select(m => m.Text));
    }

    [Fact]
    public void TheLeaderAcceptsOrRefusesApplicants()
    {
        using var game = Lobby();
        Island(game);
        string guildId = GuildNamed(game, "Moonlight").Id;
        Remote first = new Remote(game.Server).Create(3);
        first.Call("system/corps_application", new { corps_id = guildId });

        game.Run("tap castle");
        // The setting tab lists the applicants with their power.
        Assert.Contains("0/power_text:", game.Run("tap settingTab_btn"));
        string shown = game.Run("tap allOK_btn");
        Assert.Contains("All applicants were accepted.", shown);
        Assert.Contains("memberCount_obj/Value_Text: 2/30", shown);
        Assert.Equal("Moonlight", first.Account().GuildName);

        Remote second = new Remote(game.Server).Create(3);
        second.Call("system/corps_application", new { corps_id = guildId });
        // Refreshing after 11 s brings in the second applicant.
        game.Run("tap OK_Button", "wait 11", "tap refreshList_btn");
        shown = game.Run("tap allCancel_btn");
        Assert.Contains("All applications were refused.", shown);
        Assert.Contains("memberCount_obj/Value_Text: 2/30", shown);
        // Refusing again with none left answers that there are no applications.
        Assert.Contains("There are no applications.", game.Run("tap OK_Button", "tap allCancel_btn"));
        Assert.Empty(GuildNamed(game, "Moonlight").Applicants);
        // A refused applicant stays without a guild.
        Assert.Equal("", second.Account().GuildName);
    }

    [Fact]
    public void MembersArePromotedRemovedAndAccepted()
    {
        using var game = Lobby();
        Island(game);
        Remote member = new Remote(game.Server).Create(3);
        member.Call("system/corps_join_quickly");
        Remote applicant = new Remote(game.Server).Create(3);
        applicant.Call("system/corps_application", new { corps_id = GuildNamed(game, "Moonlight").Id });

        Assert.Contains("1/position_text: Officer", game.Run("open GuildIsland", "wait 2", "tap castle", "tap 1/promote_btn"));
        // The stored position 3 is an officer's.
        Assert.Equal(3, GuildNamed(game, "Moonlight").Members[member.Account().Uid]);
        // Kicking row 1 leaves the leader alone.
        Assert.Contains("memberCount_obj/Value_Text: 1/30", game.Run("tap 1/kick_btn"));
        Assert.Equal("", member.Account().GuildName);
        string shown = game.Run("tap settingTab_btn", "tap 0/accept_btn");
        Assert.Contains("memberCount_obj/Value_Text: 2/30", shown);
        Assert.Equal("Moonlight", applicant.Account().GuildName);
    }

    [Fact]
    public void TheSettingOpensTheGuildToAllFromALevel()
    {
        using var game = Lobby();
        Island(game);
        // free_btn opens the guild to all and plus_btn sets its level limit to 2.
        string shown = game.Run("tap castle", "tap settingTab_btn", "tap setting_btn", "tap free_btn", "tap plus_btn", "tap ok_btn");
        Assert.Contains("settingTip_text: <color=#60fdfb>Open</color>", shown);
        Assert.Equal(2, GuildNamed(game, "Moonlight").LevelLimit);
        Remote player = new Remote(game.Server).Create(3);
        player.Call("system/corps_application", new { corps_id = GuildNamed(game, "Moonlight").Id });
        // A level 3 player meets the limit, so an application joins at once.
        Assert.Equal("Moonlight", player.Account().GuildName);
    }

    [Fact]
    public void TheGuildSignsUpForTheWarAndReadsItsReports()
    {
        using var game = Lobby();
        Island(game);
        string shown = game.Run("tap castle", "tap guildBattleTab_btn");
        Assert.Contains("castle_oneSlot(Clone)/state_text: Open for sign-up", shown);
        Assert.Contains("guild_view/registerBattle_btn/Btn_Text: Sign Up", shown);
        shown = game.Run("tap registerBattle_btn");
        Assert.Contains("guild_view/registerBattle_btn/Btn_Text: Signed Up", shown);
        Assert.True(GuildNamed(game, "Moonlight").WarRegistered);

        lock (game.Server.Sync)
        {
            GuildNamed(game, "Moonlight").DefReports.Add(new JObject());
            // A report plus the counting stage make the hall show the report notice.
            game.Server.WarStage = Server.WarStageCounting;
        }
        // Leaving and reopening the tab reloads the war page.
        shown = game.Run("tap memberListTab_btn", "tap guildBattleTab_btn");
        Assert.Contains("def_text: Attacks on your guild's castle were reported.", shown);
        Assert.DoesNotContain("atk_text", shown);
        // OK turns the hall to its Guild page; the reports are read once.
        shown = game.Run("tap ok_btn");
        Assert.DoesNotContain("[Popup_GuildWarResult]", shown);
        Assert.Contains("guild_view/leave_btn", shown);
        Assert.Contains("There are no war reports.", game.Run("tap guildBattleTab_btn"));
    }

    [Fact]
    public void TheSecondSignUpStartsTheWarForItsSeconds()
    {
        using var game = Lobby();
        Island(game);
        Remote starfall = LeaderOf(game, "Starfall");
        // Starfall signs up first, so the player's sign-up is the second.
        starfall.Call("system/corps_war_register");
        game.Run("tap castle", "tap guildBattleTab_btn", "tap registerBattle_btn");
        lock (game.Server.Sync)
        {
            Assert.Equal(Server.WarStageOngoing, game.Server.WarStage);
            // Each guild gets one castle: the first to sign up castle_1, the second castle_2.
            Assert.Equal(new[] { "castle_1" }, GuildNamed(game, "Starfall").Castles);
            Assert.Equal(new[] { "castle_2" }, GuildNamed(game, "Moonlight").Castles);
            // The war lasts about 120 s from the second sign-up.
            Assert.InRange(game.Server.WarEndsAt - Server.Now(), 118, 120);
        }
        // Starfall attacks a building of Moonlight's castle, and Moonlight gets one defence
        // report.
        Assert.Equal(200, (int)starfall.Call("system/attack_building", new { city_id = "castle_2", building_key = "bld_1" })["status"]);
        Assert.Single(GuildNamed(game, "Moonlight").DefReports);
        // Holding castle_2, Moonlight can now take the daily treasure.
        Assert.Contains("[Popup_CommonObtain]", game.Run("tap close_btn", "open GuildIsland", "wait 2", "tap guild_gift"));

        // Setting the end to now ends the war, so the hall shows the result popup.
        lock (game.Server.Sync) game.Server.WarEndsAt = Server.Now();
        Assert.Contains("[Popup_GuildWarResult]", game.Run("tap ok_btn", "tap castle", "tap guildBattleTab_btn"));
    }

    [Fact]
    public void HallHelpAndClose()
    {
        using var game = Lobby();
        Island(game);
        Assert.Contains("[Popup_Information]", game.Run("tap castle", "tap help_btn"));
        Assert.DoesNotContain("[Popup_GuildLobby]", game.Run("back", "tap close_btn"));
    }
}
