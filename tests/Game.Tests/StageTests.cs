/*
 * Plays stage flows end to end through GameSession. These cover the stage entry popup and its
 * locks, single and multiple sweeps with their AP, star and VIP rules, and buying elite tries with
 * gems. They also cover entering with or without a helper, sweep result playback, and the area
 * chest. Each test builds a fresh lobby account with preset stage progress through Stage, drives
 * the UI with Run commands and wait steps, and checks screen text, client data in DataManager and
 * the server's account. Server state changed directly is then reloaded on the client where a test
 * relies on it.
 */
using GameServer;
using Newtonsoft.Json.Linq;

namespace Game.Tests;

/// <summary>Stage entry, helpers, sweeps and treasure chests.</summary>
public class StageTests
{
    /// <summary>
    /// A new account in the lobby, with the given stars on stages and the given change made before
    /// its data loads; the stage popup of `stage` open unless it is null.
    /// </summary>
    static GameSession Stage(string stage, Action<Account> change = null, params (string id, int stars)[] cleared)
    {
        var game = new GameSession();
        game.IntoLobby(a =>
        {
            foreach (var (id, stars) in cleared)
                a.Stages[id] = new StageProgress { IsFinished = true, Star = stars };
            change?.Invoke(a);
        });
        if (stage != null)
            game.Run("open EnterStageConfirm " + stage);
        return game;
    }

    /// <summary>
    /// Today's date in local time as yyyy-MM-dd, the form the tests write into daily fields such as
    /// SweepDay and SupportUsed.
    /// </summary>
    static string Today() => DateTime.Now.ToString("yyyy-MM-dd");

    [Fact]
    public void LockedStageShowsItsConditionsInsteadOfThePopup()
    {
        using var game = Stage(null);
        // main_0102 needs 1-1 cleared, which the bare account lacks, so a message shows instead of
        // the popup; main_0101 then opens it.
        GameManager.Instance.TryOpenStageConfirm("main_0102");
        string shown = game.Run("show");
        Assert.Contains("Message_Text: Clear Normal 1-1 The Road Out Chapter 1 first.", shown);
        Assert.DoesNotContain("[Popup_EnterStageConfirm]", shown);

        GameManager.Instance.TryOpenStageConfirm("main_0101");
        Assert.Contains("[Popup_EnterStageConfirm]", game.Run("show"));
    }

    [Fact]
    public void PopupShowsTheStageItsRewardAndCost()
    {
        using var game = Stage("main_0101", null, ("main_0101", 3));
        string shown = game.Run("show");
        Assert.Contains("chapterNameLabel: 1-1 The Road Out", shown);
        Assert.Contains("stageDescriptionLabel: The road out of the village is blocked. Clear the way.", shown);
        Assert.Contains("BossInfo/leftCharacterDescriptionText: A slime that blocks the road out of the village.", shown);
        // A cost of 6 is what the sweep tests take per round, 50 AP down to 44.
        Assert.Contains("apCostObj/Sushi/Cost_Text: 6", shown);
        Assert.Contains("alreadyReceiveObj/Text: Received", shown);
        Assert.Contains("[button] scrollSnap/itemLayoutObj(Clone)/itemObj(Clone)", shown);
        var popup = PanelManager.Instance.GetPopPanelScript<Popup_EnterStageConfirm>(ENUM.PopPanelType.EnterStageConfirm);
        // All three star images show the earned sprite for a three-star stage.
        Assert.All(popup.starImageArray, star => Assert.Equal("story_icon_starpoint01", star.sprite.name));
        Assert.True(popup.rankImageArray[2].gameObject.activeSelf);
    }

    [Fact]
    public void SweepWrapperAddsTheLootToTheBagAndCountsEliteSweeps()
    {
        using var game = Stage("elite_0101", null, ("main_0101", 3), ("elite_0101", 3));
        game.Run("tap sweepOnceBtnObj");
        Assert.Equal(game.Read(a => a.Items["exp_water_01"]), DataManager.Instance.GetPlayerItem("exp_water_01"));
        // One elite sweep is counted both in the client's data and on the server.
        Assert.Equal(1, DataManager.Instance.GetStageAreadySweepTimes("elite_0101"));
        Assert.Equal(1, game.Read(a => a.Stages["elite_0101"].SweepCount));
    }

