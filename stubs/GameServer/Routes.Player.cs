// Stand-in for the game server's player routes: the player's record, units, party, items, stages, profile, and the push of changed values.
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed partial class Server
{
    /// <summary>Reply error codes of these routes (error_code_data rows, shown as hints).</summary>
    public const int BadParty = 1201;
    public const int NoSuchPlayer = 1202;
    public const int NotInGuild = 1203;
    public const int BadRequest = 1204;

    /// <summary>ENUM.Currency values of the currencies that Player_Me.User_Data carries (pushed under "currency").</summary>
    static readonly Dictionary<string, int> PushedCurrencies = new Dictionary<string, int>
    {
        ["gold"] = 1, ["honor_gold"] = 2, ["honor_silver"] = 3, ["equip_frag_gold"] = 4, ["guild_gold"] = 5,
        ["exp_point"] = 6, ["quartz"] = 7, ["friend_point"] = 8,
    };

    void RegisterPlayerRoutes()
    {
        Player("player/me", r => PlayerMe(r.Account));
        Player("player/user_info", UserInfo);
        Player("player/user_teaminfo", UserTeaminfo);
        Player("player/unit", r => new JObject { ["unit_data"] = UnitData(r.Account) });
        Player("player/party", r => new JObject { ["party_data"] = JObject.FromObject(r.Account.Party), ["use_party"] = r.Account.UseParty });
        Player("player/set_party_all", SetPartyAll);
        Player("player/set_signature", SetSignature);
        Player("player/item", r => new JObject { ["item_data"] = ItemData(r.Account) });
        Player("player/query_quartz", r => new JObject { ["quartz_data"] = QuartzData(r.Account) });
        Player("player/buy_quartz_list", r => new JObject { ["buy_quartz_list"] = Data.Table("money_charge_data").DeepClone() });
        Player("player/vip_status", VipStatus);
        Player("player/guardian", Guardian);
        Player("player/beast_list", BeastList);
        Player("player/practice_query", PracticeQuery);
        Player("player/shop_info", ShopInfo);
        Player("player/stage", PlayerStage);
        Player("player/event_stage", EventStage);
        Player("player/stage_treasure_info", r => new JObject { ["treasure_data"] = new JArray(r.Account.Treasures) });
        // Read only by screens that are not among the files yet: they answer the status alone.
        Player("player/refresh_ranking_realtime_list", r => null);
        Player("player/blacklist", r => null);
        Player("player/get_soul_list", r => null);
        Player("player/get_lng_list", r => null);
        Player("friend/list", r => null);
    }

    /// <summary>
    /// Registers a session route; AP is brought up to date first, and the reply carries
    /// refresh_notification when the account's currencies, AP, level or exp changed since last told.
    /// </summary>
    void Player(string route, Func<Request, JObject> handler)
    {
        Register(route, true, r =>
        {
            RegenAp(r.Account);
            JObject fields = handler(r) ?? new JObject();
            JObject push = RefreshNotification(r.Account);
            if (push != null)
                fields["refresh_notification"] = push;
            return fields;
        });
    }

    // ---- helpers other routes can use ----

    public static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    static string Today() => DateTime.Now.ToString("yyyy-MM-dd");

    /// <summary>The first body key present (callers may send either spelling).</summary>
    static JToken Arg(Request r, params string[] names)
    {
        foreach (string n in names)
        {
            JToken t = r.Body[n];
            if (t != null && t.Type != JTokenType.Null)
                return t;
        }
        return null;
    }

    static JToken NeedArg(Request r, params string[] names) =>
        Arg(r, names) ?? throw new ApiError(BadRequest, "missing " + names[0]);

    /// <summary>A field of game_settings_table_data.</summary>
    int Setting(string name, int fallback) =>
        Data.Tables.TryGetValue("game_settings_table_data", out var t) && t[name] != null ? (int)t[name] : fallback;

    int ApRestoreSec => Setting("ap_restore_sec", 300);

    /// <summary>Adds the AP that came due since ApAt (one per ap_restore_sec, up to ap_max).</summary>
    public void RegenAp(Account a)
    {
        long now = Now();
        if (a.ApAt == 0 || a.Ap >= a.ApMax)
        {
            a.ApAt = now;
            return;
        }
        long due = (now - a.ApAt) / ApRestoreSec;
        if (due <= 0)
            return;
        if (a.Ap + due >= a.ApMax)
        {
            a.Ap = a.ApMax;
            a.ApAt = now;
        }
        else
        {
            a.Ap += (int)due;
            a.ApAt += due * ApRestoreSec;
        }
    }

    JObject ApInfo(Account a)
    {
        long now = Now();
        bool full = a.Ap >= a.ApMax;
        return new JObject
        {
            ["ap"] = a.Ap,
            ["ap_max"] = a.ApMax,
            ["ap_restore_sec"] = ApRestoreSec,
            ["ap_surplus_timestamp"] = full ? now + ApRestoreSec : a.ApAt + ApRestoreSec,
            ["ap_full_timestamp"] = full ? now : a.ApAt + (long)(a.ApMax - a.Ap) * ApRestoreSec,
        };
    }

    static int Currency(Account a, string name) => a.Currencies.TryGetValue(name, out int v) ? v : 0;

    static Dictionary<string, long> Snapshot(Account a)
    {
        var s = new Dictionary<string, long>();
        foreach (string c in PushedCurrencies.Keys)
            s[c] = Currency(a, c);
        s["ap"] = a.Ap;
        s["ap_max"] = a.ApMax;
        s["level"] = a.Level;
        s["exp"] = a.Exp;
        return s;
    }

    /// <summary>
    /// The refresh_notification of what changed since the values last told to the client (player/me
    /// tells all), or null; remembers the current values as told.
    /// </summary>
    public JObject RefreshNotification(Account a)
    {
        if (a.Reported == null)
            return null;
        var now = Snapshot(a);
        var old = a.Reported;
        a.Reported = now;
        var push = new JObject();
        var currency = new JObject();
        foreach (var c in PushedCurrencies)
            if (now[c.Key] != old[c.Key])
                currency[c.Value.ToString()] = now[c.Key];
        if (currency.HasValues)
            push["currency"] = currency;
        if (now["quartz"] != old["quartz"])
            push["quartz"] = QuartzData(a);
        if (now["ap"] != old["ap"] || now["ap_max"] != old["ap_max"])
            push["ap_info"] = ApInfo(a);
        if (now["level"] != old["level"])
            push["player_level"] = a.Level;
        if (now["exp"] != old["exp"])
            push["player_exp"] = a.Exp;
        return push.HasValues ? push : null;
    }

    static JObject Nickname(Account a) => new JObject { ["str"] = a.Nickname, ["is_default"] = a.NicknameIsDefault };

    static JObject QuartzData(Account a) => new JObject { ["quartz"] = Currency(a, "quartz") };

    /// <summary>
    /// Combat power, as CharacterStatManager.GetPower counts it: each stat of the unit's status_data
    /// row is (stat + (lv - 1) * stat_grow + star_lv * stat_star_grow) * (1 + quality_lv *
    /// stat_quality_grow / 100), times its power_table_data weight; the sum rounded. With the
    /// owner's account, what training and bond added counts too.
    /// </summary>
    public int Power(string unitId, Unit u, Account owner = null)
    {
        JObject status = Data.Row("status_data", unitId);
        if (status == null)
            return 0;
        float Get(string key) => status[key] != null ? (float)status[key] : 0f;
        var stats = owner != null ? TrainingBonus(owner, unitId, u) : new Dictionary<string, float>();
        foreach (var stat in status.Properties())
        {
            if (stat.Name.EndsWith("_grow"))
                continue;
            float value = (float)stat.Value + (u.Lv - 1) * Get(stat.Name + "_grow") + u.StarLv * Get(stat.Name + "_star_grow");
            value *= 1f + u.QualityLv * Get(stat.Name + "_quality_grow") * 0.01f;
            stats[stat.Name] = value + (stats.TryGetValue(stat.Name, out float bonus) ? bonus : 0f);
        }
        float power = 0f;
        foreach (var (name, value) in stats)
            if (Data.Table("power_table_data")[name] is JToken weight)
                power += value * (float)weight;
        return (int)MathF.Round(power);
    }

    int[] PartyOf(Account a, int partyId) =>
        a.Party.TryGetValue(partyId.ToString(), out var p) ? p : new int[5];

    int PartyPower(Account a, int partyId) =>
        PartyOf(a, partyId).Where(id => id != 0 && a.Units.ContainsKey(id.ToString()))
            .Sum(id => Power(id.ToString(), a.Units[id.ToString()], a));

    Account AccountByUid(string uid) =>
        Accounts.Values.FirstOrDefault(a => a.Uid == uid) ?? throw new ApiError(NoSuchPlayer, "no such player");

    // ---- routes ----

    JObject PlayerMe(Account a)
    {
        JToken nextExp = Data.Row("user_level_data", (a.Level + 1).ToString())?["exp"];
        var user = new JObject
        {
            ["level"] = a.Level,
            ["exp"] = a.Exp,
            ["next_exp"] = nextExp != null ? (int)nextExp : 0,
            ["vip_level"] = a.VipLevel,
        };
        user.Merge(ApInfo(a));
        foreach (string c in PushedCurrencies.Keys)
            user[c] = Currency(a, c);
        user["skill_point"] = a.SkillPoint;
        user["guild_name"] = a.GuildName;
        user["leader_unit"] = a.LeaderUnit;
        user["nickname"] = Nickname(a);
        user["nickname_free"] = a.NicknameFree;
        // Everything is told now: later replies push only what changes.
        a.Reported = Snapshot(a);
        return new JObject { ["user_data"] = user };
    }

    JObject UnitData(Account a)
    {
        var units = new JObject();
        foreach (var (id, u) in a.Units)
            units[id] = new JObject
            {
                ["lv"] = u.Lv,
                ["star_lv"] = u.StarLv,
                ["quality_lv"] = u.QualityLv,
                ["power"] = Power(id, u, a),
                ["favorite_lv"] = u.FavoriteLv,
                ["favorite_exp"] = u.FavoriteExp,
                ["skill_info"] = new JArray(u.SkillInfo),
                ["equip_info"] = JArray.FromObject(u.EquipInfo),
            };
        return units;
    }

    /// <summary>The furthest finished main stage (stage_data order), or "".</summary>
    string MainStage(Account a)
    {
        string last = "";
        foreach (var row in Data.Table("stage_data").Properties())
            if ((int?)row.Value["type"] == 1 && a.Stages.TryGetValue(row.Name, out var p) && p.IsFinished)
                last = row.Name;
        return last;
    }

    /// <summary>Body uid: the profile of any player (the caller's own or another's).</summary>
    JObject UserInfo(Request r)
    {
        Account a = AccountByUid((string)NeedArg(r, "uid", "user_id"));
        a.Units.TryGetValue(a.LeaderUnit.ToString(), out var leader);
        leader ??= new Unit();
        return new JObject
        {
            ["userinfo_data"] = new JObject
            {
                ["nickname"] = Nickname(a),
                ["signature"] = a.Signature,
                ["unit_total_power"] = PartyPower(a, a.UseParty),
                ["level"] = a.Level,
                ["guild_name"] = a.GuildName,
                ["main_stage"] = MainStage(a),
                ["leader_unit"] = a.LeaderUnit.ToString(),
                ["leader_unit_lv"] = leader.Lv,
                ["leader_unit_star_lv"] = leader.StarLv,
                ["leader_unit_quality_lv"] = leader.QualityLv,
                ["unit_list"] = new JArray(PartyOf(a, a.UseParty)),
                ["rename_cost"] = Setting("nickname_change_cost", 0),
                ["used_team_id"] = a.UseParty.ToString(),
            },
        };
    }

    /// <summary>Body uid, team_id: the units of one party of a player.</summary>
    JObject UserTeaminfo(Request r)
    {
        Account a = AccountByUid((string)NeedArg(r, "uid", "user_id"));
        int team = (int)NeedArg(r, "team_id", "used_team_id", "party_id");
        var list = new JArray();
        foreach (int id in PartyOf(a, team))
            if (id != 0 && a.Units.TryGetValue(id.ToString(), out var u))
                list.Add(new JObject { ["unit_id"] = id.ToString(), ["lv"] = u.Lv, ["star_lv"] = u.StarLv, ["quality_lv"] = u.QualityLv });
        return new JObject { ["teaminfo_data"] = list };
    }

    /// <summary>
    /// Body party_data {"1".."6": [5 unit ids, 0 = empty]}, use_party. Every unit must be owned,
    /// once per party, and each party must hold at least one unit.
    /// </summary>
    JObject SetPartyAll(Request r)
    {
        Account a = r.Account;
        if (NeedArg(r, "party_data") is not JObject parties)
            throw new ApiError(BadRequest, "party_data is not an object");
        int use = (int)NeedArg(r, "use_party");
        var result = new Dictionary<string, int[]>();
        foreach (var p in parties.Properties())
        {
            int[] ids = p.Value.ToObject<int[]>();
            bool known = int.TryParse(p.Name, out int n) && n >= 1 && n <= 6;
            var set = ids.Where(id => id != 0).ToList();
            if (!known || ids.Length != 5 || set.Count == 0 || set.Distinct().Count() != set.Count
                || set.Any(id => !a.Units.ContainsKey(id.ToString())))
                throw new ApiError(BadParty, "bad party " + p.Name);
            result[p.Name] = ids;
        }
        if (!result.ContainsKey(use.ToString()) && !a.Party.ContainsKey(use.ToString()))
            throw new ApiError(BadParty, "use_party has no party");
        foreach (var p in result)
            a.Party[p.Key] = p.Value;
        a.UseParty = use;
        return null;
    }

    /// <summary>Body signature.</summary>
    JObject SetSignature(Request r)
    {
        r.Account.Signature = (string)NeedArg(r, "signature");
        return null;
    }

    static JObject ItemData(Account a)
    {
        var items = new JObject();
        foreach (var (id, count) in a.Items)
            if (count > 0)
                items[id] = count;
        return items;
    }

    JObject VipStatus(Request r)
    {
        JObject vip = Data.Row("vip_data", r.Account.VipLevel.ToString()) ?? new JObject();
        return new JObject
        {
            ["vip_status"] = new JObject { ["max_buy_elite_stage_count"] = (int?)vip["max_buy_elite_stage_count"] ?? 0 },
        };
    }

    /// <summary>Every guardian of guardian_data: its level once unlocked; unlockable from its unlock_lv.</summary>
    JObject Guardian(Request r)
    {
        Account a = r.Account;
        var list = new JObject();
        foreach (var g in Data.Table("guardian_data").Properties())
        {
            bool unlocked = a.Guardians.TryGetValue(g.Name, out int lv);
            list[g.Name] = new JObject
            {
                ["guardian_lv"] = unlocked ? lv : 0,
                ["guardian_unlock"] = unlocked ? 1 : 0,
                ["guardian_can_unlock"] = !unlocked && a.Level >= ((int?)g.Value["unlock_lv"] ?? 0) ? 1 : 0,
            };
        }
        return new JObject { ["guardian_data"] = list };
    }

    /// <summary>Every myth monster of m_creature_data (none is owned yet); unlockable from its unlock_lv.</summary>
    JObject BeastList(Request r)
    {
        var list = new JObject();
        foreach (var m in Data.Table("m_creature_data").Properties())
            list[m.Name] = new JObject
            {
                ["quality_lv"] = 0,
                ["is_unlock"] = false,
                ["can_unlock"] = r.Account.Level >= ((int?)m.Value["unlock_lv"] ?? 0),
                ["lv"] = 0,
                ["saturation_end_timestamp"] = 0,
            };
        return new JObject { ["beast_data"] = list };
    }

    /// <summary>Training levels of each owned unit, one entry per stat type of its practice_data row.</summary>
    JObject PracticeQuery(Request r)
    {
        Account a = r.Account;
        var all = new JObject();
        foreach (string unit in a.Units.Keys)
        {
            a.Practice.TryGetValue(unit, out var levels);
            var types = new JObject();
            if (Data.Row("practice_data", unit)?["value_type"] is JObject valueTypes)
                foreach (var t in valueTypes.Properties())
                    types[t.Name] = levels != null && levels.TryGetValue(t.Name, out int lv) ? lv : 0;
            all[unit] = types;
        }
        return new JObject { ["practice_data"] = all };
    }

    /// <summary>Body shop_types (int[]); the mystic shop's closing time, 0 when it is not open.</summary>
    JObject ShopInfo(Request r)
    {
        long at = r.Account.ShopMysticExpiredAt;
        return new JObject { ["shop_mystic_expired_at"] = at > Now() ? at : 0 };
    }

    /// <summary>A stage is open when every stage of its conditions.stage_clear is finished.</summary>
    bool StageOpen(Account a, JToken row) =>
        (row["conditions"]?["stage_clear"] as JArray ?? new JArray())
            .All(s => a.Stages.TryGetValue((string)s, out var p) && p.IsFinished);

    JObject StageEntry(Account a, string id)
    {
        StageProgress p = a.Stages.TryGetValue(id, out var found) ? DailyProgress(found) : new StageProgress();
        return new JObject { ["is_finished"] = p.IsFinished, ["star"] = p.Star, ["sweep_count"] = p.SweepCount, ["charge_sweep_count"] = p.ChargeSweepCount };
    }

    /// <summary>The open main (1) and elite (2) stages by stage type, with their progress; deep_id = furthest open main stage.</summary>
    JObject PlayerStage(Request r)
    {
        Account a = r.Account;
        var byType = new JObject();
        string deep = "";
        foreach (var row in Data.Table("stage_data").Properties())
        {
            int type = (int?)row.Value["type"] ?? 0;
            if ((type != 1 && type != EliteStageType) || !StageOpen(a, row.Value))
                continue;
            if (byType[type.ToString()] is not JObject group)
                byType[type.ToString()] = group = new JObject { ["stage"] = new JObject() };
            group["stage"][row.Name] = StageEntry(a, row.Name);
            if (type == 1)
                deep = row.Name;
        }
        return new JObject { ["deep_id"] = deep, ["stage_data"] = byType };
    }

    /// <summary>
    /// Live event stages: each area_data area whose group lies in the game settings' bonus range and
    /// whose start_at..end_at holds now; its open stages by group, and the area's lobby_icon.
    /// </summary>
    JObject EventStage(Request r)
    {
        Account a = r.Account;
        long now = Now();
        int min = Setting("bonus_map_type_min", int.MaxValue), max = Setting("bonus_map_type_max", int.MinValue);
        var byGroup = new JObject();
        string icon = "";
        var stages = Data.Table("stage_data");
        if (Data.Tables.TryGetValue("area_data", out var areaData) && areaData["area"] is JObject areas)
            foreach (var area in areas.Properties())
            {
                int group = (int?)area.Value["group"] ?? 0;
                long start = (long?)area.Value["start_at"] ?? 0, end = (long?)area.Value["end_at"] ?? 0;
                if (group < min || group > max || now < start || now > end)
                    continue;
                var open = new JObject();
                foreach (var s in (area.Value["stages"] as JObject ?? new JObject()).Properties())
                    if (stages[s.Name] != null && StageOpen(a, stages[s.Name]))
                        open[s.Name] = StageEntry(a, s.Name);
                byGroup[group.ToString()] = new JObject { ["end_at"] = end, ["stage"] = open };
                icon = (string)area.Value["lobby_icon"] ?? icon;
            }
        return new JObject { ["stage_data"] = byGroup, ["lobby_event_stage_icon_name"] = icon };
    }
}
