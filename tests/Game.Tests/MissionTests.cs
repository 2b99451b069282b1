/*
 * Drives the missions screen from a lobby session. It covers the daily and achievement tabs,
 * claiming one reward or all of them, the obtain popup with its bag update, and the Go buttons.
 * Those buttons either jump to another screen or stop at a level gate with a toast. Rows are
 * addressed by index path, such as 0/confirm_Btn, so each assertion ties an index to a particular
 * mission row. Balances are read before a tap and compared after it.
 */
namespace Game.Tests;

/// <summary>Missions and the "go" jumps of GameManager.MoveByTypeAndValue.</summary>
public class MissionTests
{
    /// <summary>A new account past its prologue, in the lobby, with the missions screen open on the daily tab.</summary>
    private static string OpenMissions(GameSession s)
    {
        s.IntoLobby();
        return s.Run("open Mission");
    }

    [Fact]
    public void ListShowsProgressRewardsAndButtons()
    {
        using var s = new GameSession();
        string daily = OpenMissions(s);
        // Row 0 is the daily login mission, already complete at 1/1 after this login, so its
        // button offers Claim.
        Assert.Contains("0/title_Text: Log in today", daily);
        Assert.Contains("0/progress_Text: Progress 1/1", daily);
        Assert.Contains("0/confirm_Text: Claim", daily);
        Assert.Contains("0/reward_Obj(Clone)/count_Text: 1000", daily);
        // Row 2 has no progress yet, so its button offers Go instead of Claim.
        Assert.Contains("2/progress_Text: Progress 0/3", daily);
        Assert.Contains("2/confirm_Text: Go", daily);
        // The achievement tab replaces the daily rows rather than adding to them.
        string achievements = s.Run("tap Ache_Btn");
        Assert.Contains("1/title_Text: Reach level 5", achievements);
        Assert.DoesNotContain("Log in today", achievements);
    }

    [Fact]
    public void ClaimAddsTheRewardOnceAndShowsReceived()
    {
        using var s = new GameSession();
        OpenMissions(s);
        int gold = s.Account().Currencies["gold"];
        // The second tap lands on a row that already shows Received. Gold therefore rises by 1000
        // only once.
        string shown = s.Run("tap 0/confirm_Btn", "tap 0/confirm_Btn");
        Assert.Contains("0/confirm_Text: Received", shown);
        Assert.Contains("[Popup_CommonObtain]", shown);
        lock (s.Server.Sync)
        {
            Assert.Equal(gold + 1000, s.Account().Currencies["gold"]);
            Assert.True(s.Account().MissionsClaimed.ContainsKey("daily_login"));
        }
    }

    [Fact]
    public void ClaimAllReceivesTheFinishedOnesAndThenSendsNothing()
    {
        using var s = new GameSession();
        OpenMissions(s);
        int quartz = s.Account().Currencies["quartz"];
        // Claim all on the achievement tab grants 100 quartz and one exp_water_01 together.
        string shown = s.Run("tap Ache_Btn", "tap oneKeyGetMission_Btn");
        Assert.Contains("0/confirm_Text: Received", shown);
        lock (s.Server.Sync)
        {
            Assert.Equal(quartz + 100, s.Account().Currencies["quartz"]);
            Assert.Equal(1, s.Account().Items["exp_water_01"]);
        }

        int calls = 0;
        // Replaces the claim-all handler with a counter. With nothing left to claim, the next tap
        // must send no request, so calls stays 0.
        lock (s.Server.Sync) s.Server.Register("mission/achievement_claim_all", true, r => { calls++; return null; });
        s.Run("tap oneKeyGetMission_Btn");
        Assert.Equal(0, calls);
    }

    [Fact]
    public void GoBelowTheLevelGateShowsItsToastAndOpensNothing()
    {
        using var s = new GameSession();
        OpenMissions(s);
        // Row 3's Go is gated at level 2, and a new account is below that. Only the toast appears,
        // and the mission screen stays.
        string shown = s.Run("tap Ache_Btn", "tap 3/confirm_Btn");
        Assert.Contains("Message_Text: Gold Dungeon unlocks at level 2.", shown);
        Assert.DoesNotContain("[SPStage_Main]", shown);
        Assert.Contains("[Mission_Main]", shown);
    }

    [Fact]
    public void GoOpensStageEntryAndTheGachaMachine()
    {
        using var s = new GameSession();
        OpenMissions(s);
        // Row 2's Go opens the stage entry popup.
        Assert.Contains("[Popup_EnterStageConfirm]", s.Run("tap 2/confirm_Btn"));
        // The gacha list is asked for first, then the machine opens.
        string shown = s.Run("tap 1/confirm_Btn");
        Assert.Contains("[GachaInfo_Main]", shown);
        Assert.DoesNotContain("[Mission_Main]", shown);
    }

    [Fact]
    public void ObtainedRewardsAreListedAndPutInTheBagAndOkCloses()
    {
        using var s = new GameSession();
        OpenMissions(s);
        string shown = s.Run("tap Ache_Btn", "tap oneKeyGetMission_Btn");
        // The obtain popup lists each reward with its count. The client's bag already holds the
        // potion before OK is tapped.
        Assert.Contains("item_obj(Clone)/count_Text: 100", shown);
        Assert.Contains("item_obj(Clone)/Name_Text: Gems", shown);
        Assert.Contains("item_obj(Clone)/Name_Text: Experience Potion", shown);
        Assert.Equal(1, DataManager.Instance.GetPlayerItem("exp_water_01"));
        Assert.DoesNotContain("[Popup_CommonObtain]", s.Run("tap ok_btn"));
    }

    [Fact]
    public void GoToArenaBelowItsLevelShowsItsToast()
    {
        using var s = new GameSession();
        // Editing this mission's movevalue in the server data before login makes row 3's Go stop
        // at the arena gate instead.
        lock (s.Server.Sync) s.Server.Data.Table("mission_data")["achieve_battle_10"]["movevalue"] = "1";
        OpenMissions(s);
        Assert.Contains("Message_Text: Arena unlocks at level 3.", s.Run("tap Ache_Btn", "tap 3/confirm_Btn"));
    }

    [Fact]
    public void GoToBondLeavesThePopupOpenOverTheUnitList()
    {
        using var s = new GameSession();
        // Level 3 lets row 4's Go through. After a wait, the relationship popup is open on top of
        // the unit selection screen.
        s.IntoLobby(a => a.Level = 3);
        string shown = s.Run("open Mission", "tap Ache_Btn", "tap 4/confirm_Btn", "wait 1");
        Assert.Contains("[PartyUnitSelect_Main]", shown);
        Assert.Contains("[Popup_Relationship]", shown);
    }
}