    [Fact]
    public void SweepOnceNeedsThreeStarsAndTakesTheAp()
    {
        using var game = Stage("main_0101", null, ("main_0101", 2));
        // Two stars are refused with a message and no AP is taken.
        string shown = game.Run("tap sweepOnceBtnObj");
        Assert.Contains("Message_Text: Clear the stage with three stars to sweep it.", shown);
        Assert.Equal(50, game.Read(a => a.Ap));

        // Raises the stored stars to three so the next sweep goes through, running one round.
        game.Account().Stages["main_0101"].Star = 3;
        shown = game.Run("tap OK_Button", "tap sweepOnceBtnObj", "wait 3");
        Assert.Contains("sweepOneSlotObj(Clone)/Title/Text: Round 1", shown);
        Assert.DoesNotContain("Round 2", shown);
        Assert.Equal(44, game.Read(a => a.Ap));
    }

    [Fact]
    public void SweepManyNeedsVipAndIsCutToTheAp()
    {
        using var game = Stage("main_0101", null, ("main_0101", 3));
        string shown = game.Run("tap sweepMultipleBtnObj");
        Assert.Contains("Message_Text: Reach VIP 1 to sweep 10 times at once.", shown);
        Assert.DoesNotContain("[Popup_StageSweepResult]", shown);

        // With 20 AP and a cost of 6, the ten-time sweep is cut to three rounds, leaving 20 − 3 ×
        // 6 = 2 AP.
        using var vip = Stage("main_0101", a => { a.VipLevel = 1; a.Ap = 20; }, ("main_0101", 3));
        shown = vip.Run("tap sweepMultipleBtnObj", "wait 5");
        Assert.Contains("Round 3", shown);
        Assert.DoesNotContain("Round 4", shown);
        Assert.Equal(2, vip.Read(a => a.Ap));

        // Not enough AP for one: the AP popup opens and the stage popup closes, nothing is sent.
        shown = vip.Run("tap confirmBtnObj", "tap sweepOnceBtnObj");
        Assert.Contains("[Popup_BuyAp]", shown);
        Assert.DoesNotContain("[Popup_EnterStageConfirm]", shown);
        Assert.Equal(2, vip.Read(a => a.Ap));
    }

    [Fact]
    public void EliteTriesAreBoughtWithGemsUpToTheVipLimit()
    {
        Action<Account> usedUp = a =>
        {
            a.Currencies["quartz"] = 10;
            // Three sweeps dated today use up the elite tries, and 10 gems fall short of the
            // refresh price of 30.
            a.Stages["elite_0101"] = new StageProgress { IsFinished = true, Star = 3, SweepCount = 3, SweepDay = Today() };
        };
        using var game = Stage("elite_0101", usedUp, ("main_0101", 3));
        string shown = game.Run("tap refreshSweepTimesBtnObj");
        Assert.Contains("Message_Text: Spend <color=#60fdfbff>30</color> gems to refresh the elite tries?", shown);
        shown = game.Run("tap OK_Button");
        Assert.Contains("Message_Text: Not enough gems.", shown);
        Assert.Equal(0, game.Read(a => a.Stages["elite_0101"].ChargeSweepCount));

        lock (game.Server.Sync) game.Account().Currencies["quartz"] = 100;
        // Player_Query_Quartz reloads the raised quartz on the client before the retry.
        GameAPI.Instance.Player_Query_Quartz();
        game.Run("tap Cancel_Button", "tap refreshSweepTimesBtnObj", "tap OK_Button");
        // The purchase costs 30 gems (100 to 70), counts one charge and resets today's sweeps to
        // 0. As a result, 3 tries show again and the refresh button is gone.
        Assert.Equal((70, 1, 0), game.Read(a => (a.Currencies["quartz"], a.Stages["elite_0101"].ChargeSweepCount, a.Stages["elite_0101"].SweepCount)));
        shown = game.Run("show");
        Assert.DoesNotContain("[button] refreshSweepTimesBtnObj", shown);
        Assert.Contains("sweepRemainingTimesObj/Value_Text: 3", shown);

        // VIP 0 buys once a day.
        lock (game.Server.Sync) game.Account().Stages["elite_0101"].SweepCount = 3;
        DataManager.Instance.GetPlayerStageData("elite_0101").sweep_count = 3;
        game.Run("tap closeBtnObj", "open EnterStageConfirm elite_0101");
        shown = game.Run("tap refreshSweepTimesBtnObj");
        Assert.Contains("Message_Text: No more elite tries can be bought today.", shown);
    }

