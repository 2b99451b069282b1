/*
 * Drives the game's gacha flow end to end through GameSession commands. Each test edits the
 * server's account and machine data before the lobby loads, opens the gacha screen, taps and waits
 * in simulated time, and checks what `show` prints along with the server account, read under
 * Server.Sync. PullRope, Shown and Logged wrap the common steps of the draw show, and the new-unit
 * popup tests open that popup directly by command.
 */
using Newtonsoft.Json.Linq;

namespace Game.Tests;

/// <summary>The gacha screen, draws, the draw show and the gacha popups.</summary>
public class GachaTests
{
    /// <summary>
    /// A new account past its prologue (setup changes it and the gacha data first), in the lobby,
    /// then on the gacha screen. A tab with several machines slides to the next one every 5 s and
    /// ignores taps meanwhile, and simulated time runs on while requests are out, so the second
    /// unit machine is left out unless slides are wanted. No tutorial check point is recorded: as
    /// for a real account here, each unit egg opened one by one shows the new unit popup.
    /// </summary>
    static GameSession OnGachaScreen(Action<GameServer.Account, JObject> setup = null, bool slides = false)
    {
        var s = new GameSession();
        s.IntoLobby(account =>
        {
            // The machines object is the server's own gacha data, so edits here change what the
            // client downloads when the lobby loads; this runs inside IntoLobby's callback, which
            // holds Server.Sync.
            var machines = (JObject)s.Server.Data.Gacha["machines"];
            if (!slides)
                machines.Remove("unit_02");
            // setup runs after the removal, so it sees and may edit the remaining machines.
            setup?.Invoke(account, machines);
        });
        s.Run("open GachaInfo");
        return s;
    }

    /// <summary>Makes a machine's pool the one unit (or with type 2 the item) given.</summary>
    static void OnlyUnit(JObject machines, string machine, string unitId, int type = 1) =>
        machines[machine]["pool"] = new JArray(new JObject { ["id"] = unitId, ["type"] = type, ["quantity"] = 1, ["lv"] = 0, ["sequence"] = 1, ["weight"] = 1 });

    /// <summary>Plays and answers what the game logged meanwhile (Debug writes to standard error).</summary>
    static string Logged(Action play)
    {
        var log = new StringWriter();
        TextWriter was = Console.Error;
        // Swapping standard error catches whatever the game writes there while play runs; the
        // finally puts the old writer back even when play throws.
        Console.SetError(log);
        try { play(); }
        finally { Console.SetError(was); }
        return log.ToString();
    }

    /// <summary>What `show` prints right after the commands (before the second Run settles).</summary>
    static string Shown(GameSession s, params string[] commands)
    {
        // The length of Output before the commands marks where the new text starts, so the
        // substring holds only what these commands and the added show printed.
        int from = s.Output.ToString().Length;
        s.Run(commands.Append("show").ToArray());
        return s.Output.ToString().Substring(from);
    }

    /// <summary>Pulls the rope once the bell waits for it (a pull before that does nothing, so it is pulled again) and lets the eggs come.</summary>
    static string PullRope(GameSession s)
    {
        string shown = "";
        // Each try waits 4 s, pulls, waits 8 s and looks for an egg button, at most four times; if
        // none appears the last show is returned as is, so callers that need eggs assert on it.
        for (int i = 0; i < 4 && !shown.Contains("[button] gachaEgg_obj(Clone)"); i++)
            shown = s.Run("wait 4", "tap _drag", "wait 8", "show");
        return shown;
    }

    [Fact]
    public void BrowseMachinesByTab()
    {
        using var s = OnGachaScreen();
        Assert.Contains("GachaView/title_text: Hero Summon", s.Run("show"));
        Assert.Contains("Message_Text: Opens at level 3.", Shown(s, "tap soulTab_btn"));
        Assert.Contains("GachaView/title_text: Friend Summon", s.Run("tap friendTab_btn", "show"));
    }

    [Fact]
    public void AMachineNotListedOpensTheUnitTab()
    {
        using var s = new GameSession();
        s.IntoLobby();
        Assert.Contains("GachaView/title_text: Hero Summon", s.Run("open GachaInfo no_such_machine", "show"));
    }

    [Fact]
    public void ATabWithEveryMachineClosedIsSkipped()
    {
        using var s = OnGachaScreen((a, m) => m["friend_01"]["daily_limit_count"] = 0);
        Assert.Contains("GachaView/title_text: Hero Summon", s.Run("show"));
        Assert.DoesNotContain("Exception", Logged(() => s.Run("tap friendTab_btn")));
    }

