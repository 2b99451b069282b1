/*
 * Tests the training screen and the bond (relationship) popup of units in the lobby. InLobby
 * builds each test's account, and OpenBond reaches the bond popup of unit 1001. The tests compare
 * the text returned by Run with account state read back from the server through Read. Some tests
 * skip Run and call an EventListener's OnPointerDown and OnPointerUp directly, advancing
 * EngineLoop time between them. This lets them model holds and taps that overlap before any server
 * reply.
 */
using Newtonsoft.Json.Linq;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Tests;

public class TrainingTests
{
    /// <summary>
    /// A new account past its prologue, owning units 1001 and 1002, holding the items, changed as
    /// given, in the lobby.
    /// </summary>
    private static GameSession InLobby(Action<GameServer.Account> change, params (string item, int count)[] items)
    {
        var game = new GameSession();
        game.IntoLobby(account =>
        {
            // Unit 1002 gives the arrow buttons a second unit to switch to.
            account.Units["1002"] = new GameServer.Unit { Lv = 1 };
            // Counts are assigned, not added, so an item given twice keeps its last count.
            foreach (var (item, count) in items)
                account.Items[item] = count;
            // The change runs last, so it can override the unit and item counts set above.
            change?.Invoke(account);
        });
        return game;
    }

    /// <summary>The bond popup of unit 1001, over the party unit screen it belongs to.</summary>
    private static string OpenBond(GameSession game) => game.Run("open PartyUnitSelect", "open Relationship 1001");

    [Fact]
    public void ChoosingAnAttributeShowsItsLevelBonusAndCost()
    {
        // The screen opens on physical attack at level 0 of 10. Tapping 3 selects HP, which shows
        // its next bonus of +50 and 25 soul mine held against a cost of 10.
        using var game = InLobby(null, ("practice_item_1", 25));
        string shown = game.Run("open Practice");
        Assert.Contains("stateTitleText: Physical attack", shown);
        Assert.Contains("practiceLvText: Level 0 / 10", shown);

        shown = game.Run("tap 3");
        Assert.Contains("stateTitleText: HP", shown);
        Assert.Contains("practiceValueText: Bonus 0<color=#91ff5d> +50</color>", shown);
        Assert.Contains("soulMineHaveText: 25", shown);
        Assert.Contains("soulMineCostText:  / 10", shown);
    }

    [Fact]
    public void TrainingTakesSoulMineUntilShortOrAtTheCap()
    {
        // HP, stored under key "3", starts at 10, its cap. The first training raises physical
        // attack to 1 and spends 10 of the 25, leaving 15.
        using var game = InLobby(a => a.Practice["1001"] = new Dictionary<string, int> { ["3"] = 10 }, ("practice_item_1", 25));
        game.Run("open Practice");
        string shown = game.Run("tap practiceBtnObj");
        Assert.Contains("practiceLvText: Level 1 / 10", shown);
        Assert.Contains("power_show_obj/plusValue_Text: ＋5", shown);
        Assert.Equal((1, 15), game.Read(a => (a.Practice["1001"]["1"], a.Items["practice_item_1"])));

        // The second press opens the item-source popup and changes neither the level nor the 15
        // held, which the test name counts as being short.
        Assert.Contains("[Popup_ItemGetWay]", game.Run("tap practiceBtnObj"));
        Assert.Equal((1, 15), game.Read(a => (a.Practice["1001"]["1"], a.Items["practice_item_1"])));

        // Selecting HP at its cap shows MAX and a message, and spends nothing.
        shown = game.Run("open Practice 1001", "tap 3", "tap practiceBtnObj");
        Assert.Contains("maxPracticeLvText: MAX", shown);
        Assert.Contains("This attribute is at the highest level.", shown);
        Assert.Equal((10, 15), game.Read(a => (a.Practice["1001"]["3"], a.Items["practice_item_1"])));
    }

    [Fact]
    public void InfoShowsTheTrainingRules()
    {
        using var game = InLobby(null);
        game.Run("open Practice");
        Assert.Contains("[Popup_Information]", game.Run("tap infoBtnObj"));
    }