    [Fact]
    public void EnterWithAHelperOrAloneStartsTheBattleAndTheWinIsStored()
    {
        using var alone = Stage("main_0101");
        string shown = alone.Run("tap enterStageBtnObj");
        Assert.Contains("Message_Text: No helpers are available.", shown);
        // Confirming without a helper starts the battle. The win marks the stage finished and
        // takes its 6 AP, 50 to 44.
        shown = alone.Run("tap confirmBtnObj", "wait 60");
        Assert.Contains("[Popup_BattleWin]", shown);
        Assert.True(alone.Read(a => a.Stages["main_0101"].IsFinished));
        Assert.Equal(44, alone.Read(a => a.Ap));

        using var game = Stage("main_0101", a =>
        {
            a.Friends.Add("uid-mika");
            // The second helper is marked as used today, so its slot shows "Used today" and
            // tapping it opens the selected-helper popup.
            a.SupportUsed["uid-sora"] = Today();
        });
        lock (game.Server.Sync)
        {
            game.Server.Accounts["mika"] = new Account { Uid = "uid-mika", Nickname = "Mika", Level = 7, LeaderUnit = 1002, Units = { ["1002"] = new Unit { Lv = 7 } } };
            game.Server.Accounts["sora"] = new Account { Uid = "uid-sora", Nickname = "Sora", Level = 4, LeaderUnit = 1003, Units = { ["1003"] = new Unit { Lv = 4 } } };
        }
        shown = game.Run("tap enterStageBtnObj");
        Assert.Contains("(Clone)/0/nameText: Mika", shown);
        Assert.Contains("(Clone)/0/lvText: Lv.7", shown);
        Assert.DoesNotContain("(Clone)/0/OutOfTimes", shown);
        Assert.Contains("(Clone)/1/nameText: Sora", shown);
        Assert.Contains("(Clone)/1/OutOfTimes/Value_Text: Used today", shown);

        // A helper used today cannot be picked; another one is.
        Assert.Contains("[Popup_SelectedFriendSupport]", game.Run("tap friendCharLayoutObj(Clone)/1"));
        game.Run("tap friendCharLayoutObj(Clone)/0");
        // Picking the first helper sends its leader unit 1002 with the stage entry, records it as
        // used today, gives 10 friend points and loads the Gameplay scene.
        Assert.Equal(("1002", Today(), 10), (GameAPI.Instance.GetPlayer_Enter_Stage().support_unit_data.unit_id, game.Read(a => a.SupportUsed["uid-mika"]), game.Read(a => a.Currencies["friend_point"])));
        Assert.Equal("Gameplay", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SweepResultsPlayThenSweepAgainAndOkRefreshThePopup()
    {
        using var game = Stage("main_0101", a => a.VipLevel = 1, ("main_0101", 3));
        game.Run("tap sweepMultipleBtnObj");
        // During playback (8 rounds) the buttons only speed it up.
        string shown = game.Run("tap confirmBtnObj");
        Assert.Contains("[Popup_StageSweepResult]", shown);
        Assert.Contains("Round 8", shown);
        Assert.Equal(2, game.Read(a => a.Ap));

        lock (game.Server.Sync) game.Account().Ap = 12;
        // Player_Me reloads AP set to 12, enough for exactly two rounds of the re-sweep, leaving
        // 0.
        GameAPI.Instance.Player_Me();
        shown = game.Run("wait 1", "tap reSweepBtnObj", "wait 3");
        Assert.Contains("Round 2", shown);
        Assert.DoesNotContain("Round 3", shown);
        Assert.Equal(0, game.Read(a => a.Ap));
        shown = game.Run("tap confirmBtnObj");
        Assert.DoesNotContain("[Popup_StageSweepResult]", shown);
        Assert.Contains("[Popup_EnterStageConfirm]", shown);
    }

    [Fact]
    public void ASweepRoundWithoutLootShowsNothingAndTheResultsEnd()
    {
        using var game = Stage("main_0101", null, ("main_0101", 3));
        int water = DataManager.Instance.GetPlayerItem("exp_water_01");
        lock (game.Server.Sync)
            game.Server.Register("player/stage_sweep", true, r => JObject.Parse("{stage_loot: [[{reward_id: 'exp_water_01', quantity: 2, reward_type: 2}], null]}"));
        string shown = game.Run("tap sweepOnceBtnObj", "wait 3");
        Assert.Contains("Round 2", shown);
        Assert.Equal(water + 2, DataManager.Instance.GetPlayerItem("exp_water_01"));
        Assert.DoesNotContain("[Popup_StageSweepResult]", game.Run("tap confirmBtnObj"));
    }

    [Fact]
    public void TheHelperPopupShowsTodaysFriendPointsEachTimeItOpens()
    {
        using var game = Stage("main_0101");
        Assert.Contains("getFriendPointText: Friend points from helpers today: 0/200", game.Run("tap enterStageBtnObj"));
        lock (game.Server.Sync)
            (game.Account().SupportPoints, game.Account().SupportPointDay) = (10, Today());
        string shown = game.Run("tap closeBtnObj", "open EnterStageConfirm main_0101", "tap enterStageBtnObj");
        Assert.Contains("getFriendPointText: Friend points from helpers today: 10/200", shown);
    }

    [Fact]
    public void TheStageScreenHoldsTheAreaChestWhichOpensOnceWhenItsStagesAreWon()
    {
        using var game = Stage(null, null, ("main_0101", 3));
        string shown = game.Run("open Stage", "tap area_box_1");
        // With only 1-1 cleared, the chest names 1-2 as its condition and its button just closes.
        Assert.Contains("conditionsText: Clear 1-2 The Old Bridge Chapter 1 to open this chest.", shown);
        Assert.Contains("confirmBtnObj/Text: Close", shown);
        Assert.DoesNotContain("[Popup_TreasureBoxConfirm]", game.Run("tap confirmBtnObj"));

        // Won 1-2 finishes the area: back on the stage screen its chest opens.
        // The return's requests may only come back after the wait; the stage screen comes in a second after them.
        game.Run("open EnterStageConfirm main_0102", "tap enterStageBtnObj", "tap confirmBtnObj", "wait 60", "tap ok_btn", "wait 30", "wait 2");
        // Once 1-2 is won, the chest gives 5 exp_water_01 and is recorded. Opening it again shows
        // it as received and adds nothing.
        shown = game.Run("tap area_box_1", "tap confirmBtnObj");
        Assert.Contains("[Popup_CommonObtain]", shown);
        Assert.Equal((5, true), game.Read(a => (a.Items["exp_water_01"], a.Treasures.Contains("area_box_1"))));

        shown = game.Run("tap area_box_1");
        Assert.Contains("confirmBtnObj/Text: Received", shown);
        Assert.Contains("AlreadyReceive/Text: Received", shown);
        game.Run("tap confirmBtnObj");
        Assert.Equal(5, game.Read(a => a.Items["exp_water_01"]));
    }

    [Fact]
    public void ASweepThatLevelsUpShowsTheLevelsOnce()
    {
        // Exp 20 plus one sweep's experience levels the account from 1 to 2. The level-up is shown
        // for that sweep only and not again on the re-sweep.
        using var game = Stage("main_0101", a => a.Exp = 20, ("main_0101", 3));
        string shown = game.Run("tap sweepOnceBtnObj", "wait 3");
        Assert.Contains("before_lv_text: 1", shown);
        Assert.Contains("after_lv_text: 2", shown);
        Assert.DoesNotContain("[Popup_PlayerLevelUp]", game.Run("tap ok_btn", "tap reSweepBtnObj", "wait 3"));
    }

    [Fact]
    public void AWonStageIsClearedForTheNextStageEntry()
    {
        using var game = Stage("main_0101");
        game.Run("tap enterStageBtnObj", "tap confirmBtnObj", "wait 60", "tap ok_btn", "wait 30", "wait 2");
        // After the win and the return, the stage screen is current and main_0102 now opens its
        // popup.
        Assert.Equal(ENUM.GamePanelType.Stage, GamePanelManager.Instance.CurrentPanel?.type);
        GameManager.Instance.TryOpenStageConfirm("main_0102");
        Assert.Contains("chapterNameLabel: 1-2 The Old Bridge", game.Run("show"));
    }

    [Fact]
    public void TheGiantsGatePopupShowsItsStage()
    {
        // Stage 1-3 needs 1-1 and 1-2 cleared before its popup opens.
        using var game = Stage("main_0103", null, ("main_0101", 3), ("main_0102", 3));
        string shown = game.Run("show");
        Assert.Contains("stageDescriptionLabel: The giant at the gate lets no one through. Grow stronger before you face him.", shown);
        Assert.Contains("BossInfo/leftCharacterDescriptionText: A giant who has shut the gate for good.", shown);
    }
}