    [Fact]
    public void MachinesSlideEveryFiveSeconds()
    {
        using var s = OnGachaScreen(slides: true);
        Assert.Contains("[button] buttons_obj/Right_Btn", s.Run("show"));
        // Ten one-second waits span two five-second slides; Assert.Contains with a predicate
        // passes if any of the ten shows has the gold machine's title.
        Assert.Contains(Enumerable.Range(0, 10).Select(i => s.Run("wait 1")), show => show.Contains("GachaView/title_text: Gold Summon"));
    }

    [Fact]
    public void FocusedRewardIsPreviewed()
    {
        using var s = OnGachaScreen();
        string show = s.Run("tap friendTab_btn", "tap icon_obj(Clone)@2", "show");
        Assert.Contains("itemView/name_Text: Experience Potion", show);
        Assert.Contains("itemView/description_Text: Gives a unit experience.", show);
        Assert.Contains("unitView/type_Text: Vanguard", s.Run("tap icon_obj(Clone)@1", "show"));
    }

    [Fact]
    public void UnitInfoOpensTheUnitPanel()
    {
        using var s = OnGachaScreen();
        Assert.Contains("[PartyUnitInfo_Main]", s.Run("tap unitView/unitInfo_btn", "show"));
    }

    [Fact]
    public void CountersAndDropList()
    {
        using var s = OnGachaScreen();
        string show = s.Run("show");
        Assert.Contains("GachaView/amount_obj/Title_Text: Free today", show);
        Assert.DoesNotContain("help_btn", show);
        Assert.Contains("[Popup_GachaInfo]", s.Run("tap GachaView/rewardList_btn", "show"));
    }

    [Fact]
    public void TenDrawTakesItsCostAndGivesTheRewards()
    {
        using var s = OnGachaScreen();
        Assert.Contains("Message_Text: Draw for Gems 270?", s.Run("tap GachaView/tenGacha_btn/gacha_btn", "show"));
        Assert.Contains("[GachaShow_Main]", s.Run("tap CommonMessage_Panel/OK_Button", "show"));
        // draw_list is the client's copy of the last draw's response, checked against the server
        // account below.
        var drawn = GameAPI.Instance.GetGacha_Draw().draw_list;
        Assert.Equal(10, drawn.Length);
        lock (s.Server.Sync)
        {
            GameServer.Account a = s.Account();
            // 270 of the account's gems are spent, leaving 30.
            Assert.Equal(30, a.Currencies["quartz"]);
            // Done maps each day to its counters; summing DoneGachaDraw over every day, with a
            // missing key as 0, counts exactly the 10 draws.
            Assert.Equal(10, a.Done.Values.Sum(day => day.GetValueOrDefault(GameServer.Server.DoneGachaDraw)));
            foreach (var d in drawn)
                Assert.True(d.reward_type == 1 ? a.Units.ContainsKey(d.reward_id) : a.Items[d.reward_id] > 0);
        }
    }

    [Fact]
    public void NotEnoughGemsShowsTheMessageAndTheShop()
    {
        // 100 gems is below the ten-draw's 270, so the confirm leads to the shortage message and
        // from there to the shop.
        using var s = OnGachaScreen((a, m) => a.Currencies["quartz"] = 100);
        s.Run("tap GachaView/tenGacha_btn/gacha_btn");
        Assert.Contains("Message_Text: Not enough gems.", s.Run("tap CommonMessage_Panel/OK_Button", "show"));
        Assert.Contains("[IAP_Main]", s.Run("tap CommonMessage_Panel/OK_Button", "show"));
        lock (s.Server.Sync)
        {
            Assert.Equal(100, s.Account().Currencies["quartz"]);
            // No draw was made: the gems are untouched and the account still owns only its one
            // unit.
            Assert.Single(s.Account().Units);
        }
    }

    [Fact]
    public void RopePullBringsTheEggs()
    {
        using var s = OnGachaScreen();
        s.Run("tap GachaView/oneGacha_btn/gacha_btn", "tap CommonMessage_Panel/OK_Button", "wait 4");
        string before = s.Run("back", "show");
        Assert.Contains("tip_text: Pull the rope to ring the bell", before);
        // Before the rope is pulled no egg exists yet.
        Assert.DoesNotContain("gachaEgg_obj(Clone)", before);
        Assert.Contains("[button] gachaEgg_obj(Clone)", PullRope(s));
    }

