/*
 * Drives the daily dungeon screens through typed commands and reads what show prints. Accounts are
 * shaped before their data loads, and the screen is opened by stage type. The local server's state
 * is checked under Server.Sync, and one test fixes the loot by replacing the server's sweep answer
 * with Register. The tests cover the attempt counter, a locked and a won fight, sweeping until no
 * attempts remain, how bonus loot is shown, the rules text and the exploration team's choice of
 * units.
 */
using Newtonsoft.Json.Linq;

namespace Game.Tests;

/// <summary>Daily dungeons: difficulties, fights, sweeps and rules.</summary>
public class DungeonTests
{
    /// <summary>A new account in the lobby (changed before its data loads) with the dungeon screen of that stage type open.</summary>
    private static string OpenDungeon(GameSession s, int stageType, Action<GameServer.Account> change = null)
    {
        s.IntoLobby(change);
        // The stage type is a whole number, so the host passes it to SPStage as an int argument; 6
        // and 8 open different dungeons in these tests.
        return s.Run("open SPStage " + stageType);
    }

    [Fact]
    public void MissionGoShowsTheDifficultiesAndTodaysAttempts()
    {
        using var s = new GameSession();
        s.IntoLobby(a => a.Level = 10);
        // 3/confirm_Btn finds a confirm_Btn whose parent is named 3, as FindActive reads a path.
        string shown = s.Run("open Mission", "tap Ache_Btn", "tap 3/confirm_Btn");
        Assert.Contains("[SPStage_Main]", shown);
        // A fresh account shows both daily attempts. The first difficulty shows its power, and the
        // next says what unlocks it.
        Assert.Contains("limit_obj/Value_Text: 2 / 2", shown);
        Assert.Contains("stageOneSlot_obj(Clone)/difficult_text: Easy", shown);
        Assert.Contains("stageOneSlot_obj(Clone)/stagePower_text: Power 300", shown);
        Assert.Contains("stageOneSlot_obj(Clone)/stagePower_text: Clear Easy to unlock", shown);
    }

    [Fact]
    public void ALockedFightIsRefusedAndAWonFightReturnsToTheDungeonScreen()
    {
        using var s = new GameSession();
        OpenDungeon(s, 6);
        // start_btn@2 is the second start button in tree order, which is the locked difficulty;
        // the refusal comes as a message popup.
        Assert.Contains("Message_Text: This difficulty is still locked.", s.Run("tap start_btn@2"));
        int gold = s.Account().Currencies["gold"];

        // OK_Button closes the message, then the first difficulty is fought. The loop allows up to
        // 30 waits of 5 s, 150 simulated seconds, for the finish popup.
        string shown = s.Run("tap OK_Button", "tap start_btn@1");
        for (int i = 0; i < 30 && !shown.Contains("[Popup_SPStageFinish]"); i++)
            shown = s.Run("wait 5");
        Assert.Contains("star_text: 3 / 3", shown);
        shown = s.Run("tap ok_btn", "wait 15");
        Assert.Contains("[SPStage_Main]", shown);
        // After one win the counter drops from 2 / 2 to 1 / 2, the cleared difficulty offers Sweep
        // instead of a fight, and the next one now shows Power 400.
        Assert.Contains("limit_obj/Value_Text: 1 / 2", shown);
        Assert.Contains("stageOneSlot_obj(Clone)/start_btn/Text: Sweep", shown);
        Assert.Contains("stageOneSlot_obj(Clone)/stagePower_text: Power 400", shown);
        lock (s.Server.Sync)
        {
            Assert.True(s.Account().Stages["dungeon_coin_1"].IsFinished);
            // The win is stored on the server under dungeon_coin_1 and pays 500 gold.
            Assert.Equal(gold + 500, s.Account().Currencies["gold"]);
        }
    }

    [Fact]
    public void SweepingAClearedDifficultyGivesItsRewardUntilNoAttemptsAreLeft()
    {
        using var s = new GameSession();
        OpenDungeon(s, 6, a =>
        {
            a.Stages["dungeon_coin_1"] = new GameServer.StageProgress { IsFinished = true, Star = 3 };
            GameServer.Server.RecordDone(a, "dungeon_1");
        });
        int gold = s.Account().Currencies["gold"];

        // A cleared difficulty sweeps at once: one round of 500 gold, after which the counter
        // reads 0 / 2.
        string shown = s.Run("tap start_btn@1");
        Assert.Contains("sweepReward_obj(Clone)/title_text: Round 1", shown);
        Assert.Contains("sweepReward_obj(Clone)/gold_text: + 500", shown);
        Assert.Contains("limit_obj/Value_Text: 0 / 2", shown);
        lock (s.Server.Sync)
            Assert.Equal(gold + 500, s.Account().Currencies["gold"]);

        // With no attempts left, the second sweep is refused with a message, no result popup
        // opens, and gold stays at the first sweep's total.
        shown = s.Run("tap close_btn", "tap start_btn@1");
        Assert.Contains("Message_Text: No attempts left today.", shown);
        Assert.DoesNotContain("[Popup_SPStageSweepResult]", shown);
        lock (s.Server.Sync)
            Assert.Equal(gold + 500, s.Account().Currencies["gold"]);
    }

