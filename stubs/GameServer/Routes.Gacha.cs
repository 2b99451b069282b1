// Stand-in for the game server's gacha routes: the machines open to the player and the draws from their pools.
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed partial class Server
{
    /// <summary>Not enough of the currency or ticket that the draw costs (other than gold and gems).</summary>
    public const int GachaShort = 1701;
    /// <summary>The draw is stopped or its daily limit is used up.</summary>
    public const int GachaClosed = 1702;
    /// <summary>Not enough gold / gems: the codes whose texts the client also shows itself (810000001, 810000002).</summary>
    public const int GachaShortGold = 810000001;
    public const int GachaShortQuartz = 810000002;

    /// <summary>ENUM.GACHA_STATE values as the state numbers of a draw.</summary>
    const int GachaStateFree = 1, GachaStateUseItem = 2, GachaStateNormal = 3, GachaStateStop = 4;
    /// <summary>Gacha_List.Reward_List / Draw_List reward types.</summary>
    const int RewardUnit = 1, RewardItem = 2;

    /// <summary>What a player drew today on one machine.</summary>
    sealed class GachaDay
    {
        public string Day;
        public int FreeUsed;
        public int LimitUsed;
    }

    /// <summary>Today's counts by account uid, then machine id.</summary>
    readonly Dictionary<string, Dictionary<string, GachaDay>> m_GachaDays = new Dictionary<string, Dictionary<string, GachaDay>>();
    readonly Random m_GachaRandom = new Random();

    void RegisterGachaRoutes()
    {
        Player("gacha/list", r => new JObject { ["gacha_list"] = GachaList(r.Account) });
        Player("gacha/draw", GachaDraw);
    }

    JObject Machines => (JObject)Data.Gacha["machines"];

    GachaDay GachaToday(Account a, string machineId)
    {
        if (!m_GachaDays.TryGetValue(a.Uid, out var days))
            m_GachaDays[a.Uid] = days = new Dictionary<string, GachaDay>();
        if (!days.TryGetValue(machineId, out var day) || day.Day != Today())
            days[machineId] = day = new GachaDay { Day = Today() };
        return day;
    }

    /// <summary>The machine's free count left today covers the draw (one ticket a draw, ten at most).</summary>
    static bool FreeCovers(JObject m, JToken gacha, GachaDay day) =>
        (int)m["daily_free_count"] - day.FreeUsed >= Math.Min((int)gacha["frequency"], 10);

    static string CurrencyName(int consumption) =>
        PushedCurrencies.FirstOrDefault(c => c.Value == consumption).Key ?? "";

    JArray GachaList(Account a)
    {
        var list = new JArray();
        foreach (var (id, token) in Machines)
        {
            var m = (JObject)token;
            GachaDay day = GachaToday(a, id);
            int free = (int)m["daily_free_count"], limit = (int)m["daily_limit_count"];
            var machine = new JObject { ["gacha_series_id"] = id };
            foreach (string key in new[] { "machine_type", "title", "title_color_1", "title_color_2", "consumption",
                "reception_item_id", "could_use_reception_item", "end_time", "inner_bn", "additional_text", "gachas" })
                machine[key] = m[key].DeepClone();
            machine["daily_free_count"] = free;
            machine["daily_free_last_count"] = Math.Max(0, free - day.FreeUsed);
            // A free draw is free only while the free count left covers it, as GachaDraw pays it.
            foreach (JObject g in machine["gachas"])
                if ((int)g["state"] == GachaStateFree && !FreeCovers(m, g, day))
                    g["state"] = GachaStateNormal;
            machine["daily_limit_count"] = limit;
            machine["daily_limit_last_count"] = limit == -1 ? -1 : Math.Max(0, limit - day.LimitUsed);
            machine["reward_list"] = new JArray(m["pool"].Select(p => new JObject
            {
                ["id"] = p["id"], ["type"] = p["type"], ["quantity"] = p["quantity"], ["lv"] = p["lv"], ["sequence"] = p["sequence"],
            }));
            list.Add(machine);
        }
        return list;
    }

    /// <summary>
    /// Body gacha_series_id, gacha_id: pays with the day's free draws (state free), the machine's
    /// ticket (state use-item, one a draw, at most 10) or the machine's currency (the cost), then
    /// draws frequency rewards from the pool by weight, counted for the draw missions. A unit
    /// already owned comes as its fragments ("frag_&lt;id&gt;", frag_replace of them). Replies
    /// draw_list and is_wards (a unit of talent 13 or more was drawn).
    /// </summary>
    JObject GachaDraw(Request r)
    {
        Account a = r.Account;
        string machineId = (string)NeedArg(r, "gacha_series_id");
        string gachaId = (string)NeedArg(r, "gacha_id");
        var m = Machines[machineId] as JObject ?? throw new ApiError(BadRequest, "no such gacha");
        var gacha = m["gachas"].FirstOrDefault(g => (string)g["gacha_id"] == gachaId) as JObject
            ?? throw new ApiError(BadRequest, "no such draw");
        int state = (int)gacha["state"], count = (int)gacha["frequency"], cost = (int)gacha["cost"];
        int limit = (int)m["daily_limit_count"];
        GachaDay day = GachaToday(a, machineId);
        if (state == GachaStateStop || (limit != -1 && limit - day.LimitUsed < count))
            throw new ApiError(GachaClosed, "gacha closed");

        int tickets = Math.Min(count, 10);
        string ticket = (string)m["reception_item_id"];
        if (state == GachaStateFree && FreeCovers(m, gacha, day))
        {
            day.FreeUsed += count;
        }
        else
        {
            if (state == GachaStateUseItem && ticket != null && a.Items.GetValueOrDefault(ticket) >= tickets)
            {
                a.Items[ticket] -= tickets;
            }
            else
            {
                int consumption = (int)m["consumption"];
                string currency = CurrencyName(consumption);
                if (Currency(a, currency) < cost)
                    throw new ApiError(consumption == 1 ? GachaShortGold : consumption == 7 ? GachaShortQuartz : GachaShort, "not enough " + currency);
                a.Currencies[currency] = Currency(a, currency) - cost;
            }
            if (limit != -1)
                day.LimitUsed += count;
        }

        var pool = m["pool"].ToList();
        int total = pool.Sum(p => (int)p["weight"]);
        var drawn = new JArray();
        bool wards = false;
        for (int i = 0; i < count; i++)
        {
            int pick = m_GachaRandom.Next(total);
            JToken reward = pool.First(p => (pick -= (int)p["weight"]) < 0);
            string id = (string)reward["id"];
            int type = (int)reward["type"], qty = (int)reward["quantity"], lv = (int)reward["lv"];
            if (type == RewardUnit)
            {
                JObject character = Data.Row("character_data", id);
                wards |= character?["talent"] != null && (int)character["talent"] >= 13;
                if (a.Units.ContainsKey(id))
                {
                    type = RewardItem;
                    qty = int.TryParse((string)character?["frag_replace"], out int frags) ? frags : 1;
                    id = "frag_" + id;
                    lv = 0;
                }
                else
                {
                    a.Units[id] = new Unit { Lv = 1 };
                }
            }
            if (type != RewardUnit)
                a.Items[id] = a.Items.GetValueOrDefault(id) + qty;
            drawn.Add(new JObject { ["reward_id"] = id, ["reward_type"] = type, ["reward_qty"] = qty, ["reward_lv"] = lv });
        }
        RecordDone(a, DoneGachaDraw, count);
        return new JObject { ["draw_list"] = drawn, ["is_wards"] = wards };
    }
}
