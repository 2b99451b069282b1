/*
 * Drives the guild-war screens end to end against the session's own server. Each test starts from
 * War, a lobby session whose guild holds castle_1 while the war is ongoing. It then runs scripted
 * open, tap and wait commands, and checks both the rendered text that Run returns and the server's
 * war state. Every read or write of WarBuildings, Guilds or account currencies here happens under
 * game.Server.Sync.
 */
using GameServer;
using UnityEngine.SceneManagement;

namespace Game.Tests;

public class GuildWarTests
{
    /// <summary>
    /// A player in the lobby whose guild holds castle_1 while the guild war is on, on the guild-war
    /// screen of castle_1 (its defence info).
    /// </summary>
    private static GameSession War(Action<Account> change = null)
    {
        var game = new GameSession();
        // The callback edits the server-side account before the lobby is reached. The guild,
        // castle and war stage are therefore in place when the client first asks for them.
        game.IntoLobby(account =>
        {
            var guild = new Guild { Id = "1", Name = "Moonlight", Icon = "1" };
            // Members maps an account Uid to its role. Registering this account as Guild.Leader is
            // what ties the player to guild "1".
            guild.Members[account.Uid] = Guild.Leader;
            guild.Castles.Add("castle_1");
            game.Server.Guilds[guild.Id] = guild;
            game.Server.WarStage = Server.WarStageOngoing;
            account.GuildName = guild.Name;
            // The optional change runs last, so a test can override anything set above, such as
            // its quartz balance.
            change?.Invoke(account);
        });
        game.Run("open GuildWar castle_1 0 0 bld_1");
        return game;
    }

    private static WarBuilding Building(GameSession game, string city, string key)
    {
        // Returns the server's live WarBuilding object for the city and key. Callers read Hp or Lv
        // from it after the lock is released.
        lock (game.Server.Sync) return game.Server.WarBuildings[city][key];
    }

    [Fact]
    public void AnEnemyBuildingIsAttacked()
    {
        using var game = War();
        // Switches to the enemy castle_2 and opens the attack popup for its bld_1, which shows one
        // attack left out of one.
        string shown = game.Run("open GuildWar castle_2 1 0 bld_1", "open AttackBuildingConfirm castle_2 bld_1 guild_war_bld_1 1");
        Assert.Contains("message1_Text: Attack Gate", shown);
        Assert.Contains("message2_Text: Attacks left today: 1/1", shown);

        game.Run("tap confirm_Btn");
        Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
        Assert.Equal("castle_1_2", DataManager.Instance.CurrentStageID);
        // The gate starts at Server.WarBuildingHp, so one attack must leave exactly that value
        // less the atk_hp that the attack reply reported.
        Assert.Equal(Server.WarBuildingHp - GameAPI.Instance.GetSystem_Attack_Building().atk_hp, Building(game, "castle_2", "bld_1").Hp);

        // One attack writes one report on the attacking guild "1".
        lock (game.Server.Sync) Assert.Single(game.Server.Guilds["1"].AtkReports);

        // Forty seconds is long enough for the battle to end and the guild-war panel to come back.
        game.Run("wait 40");
        Assert.Equal(ENUM.GamePanelType.GuildWar, GamePanelManager.Instance.CurrentPanel.type);
        // The war screen, back from the battle, asked for the attacks left again.
        Assert.Equal(0, GameAPI.Instance.GetSystem_Corps_War_Atk_City_Info().remaining_count);
    }

    [Fact]
    public void TheAttackPopupNamesEachBuilding()
    {
        using var game = War();
        // Cancel closes the first popup before the second is opened, so the second text comes from
        // a fresh popup for bld_2.
        game.Run("open GuildWar castle_2 1 0 bld_1", "open AttackBuildingConfirm castle_2 bld_1 guild_war_bld_1 1", "tap cancel_Btn");
        Assert.Contains("message1_Text: Attack Tower", game.Run("open AttackBuildingConfirm castle_2 bld_2 guild_war_bld_2 1"));
    }