    [Fact]
    public void BonusLootPutsItsItemsInTheBagAndShowsExpOnlyInTheHeader()
    {
        using var s = new GameSession();
        OpenDungeon(s, 6, a =>
        {
            a.Stages["dungeon_coin_1"] = new GameServer.StageProgress { IsFinished = true, Star = 3 };
            GameServer.Server.RecordDone(a, "dungeon_1");
        });
        int water = DataManager.Instance.GetPlayerItem("exp_water_01");
        lock (s.Server.Sync)
            s.Server.Register("dungeon/sweep", true, r => JObject.Parse("{dungeon_loot: [{reward_type: 4, quantity: 10, reward_id: 'exp'}], bonus_loot: [{reward_type: 4, quantity: 40, reward_id: 'exp'}, {reward_type: 2, quantity: 3, reward_id: 'exp_water_01'}]}"));
        string shown = s.Run("tap start_btn@1", "wait 2");
        // The header shows the bonus 40 exp, and only the water becomes an item slot, with a count
        // of 3. No slot shows 40, and the bag count rises by 3 from the value read before the
        // sweep.
        Assert.Contains("sweepReward_obj(Clone)/exp_text: + 40", shown);
        Assert.Contains("sweepReward_obj(Clone)/itemOneSlot_obj(Clone)/count_Text: 3", shown);
        Assert.DoesNotContain("count_Text: 40", shown);
        Assert.Contains("[button] close_btn", shown);
        Assert.Equal(water + 3, DataManager.Instance.GetPlayerItem("exp_water_01"));
    }

    [Fact]
    public void TheInfoButtonShowsTheRulesOfThatDungeon()
    {
        using var s = new GameSession();
        OpenDungeon(s, 8);
        string shown = s.Run("tap info_btn");
        Assert.Contains("info_text: Challenge Dungeon: defeat the boss. Each finish condition met is a star.", shown);
        Assert.Contains("limit_obj/Value_Text: 3 / 3", shown);
    }

    [Fact]
    public void TheExplorationTeamLeavesOutTheUnitsAwayAndGoesToTheBar()
    {
        using var s = new GameSession();
        OpenDungeon(s, 6, a =>
        {
            a.Units["1002"] = new GameServer.Unit { Lv = 1 };
            a.Units["1003"] = new GameServer.Unit { Lv = 1 };
            a.Exploring.Add("1003");
        });
        // SelectType.Explore is passed as that enum's value rather than as text. Unit 1003, set as
        // exploring, is marked so in the list.
        string shown = s.Run("open SelectUnit SelectType.Explore");
        Assert.Contains("listRoot_obj/1003/explore_obj/Explore_Text: Exploring", shown);

        // The team starts with one unit. Tapping 1002 adds it (2 / 5), tapping 1001 takes it out
        // (1 / 5), and tapping the exploring 1003 changes nothing.
        Assert.Contains("partys_obj/Value_Text: 2 / 5", s.Run("tap listRoot_obj/1002"));
        Assert.Contains("partys_obj/Value_Text: 1 / 5", s.Run("tap listRoot_obj/1001"));
        shown = s.Run("tap listRoot_obj/1003");
        Assert.Contains("partys_obj/Value_Text: 1 / 5", shown);
        Assert.DoesNotContain("listRoot_obj/1003/party_obj", shown);

        s.Run("tap close_btn");
        var bottom = PanelManager.Instance.GetPanelScript<SPStage_Bottom>(ENUM.GamePanelType.SPStage, ENUM.PanelType.Bottom);
        // m_Party is private, so reflection reads it: five slots, with 1002 in the first and 0 in
        // each empty one.
        Assert.Equal(new[] { 1002, 0, 0, 0, 0 }, typeof(SPStage_Bottom).GetField("m_Party", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bottom));
    }
}