    [Fact]
    public void AGiftRaisesTheBondUnlessNoneIsLeftOrTheBondIsFull()
    {
        // Setting unit 1002 to bond level 10 gives the later check a full bond to hit.
        using var game = InLobby(a => a.Units["1002"].FavoriteLv = 10, ("gift_01", 2));
        Assert.Contains("relationship_obj0/count_Text: 2", OpenBond(game));

        // One gift_01 takes unit 1001 to bond level 1 with 0 exp left and drops the count from 2
        // to 1.
        string shown = game.Run("tap relationship_obj0");
        Assert.Contains("level_text: 1", shown);
        Assert.Contains("relationship_obj0/count_Text: 1", shown);
        Assert.Contains("add_value_text: HP+20 Physical attack+2", shown);
        Assert.Equal((1, 0, 1), game.Read(a => (a.Units["1001"].FavoriteLv, a.Units["1001"].FavoriteExp, a.Items["gift_01"])));

        // Slot 1 holds no items for this account, so tapping it opens the item-source popup
        // instead.
        Assert.Contains("[Popup_ItemGetWay]", game.Run("tap relationship_obj1"));

        // The right arrow switches to unit 1002, whose full bond refuses the gift, so the gift_01
        // count stays at 1.
        shown = game.Run("tap right_char_btn", "tap relationship_obj0");
        Assert.Contains("level_text: 10", shown);
        Assert.Contains("The bond is at the highest level.", shown);
        Assert.Equal(1, game.Read(a => a.Items["gift_01"]));
    }

    [Fact]
    public void TwoGiftsTappedBeforeTheFirstReplyEachTakeTheirOwnItem()
    {
        using var game = InLobby(null, ("gift_01", 2), ("gift_02", 2));
        OpenBond(game);
        // Both slots are pressed and released before any reply arrives. Each should still spend
        // only its own item.
        foreach (string gift in new[] { "relationship_obj0", "relationship_obj1" })
        {
            var listener = PlayerHost.FindActive(gift).GetComponent<EventListener>();
            listener.OnPointerDown(new PointerEventData(null));
            listener.OnPointerUp(new PointerEventData(null));
        }
        string shown = game.Run("wait 1");
        Assert.Contains("relationship_obj0/count_Text: 1", shown);
        Assert.Contains("relationship_obj1/count_Text: 1", shown);
        // The counts are checked in the client's DataManager as well as on screen.
        Assert.Equal((1, 1), (DataManager.Instance.GetPlayerItem("gift_01"), DataManager.Instance.GetPlayerItem("gift_02")));
    }

    [Fact]
    public void ShortPressesEachGiveOneGiftHoweverLongTheyAddUpTo()
    {
        using var game = InLobby(null, ("gift_01", 5));
        OpenBond(game);
        var listener = PlayerHost.FindActive("relationship_obj0").GetComponent<EventListener>();
        // Each 0.4-second press gives one gift, so three presses take 5 down to 2 even though they
        // last 1.2 seconds in total.
        for (int i = 0; i < 3; i++)
        {
            listener.OnPointerDown(new PointerEventData(null));
            EngineLoop.Run(0.4f);
            listener.OnPointerUp(new PointerEventData(null));
            game.Run("wait 2");
        }
        Assert.Equal(2, game.Read(a => a.Items["gift_01"]));
    }

    [Fact]
    public void HoldingAGiftGivesOneEveryTenthOfASecondThenSendsThemTogether()
    {
        // The player's tap presses and releases at once, so the hold is pressed and released here.
        using var game = InLobby(a => a.Units["1001"].FavoriteLv = 2, ("gift_01", 20));
        OpenBond(game);
        var listener = PlayerHost.FindActive("relationship_obj0").GetComponent<EventListener>();
        listener.OnPointerDown(new PointerEventData(null));
        // A 1.55-second hold should give roughly one gift every tenth of a second after some
        // delay, so the range below allows 4 to 6 gifts.
        EngineLoop.Run(1.55f);
        listener.OnPointerUp(new PointerEventData(null));
        string shown = game.Run("wait 1");

        // Level 2 to 3 takes 30 exp, 3 gifts of 10.
        var (lv, exp, left) = game.Read(a => (a.Units["1001"].FavoriteLv, a.Units["1001"].FavoriteExp, a.Items["gift_01"]));
        Assert.InRange(20 - left, 4, 6);
        // Each gift adds 10 exp, and 30 of it goes to reaching level 3. For example, 5 gifts leave
        // 15 items and 50 - 30 = 20 exp at level 3.
        Assert.Equal((3, (20 - left) * 10 - 30), (lv, exp));
        Assert.Contains("level_text: 3", shown);
        Assert.Contains("bar_now_exp_text: " + exp, shown);
        Assert.Contains("relationship_obj0/count_Text: " + left, shown);
    }