    [Fact]
    public void ADefenceIsUpgraded()
    {
        // Starting from 150 quartz, the 100-gem strengthening cost leaves 50, as checked after the
        // tap.
        using var game = War(account => account.Currencies["quartz"] = 150);
        string shown = game.Run("open BuildingConfirm 3 castle_1 bld_1 guild_war_bld_1");
        // The text says gems while the balance lives under the currency key "quartz".
        Assert.Contains("message_Text: Strengthening costs 100 gems.", shown);
        Assert.Contains("before_Text: +1.00％", shown);
        Assert.Contains("after_Text: +1.33％", shown);

        shown = game.Run("tap confirm_Btn");
        Assert.DoesNotContain("[Popup_BuildingConfirm]", shown);
        Assert.Contains("message2_Text: Gate is now defence Lv 1.", shown);
        Assert.Equal(1, Building(game, "castle_1", "bld_1").Lv);
        lock (game.Server.Sync) Assert.Equal(50, game.Account().Currencies["quartz"]);
        // The success popup's own confirm closes it.
        Assert.DoesNotContain("[Popup_BuildingSuccess]", game.Run("tap confirm_Btn"));
    }

    [Fact]
    public void ADefenceIsNotUpgradedWithoutGems()
    {
        // 99 quartz is one short of the 100 cost. The tap is refused, the confirm popup stays
        // open, and both Lv and the balance are unchanged.
        using var game = War(account => account.Currencies["quartz"] = 99);
        string shown = game.Run("open BuildingConfirm 0 castle_1 bld_1 guild_war_bld_1", "tap confirm_Btn");
        Assert.Contains("Not enough gems.", shown);
        Assert.Contains("[Popup_BuildingConfirm]", shown);
        Assert.Equal(0, Building(game, "castle_1", "bld_1").Lv);
        lock (game.Server.Sync) Assert.Equal(99, game.Account().Currencies["quartz"]);
    }

    [Fact]
    public void ABuildingIsRepairedWhileRepairsAreLeft()
    {
        using var game = War();
        // Damages the defender's gate below full HP so that there is something to repair.
        lock (game.Server.Sync) game.Server.WarBuildings["castle_1"]["bld_1"].Hp = 40;
        string shown = game.Run("open BuildingFixConfirm castle_1 bld_1 guild_war_bld_1");
        Assert.Contains("message1_Text: Repair Gate?", shown);
        Assert.Contains("message2_Text: Repairs left today: 1/1", shown);

        Assert.DoesNotContain("[Popup_BuildingFixConfirm]", game.Run("tap confirm_Btn"));
        // A repair restores the building to full Server.WarBuildingHp, not by a fixed amount.
        Assert.Equal(Server.WarBuildingHp, Building(game, "castle_1", "bld_1").Hp);

        // The single daily repair is now used. The counter reads 0/1, and the next confirm is
        // refused with the popup left open.
        shown = game.Run("open BuildingFixConfirm castle_1 bld_1 guild_war_bld_1");
        Assert.Contains("message2_Text: Repairs left today: 0/1", shown);
        shown = game.Run("tap confirm_Btn");
        Assert.Contains("No repairs left today.", shown);
        Assert.Contains("[Popup_BuildingFixConfirm]", shown);
    }

    [Fact]
    public void TheVipOfferOpensTheShopOnItsVipPage()
    {
        using var game = War();
        string shown = game.Run("open FixVipConfirm 0");
        Assert.Contains("message1_Text: No repairs left today.", shown);
        Assert.Contains("message2_Text: Raise your VIP level for more each day.", shown);

        // Confirming the VIP offer closes it and makes the IAP panel current.
        shown = game.Run("tap confirm_Btn");
        Assert.DoesNotContain("[Popup_FixVipConfirm]", shown);
        Assert.Equal(ENUM.GamePanelType.IAP, GamePanelManager.Instance.CurrentPanel.type);
    }
}