    [Fact]
    public void OpeningTheLastEggEndsTheShow()
    {
        using var s = OnGachaScreen((a, m) => OnlyUnit(m, "unit_01", "1001"));
        s.Run("tap GachaView/oneGacha_btn/gacha_btn", "tap CommonMessage_Panel/OK_Button");
        // The redraw button appears only once the eggs are opened, so it is absent while the one
        // egg is still closed.
        Assert.DoesNotContain("Draw 1 again", PullRope(s));
        // With the draw tutorial (check point newbie008) not recorded, every opened unit egg is celebrated.
        Assert.Contains("[Popup_GetNewUnit]", s.Run("tap gachaEgg_obj(Clone)", "wait 5", "show"));
        string show = s.Run("tap ok_btn", "wait 1", "show");
        // The account already owns 1001, so the drawn copy becomes fragments.
        Assert.Contains("Already owned: turned into fragments", show);
        Assert.Contains("oneGacha_btn/gacha_btn/Btn_Text: Draw 1 again", show);
        lock (s.Server.Sync)
            Assert.Equal(10, s.Account().Items["frag_1001"]);
    }

    [Fact]
    public void AnItemEggOpensWithoutTheNewUnitPopup()
    {
        using var s = OnGachaScreen((a, m) => OnlyUnit(m, "unit_01", "exp_water_01", 2));
        s.Run("tap GachaView/oneGacha_btn/gacha_btn", "tap CommonMessage_Panel/OK_Button");
        PullRope(s);
        string show = s.Run("tap gachaEgg_obj(Clone)", "wait 5", "show");
        Assert.DoesNotContain("[Popup_GetNewUnit]", show);
        Assert.Contains("oneGacha_btn/gacha_btn/Btn_Text: Draw 1 again", show);
    }

    [Fact]
    public void SkipOpensEveryEgg()
    {
        using var s = OnGachaScreen();
        s.Run("tap GachaView/tenGacha_btn/gacha_btn", "tap CommonMessage_Panel/OK_Button");
        PullRope(s);
        // Skipping opens all ten eggs and leaves no new-unit popup showing, so the result's Draw
        // 10 again button appears.
        string show = s.Run("wait 17", "tap skip_btn", "wait 3", "show");
        Assert.Contains("tenGacha_btn/gacha_btn/Btn_Text: Draw 10 again", show);
        Assert.DoesNotContain("[Popup_GetNewUnit]", show);
    }

    [Fact]
    public void DrawAgainFromTheResult()
    {
        using var s = OnGachaScreen((a, m) => OnlyUnit(m, "unit_01", "1001"));
        s.Run("tap GachaView/oneGacha_btn/gacha_btn", "tap CommonMessage_Panel/OK_Button");
        PullRope(s);
        s.Run("tap gachaEgg_obj(Clone)", "wait 5", "tap ok_btn", "wait 1");
        // The day's free draw is used, so the redraw now costs 30 gems.
        Assert.Contains("Message_Text: Draw for Gems 30?", s.Run("tap oneGacha_btn/gacha_btn", "show"));
        string show = null;
        // The replayed show is built once (a second build throws when it adds its rope hint).
        Assert.DoesNotContain("Exception", Logged(() => show = s.Run("tap CommonMessage_Panel/OK_Button", "wait 4")));
        Assert.Contains("tip_text: Pull the rope to ring the bell", show);
        lock (s.Server.Sync)
        {
            // Only the paid redraw's 30 gems left the account; both draws gave duplicates of 1001,
            // 10 fragments each.
            Assert.Equal(270, s.Account().Currencies["quartz"]);
            Assert.Equal(20, s.Account().Items["frag_1001"]);
        }
    }

    [Fact]
    public void ARedrawThatTheFreeDrawsLeftDoNotCoverAsksForItsCost()
    {
        using var s = OnGachaScreen((a, m) =>
        {
            // Ten free draws a day, with one spent on the first draw, leave nine: fewer than the
            // ten-draw needs, so the redraw quotes the full 270.
            m["unit_01"]["daily_free_count"] = 10;
            m["unit_01"]["gachas"][1]["state"] = 1;
            // An item pool keeps the new-unit popup out of the way of the redraw button.
            OnlyUnit(m, "unit_01", "exp_water_01", 2);
        });
        s.Run("tap GachaView/oneGacha_btn/gacha_btn", "tap CommonMessage_Panel/OK_Button");
        PullRope(s);
        s.Run("tap gachaEgg_obj(Clone)", "wait 5");
        Assert.Contains("Message_Text: Draw for Gems 270?", s.Run("tap tenGacha_btn/gacha_btn", "show"));
    }