    [Fact]
    public void OneClickGivesThePlannedGiftsOrSaysThereAreNone()
    {
        using var game = InLobby(null, ("gift_01", 20), ("gift_02", 1));
        string shown = OpenBond(game);
        // With 20 gift_01 and 1 gift_02, the one-click plan shows level 6 with 20 of 70 exp.
        shown = game.Run("tap one_click_obj");
        Assert.Contains("[Popup_RelationOneClick]", shown);
        Assert.Contains("after_lv_text: 6", shown);
        Assert.Contains("exp_bar_text: 20/70", shown);

        // Confirming spends every planned gift, leaving level 6 with 20 exp and both item counts
        // at 0.
        shown = game.Run("tap confirm_btn");
        Assert.DoesNotContain("[Popup_RelationOneClick]", shown);
        Assert.Contains("level_text: 6", shown);
        Assert.Contains("relationship_obj0/count_Text: 0", shown);
        Assert.Equal((6, 20, 0, 0), game.Read(a => (a.Units["1001"].FavoriteLv, a.Units["1001"].FavoriteExp, a.Items["gift_01"], a.Items["gift_02"])));

        // Reopening with no gifts left gives a message instead of the plan popup.
        shown = game.Run("tap close_btn", "open Relationship 1001", "tap one_click_obj");
        Assert.Contains("There are no gifts to give.", shown);
        Assert.DoesNotContain("[Popup_RelationOneClick]", shown);
    }

    [Fact]
    public void OneClickLevelUpRefreshesThePowerOnClose()
    {
        using var game = InLobby(null, ("gift_01", 20));
        OpenBond(game);
        game.Run("tap one_click_obj", "tap confirm_btn", "tap close_btn");
        // The power the server computes for the updated unit must match the client's unit data
        // after the popup closes.
        int serverPower = game.Read(a => game.Server.Power("1001", a.Units["1001"], a));
        Assert.Equal(serverPower, GameAPI.Instance.GetPlayer_Unit().unit_data["1001"].power);
    }

    [Fact]
    public void TheUnitSpeaksAndItsVoiceLinesAreListed()
    {
        using var game = InLobby(a => a.Units["1001"].FavoriteLv = 2);
        OpenBond(game);
        // At bond level 2 the unit's greeting line is shown when the character is tapped.
        Assert.Contains("talking_obj/Talking_Text: Good to see you.", game.Run("tap character"));

        string shown = game.Run("tap sound_tab");
        Assert.Contains("sound_obj(Clone)/title_Text: Thanks for a gift", shown);
        Assert.Contains("sound_obj(Clone)/grade_Text: Acquainted", shown);
        Assert.Contains("talking_obj/Talking_Text: Oh, for me?", game.Run("wait 6", "tap sound_obj(Clone)"));
    }

    [Fact]
    public void ArrowsSwitchUnitsAndClosingKeepsTheNewPower()
    {
        using var game = InLobby(null, ("gift_01", 1));
        OpenBond(game);
        // Each unit is recognised by the exp needed for its next bond level: 20 for 1002 and 10
        // for 1001.
        Assert.Contains("bar_max_exp_text: 20", game.Run("tap right_char_btn"));
        Assert.Contains("bar_max_exp_text: 10", game.Run("tap left_char_btn"));

        game.Run("tap relationship_obj0");
        Assert.DoesNotContain("[Popup_Relationship]", game.Run("tap close_btn"));
        int serverPower = game.Read(a => game.Server.Power("1001", a.Units["1001"], a));
        Assert.Equal(serverPower, GameAPI.Instance.GetPlayer_Unit().unit_data["1001"].power);
        // Closing also leaves isChangeStat set on the party unit info panel.
        Assert.True(PanelManager.Instance.GetPanelScript<PartyUnitInfo_Main>(ENUM.GamePanelType.PartyUnitInfo).isChangeStat);
    }

    [Fact]
    public void ArrowsShowTheGiftExpOfTheNewUnit()
    {
        using var game = new GameSession();
        game.IntoLobby(a =>
        {
            a.Units["1002"] = new GameServer.Unit { Lv = 1 };
            // Unit 1002's material list is reordered on the server so that gift_02 comes first.
            // Its slot 0 should then show +30 exp after the switch.
            game.Server.Data.Table("char_intimacy_data")["1002"]["material_list"] = new JArray("gift_02", "gift_01", "gift_03");
        });
        OpenBond(game);
        Assert.Contains("relationship_obj0/Exp_Text: + 30", game.Run("tap right_char_btn"));
    }

    [Fact]
    public void AGradeUpShowsTheNewGradeAndOnceClosedPowerGainsShowAgain()
    {
        // Bond level 1 with 10 exp, plus one gift_01, is expected to reach the Acquainted grade
        // and open the grade-up popup.
        using var game = InLobby(a => { a.Units["1001"].FavoriteLv = 1; a.Units["1001"].FavoriteExp = 10; }, ("gift_01", 1), ("gift_02", 1));
        OpenBond(game);
        string shown = game.Run("tap relationship_obj0");
        Assert.Contains("[Popup_RelationshipGradeUp]", shown);
        Assert.Contains("grade_text: Acquainted", shown);
        // Once that popup is closed, the next gift shows the power gain again.
        Assert.Contains("power_show_obj/plusValue_Text", game.Run("tap ok_btn", "tap relationship_obj1"));
    }
}
