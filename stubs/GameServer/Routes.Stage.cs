// Stand-in for the game server's stage routes: sweeps, elite tries bought with gems, helpers and treasure chests.
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed partial class Server
{
    /// <summary>Reply error codes of these routes and of entering a stage (error_code_data rows, shown as hints).</summary>
    public const int SweepNeedsThreeStars = 1901;
    public const int NoSweepsLeft = 1902;
    public const int NoRefreshLeft = 1903;
    public const int NotEnoughGems = 1904;
    public const int HelperNotAvailable = 1905;
    public const int ChestNotOpenable = 1906;
    public const int ChestAlreadyOpened = 1907;
    public const int StageLocked = 1908;
    public const int SweepManyNeedsVip = 1909;
    public const int SweepsNotUsedUp = 1910;

    /// <summary>As the client's DataManager: sweeps of one tap on a normal stage, sweeps and battles a day on an elite stage.</summary>
    const int NormalSweepMax = 10;
    const int EliteSweepMax = 3;
    /// <summary>Gems for buying the elite tries again: 30, and 5 more for each time already bought today.</summary>
    const int RefreshBaseCost = 30;
    const int RefreshCostStep = 5;
    /// <summary>Helpers offered at most; friend points for taking a friend's or another player's helper, and a day's limit.</summary>
    const int MaxHelpers = 10;
    const int FriendHelperPoints = 10;
    const int OtherHelperPoints = 5;
    const int MaxHelperPointsADay = 200;

    void RegisterStageRoutes()
    {
        Player("player/stage_sweep", StageSweep);
        Player("player/stage_charge_sweep_count", StageChargeSweepCount);
        Player("player/stage_support", StageSupport);
        Player("player/accept_stage_treasure", AcceptStageTreasure);
    }

    /// <summary>The stage's progress, made when missing; the sweep counters start again each day.</summary>
    StageProgress Progress(Account a, string id)
    {
        if (!a.Stages.TryGetValue(id, out var p))
            a.Stages[id] = p = new StageProgress();
        return DailyProgress(p);
    }

    static StageProgress DailyProgress(StageProgress p)
    {
        if (p.SweepDay != Today())
        {
            p.SweepDay = Today();
            p.SweepCount = 0;
            p.ChargeSweepCount = 0;
        }
        return p;
    }

    /// <summary>A main or elite stage row that the player has opened; StageLocked when its conditions are not met.</summary>
    JObject OpenStage(Account a, string id)
    {
        JObject row = Data.Row("stage_data", id);
        int type = (int?)row?["type"] ?? 0;
        if (type != 1 && type != EliteStageType)
            throw new ApiError(BadRequest, "not a main or elite stage: " + id);
        if (!StageOpen(a, row) || a.Level < ((int?)row["conditions"]?["user_lv"] ?? 0))
            throw new ApiError(StageLocked, "stage not open: " + id);
        return row;
    }

    /// <summary>Adds a reward: type 2 an item, type 3 a currency by its ENUM.Currency number.</summary>
    void AddReward(Account a, string id, int count, int type)
    {
        if (type == 3)
        {
            string name = PushedCurrencies.First(c => c.Value.ToString() == id).Key;
            a.Currencies[name] = Currency(a, name) + count;
        }
        else
        {
            a.Items[id] = (a.Items.TryGetValue(id, out int n) ? n : 0) + count;
        }
    }

    /// <summary>Adds the rewards (type, item_id, count, lv) → their list: reward_type, reward_id, quantity, reward_lv.</summary>
    JArray GiveRewards(Account a, IEnumerable<JToken> rewards)
    {
        var list = new JArray();
        foreach (JToken reward in rewards)
        {
            int type = (int)reward["type"];
            string id = (string)reward["item_id"];
            int count = (int)reward["count"];
            AddReward(a, id, count, type);
            list.Add(new JObject { ["reward_type"] = type, ["reward_id"] = id, ["quantity"] = count, ["reward_lv"] = (int?)reward["lv"] ?? 0 });
        }
        return list;
    }

    /// <summary>
    /// Body stage_id, count. The stage must be open with three stars; more than one at once needs a
    /// VIP level with stage_sweep_10; an elite stage has EliteSweepMax a day; ap_cost × count is
    /// taken (NotEnoughAp when short). Each round gives the stage's gold and exp and one draw from
    /// each of its drops. Reply stage_loot (one list per round), shop_mystic_is_active.
    /// </summary>
    JObject StageSweep(Request r)
    {
        Account a = r.Account;
        string id = (string)NeedArg(r, "stage_id");
        int count = (int)NeedArg(r, "count");
        JObject row = OpenStage(a, id);
        StageProgress progress = Progress(a, id);
        bool elite = (int)row["type"] == EliteStageType;
        if (progress.Star < 3)
            throw new ApiError(SweepNeedsThreeStars, "three stars needed");
        if (count < 1 || count > (elite ? EliteSweepMax : NormalSweepMax))
            throw new ApiError(BadRequest, "bad count " + count);
        if (count > 1 && !((bool?)Data.Row("vip_data", a.VipLevel.ToString())?["stage_sweep_10"] ?? false))
            throw new ApiError(SweepManyNeedsVip, "VIP level too low");
        if (elite && progress.SweepCount + count > EliteSweepMax)
            throw new ApiError(NoSweepsLeft, "no sweeps left today");
        int cost = ((int?)row["ap_cost"] ?? 0) * count;
        if (a.Ap < cost)
            throw new ApiError(NotEnoughAp, "not enough AP");

        a.Ap -= cost;
        if (elite)
            progress.SweepCount += count;
        var rounds = new JArray();
        for (int i = 0; i < count; i++)
        {
            var loot = new JArray();
            foreach (string dropId in row["stage_drop_key_array"] as JArray ?? new JArray())
            {
                if (Data.Row("stage_drop_data", dropId)?["drop_list"] is not JArray drops || drops.Count == 0)
                    continue;
                JToken drop = drops[Random.Shared.Next(drops.Count)];
                AddReward(a, (string)drop["item_id"], (int)drop["count"], (int)drop["type"]);
                loot.Add(new JObject { ["reward_id"] = drop["item_id"], ["quantity"] = drop["count"], ["reward_type"] = drop["type"] });
            }
            rounds.Add(loot);
            a.Currencies["gold"] = Currency(a, "gold") + ((int?)row["gold"] ?? 0);
            AddExp(a, (int?)row["exp"] ?? 0);
        }
        return new JObject { ["stage_loot"] = rounds, ["shop_mystic_is_active"] = a.ShopMysticExpiredAt > Now() };
    }

    /// <summary>
    /// Body stage_id (an elite stage whose tries are used up today): the tries start again for
    /// RefreshBaseCost + RefreshCostStep × times bought today gems, up to the VIP level's
    /// max_buy_elite_stage_count a day. Reply sweep_count, charge_sweep_count.
    /// </summary>
    JObject StageChargeSweepCount(Request r)
    {
        Account a = r.Account;
        string id = (string)NeedArg(r, "stage_id");
        JObject row = OpenStage(a, id);
        if ((int)row["type"] != EliteStageType)
            throw new ApiError(BadRequest, "not an elite stage: " + id);
        StageProgress progress = Progress(a, id);
        if (progress.SweepCount < EliteSweepMax)
            throw new ApiError(SweepsNotUsedUp, "tries left");
        if (progress.ChargeSweepCount >= ((int?)Data.Row("vip_data", a.VipLevel.ToString())?["max_buy_elite_stage_count"] ?? 0))
            throw new ApiError(NoRefreshLeft, "no refresh left today");
        int cost = RefreshBaseCost + RefreshCostStep * progress.ChargeSweepCount;
        if (Currency(a, "quartz") < cost)
            throw new ApiError(NotEnoughGems, "not enough gems");

        a.Currencies["quartz"] = Currency(a, "quartz") - cost;
        progress.ChargeSweepCount++;
        progress.SweepCount = 0;
        return new JObject { ["sweep_count"] = progress.SweepCount, ["charge_sweep_count"] = progress.ChargeSweepCount };
    }

    /// <summary>Players offered as helpers: the friends first, then other players, never the player.</summary>
    List<(Account helper, bool isFriend)> Helpers(Account a)
    {
        var friends = Accounts.Values.Where(o => o != a && a.Friends.Contains(o.Uid)).Select(o => (o, true));
        var others = Accounts.Values.Where(o => o != a && o.Uid != null && !a.Friends.Contains(o.Uid)).Select(o => (o, false));
        return friends.Concat(others).Take(MaxHelpers).ToList();
    }

    /// <summary>Friend points earned from helpers today.</summary>
    int SupportPointsToday(Account a) => a.SupportPointDay == Today() ? a.SupportPoints : 0;

    /// <summary>Reply support_data (helper uid → the helper's leader unit and whether taken today), support_friend_point.</summary>
    JObject StageSupport(Request r)
    {
        Account a = r.Account;
        var list = new JObject();
        foreach (var (helper, isFriend) in Helpers(a))
        {
            helper.Units.TryGetValue(helper.LeaderUnit.ToString(), out var leader);
            leader ??= new Unit();
            list[helper.Uid] = new JObject
            {
                ["nickname"] = Nickname(helper),
                ["is_friend"] = isFriend,
                ["lv"] = helper.Level,
                ["leader_unit"] = helper.LeaderUnit.ToString(),
                ["unit_star_lv"] = leader.StarLv,
                ["unit_quality_lv"] = leader.QualityLv,
                ["unit_power"] = Power(helper.LeaderUnit.ToString(), leader),
                ["is_today_used"] = a.SupportUsed.TryGetValue(helper.Uid, out string day) && day == Today(),
            };
        }
        return new JObject { ["support_data"] = list, ["support_friend_point"] = SupportPointsToday(a) };
    }

    /// <summary>
    /// Takes a helper into a stage (player/enter_stage): it must be offered and not taken today;
    /// gives friend points up to the day's limit. Answers the helper's account.
    /// </summary>
    Account TakeHelper(Account a, string uid)
    {
        var offered = Helpers(a).FirstOrDefault(h => h.helper.Uid == uid);
        if (offered.helper == null || (a.SupportUsed.TryGetValue(uid, out string day) && day == Today()))
            throw new ApiError(HelperNotAvailable, "helper not available: " + uid);
        a.SupportUsed[uid] = Today();
        int points = Math.Min(offered.isFriend ? FriendHelperPoints : OtherHelperPoints, MaxHelperPointsADay - SupportPointsToday(a));
        a.SupportPoints = SupportPointsToday(a) + points;
        a.SupportPointDay = Today();
        a.Currencies["friend_point"] = Currency(a, "friend_point") + points;
        return offered.helper;
    }

    /// <summary>
    /// Body box_key, box_type (ENUM.TreasureBoxType: 1 star, 2 area). An area chest opens when every
    /// stage of its area (conditions) is finished, a star chest when its area has star_cost stars;
    /// each once. Its drop_list is added.
    /// </summary>
    JObject AcceptStageTreasure(Request r)
    {
        Account a = r.Account;
        string key = (string)NeedArg(r, "box_key");
        int type = (int)NeedArg(r, "box_type");
        JObject box = Data.Row(type == 2 ? "area_box_data" : type == 1 ? "star_box_data" : "", key)
            ?? throw new ApiError(BadRequest, "no chest " + key);
        if (a.Treasures.Contains(key))
            throw new ApiError(ChestAlreadyOpened, "already opened");
        JObject area = Data.Tables["area_data"]["area"]?[(string)box[type == 2 ? "conditions" : "area"]] as JObject;
        var stages = (area?["stages"] as JObject ?? new JObject()).Properties().Select(s => s.Name).ToList();
        bool open = type == 2
            ? stages.All(s => a.Stages.TryGetValue(s, out var p) && p.IsFinished)
            : stages.Sum(s => a.Stages.TryGetValue(s, out var p) ? p.Star : 0) >= (int)box["star_cost"];
        if (!open)
            throw new ApiError(ChestNotOpenable, "chest not openable yet");

        a.Treasures.Add(key);
        foreach (JToken drop in Data.Row("stage_drop_data", (string)box["drop_id"])?["drop_list"] as JArray ?? new JArray())
            AddReward(a, (string)drop["item_id"], (int)drop["count"], (int)drop["type"]);
        return null;
    }
}