    [Fact]
    public void CloseGoesBackWithTheNewUnits()
    {
        // The gold machine, second of its tab, comes last in the server's list.
        using var s = OnGachaScreen((a, m) =>
        {
            var gold = m["unit_02"];
            m.Remove("unit_02");
            // Removing and re-adding the key moves it to the end of the JObject, whose property
            // order is the order the server lists the machines.
            m.Add("unit_02", gold);
            OnlyUnit(m, "unit_02", "1002");
        }, slides: true);
        // Right_Btn slides to the gold machine before its one-draw is bought.
        s.Run("tap buttons_obj/Right_Btn", "wait 1", "tap GachaView/oneGacha_btn/gacha_btn", "tap CommonMessage_Panel/OK_Button");
        PullRope(s);
        s.Run("tap gachaEgg_obj(Clone)", "wait 5", "tap ok_btn", "wait 1");
        // Closing the result returns to the gacha screen on the machine that was drawn.
        Assert.Contains("GachaView/title_text: Gold Summon", s.Run("tap close_btn", "wait 2", "show"));
        // The client's unit data holds the drawn 1002 once back from the show.
        Assert.True(GameAPI.Instance.GetPlayer_Unit().unit_data.ContainsKey("1002"));
    }

    [Fact]
    public void RewardListPopup()
    {
        using var s = OnGachaScreen();
        string show = s.Run("tap awakeTab_btn", "tap GachaView/rewardList_btn", "wait 1", "show");
        Assert.Contains("Fragment_Tab/Label: Fragments", show);
        Assert.Contains("item_Obj(Clone)/item_obj/count_Text: 5", show);
        // The count 5 belongs to the fragment list; the item tab shows other rewards.
        Assert.DoesNotContain("item_Obj(Clone)/item_obj/count_Text: 5", s.Run("tap Item_Tab", "show"));
        Assert.DoesNotContain("[Popup_GachaInfo]", s.Run("tap confirm_Obj", "wait 1", "show"));
    }

    [Fact]
    public void NewUnitIsCelebrated()
    {
        using var s = OnGachaScreen((a, m) => OnlyUnit(m, "unit_01", "1003"));
        s.Run("tap GachaView/oneGacha_btn/gacha_btn", "tap CommonMessage_Panel/OK_Button");
        PullRope(s);
        string show = s.Run("wait 4", "tap gachaEgg_obj(Clone)", "wait 5", "show");
        Assert.Contains("[Popup_GetNewUnit]", show);
        Assert.Contains("cv_text: CV：CV: Voice Three", show);
        Assert.DoesNotContain("[Popup_GetNewUnit]", s.Run("tap ok_btn", "wait 1", "show"));
    }

    [Fact]
    public void LightsStopOnceTheUnitIsInAgain()
    {
        using var s = new GameSession();
        s.IntoLobby();
        // The popup is opened, closed and opened again for 1003; after the second opening its
        // lights must have faded to alpha 0.
        s.Run("open GetNewUnit 1003 true", "wait 5", "tap ok_btn", "open GetNewUnit 1003 true", "wait 5");
        var popup = PanelManager.Instance.GetPopPanelScript<Popup_GetNewUnit>(ENUM.PopPanelType.GetNewUnit);
        Assert.All(popup.lights_rawImage, light => Assert.Equal(0f, light.color.a));
    }

    [Fact]
    public void TheUnitStopsPosingOnceClosed()
    {
        using var s = new GameSession();
        s.IntoLobby();
        s.Run("open GetNewUnit 1003 true", "wait 2");
        bool posed = false;
        // The handler records any animation ending on the popup's unit; in the six seconds after
        // closing, none may end.
        PanelManager.Instance.GetPopPanelScript<Popup_GetNewUnit>(ENUM.PopPanelType.GetNewUnit).sdUnit_spine.AnimationState.End += entry => posed = true;
        s.Run("tap ok_btn", "wait 6");
        Assert.False(posed);
    }
}
