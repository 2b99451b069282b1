// Stand-in for the game server's guild-war routes and the war itself: castles held from the second sign-up, the castles' buildings, attacks (each a report) and repairs counted per day, defence levels bought with quartz.
using Newtonsoft.Json.Linq;

namespace GameServer;

/// <summary>A building of a guild-war castle: its defence level and hit points.</summary>
public sealed class WarBuilding
{
    public int Lv;
    public int Hp = Server.WarBuildingHp;
}

public sealed partial class Server
{
    /// <summary>Reply error codes of the guild-war routes (error_code_data rows, shown as hints).</summary>
    public const int NoAttacksLeft = 2103;
    public const int NoRepairsLeft = 2104;
    public const int WarNotOngoing = 2105;
    public const int CastleNotOurs = 2106;
    public const int CastleIsOurs = 2107;

    /// <summary>The guild war's stage while the castles can be attacked.</summary>
    public const int WarStageOngoing = 3;
    /// <summary>The guild war's stage once it is over: the reports are read.</summary>
    public const int WarStageCounting = 4;
    /// <summary>Hit points of a whole building.</summary>
    public const int WarBuildingHp = 100;
    /// <summary>Hit points an attack takes before the defence bonus (lv / 3 percent): a draw from this range.</summary>
    const int AttackDamageMin = 10, AttackDamageMax = 20;

    /// <summary>Castle (guild_castle_data key) → building key → building.</summary>
    public Dictionary<string, Dictionary<string, WarBuilding>> WarBuildings { get; } = new Dictionary<string, Dictionary<string, WarBuilding>>();
    /// <summary>Uid → today's attacks and repairs.</summary>
    readonly Dictionary<string, WarCounts> m_WarCounts = new Dictionary<string, WarCounts>();
    readonly Random m_WarRandom = new Random();
    /// <summary>Guilds signed up for the war, in sign-up order.</summary>
    readonly List<Guild> m_WarGuilds = new List<Guild>();
    /// <summary>Unix seconds at which the war is over (stage 4); 0 while it has not started.</summary>
    public long WarEndsAt;

    sealed class WarCounts
    {
        public string Day;
        public int Attacks;
        public int Repairs;
    }

    void RegisterGuildWarRoutes()
    {
        Player("system/corps_war_atk_city_info", CorpsWarAtkCityInfo);
        Player("system/corps_war_def_city_info", r => DefCityInfo(r.Account, OwnCastle(r)));
        Player("system/attack_building", AttackBuilding);
        Player("system/corps_war_defense_jobs", CorpsWarDefenseJobs);
        Player("system/mend_building", MendBuilding);
    }

    // ---- helpers ----

    /// <summary>
    /// The second guild signed up starts the war: each guild signed up holds the next castle of
    /// guild_castle_data, in sign-up order, and the war is on for data/events.json
    /// guild_war.war_seconds.
    /// </summary>
    void StartWar(Guild g)
    {
        if (!m_WarGuilds.Contains(g))
            m_WarGuilds.Add(g);
        if (m_WarGuilds.Count < 2)
            return;
        var castles = Data.Table("guild_castle_data").Properties().Select(p => p.Name).ToList();
        for (int i = 0; i < m_WarGuilds.Count && i < castles.Count; i++)
            m_WarGuilds[i].Castles.Add(castles[i]);
        WarStage = WarStageOngoing;
        WarEndsAt = Now() + (int)Data.Events["guild_war"]["war_seconds"];
    }

    /// <summary>Attacks and repairs a day: the battle_ap of the player's vip_data row.</summary>
    int WarDailyCount(Account a) => (int?)Data.Row("vip_data", a.VipLevel.ToString())?["battle_ap"] ?? 0;

    WarCounts CountsOf(Account a)
    {
        if (!m_WarCounts.TryGetValue(a.Uid, out var c) || c.Day != Today())
            m_WarCounts[a.Uid] = c = new WarCounts { Day = Today() };
        return c;
    }

    /// <summary>
    /// The buildings of a castle: building "bld_&lt;n&gt;" of castle "castle_&lt;c&gt;" is there when
    /// stage_data has its battle "castle_&lt;n&gt;_&lt;c&gt;" (the client's stage of an attack).
    /// </summary>
    Dictionary<string, WarBuilding> BuildingsOf(string city)
    {
        if (!WarBuildings.TryGetValue(city, out var buildings))
        {
            WarBuildings[city] = buildings = new Dictionary<string, WarBuilding>();
            string[] cityPart = city.Split('_');
            foreach (var row in Data.Table("stage_data").Properties())
            {
                string[] part = row.Name.Split('_');
                if (cityPart.Length == 2 && part.Length == 3 && part[0] == cityPart[0] && part[2] == cityPart[1])
                    buildings["bld_" + part[1]] = new WarBuilding();
            }
        }
        return buildings;
    }

    /// <summary>Body city_id: a castle of guild_castle_data.</summary>
    string CastleArg(Request r)
    {
        string city = (string)NeedArg(r, "city_id");
        if (Data.Row("guild_castle_data", city) == null)
            throw new ApiError(BadRequest, "unknown castle " + city);
        return city;
    }

    /// <summary>Body city_id: a castle the player's guild holds (2106 when not).</summary>
    string OwnCastle(Request r)
    {
        string city = CastleArg(r);
        if (!MyGuild(r.Account).Castles.Contains(city))
            throw new ApiError(CastleNotOurs, "not a castle of the guild");
        return city;
    }

    WarBuilding BuildingArg(Request r, string city, string key)
    {
        string building = (string)NeedArg(r, key);
        return BuildingsOf(city).TryGetValue(building, out var b) ? b : throw new ApiError(BadRequest, "unknown building " + building);
    }

    /// <summary>remaining_count: repairs left today; city_info: building → lv.</summary>
    JObject DefCityInfo(Account a, string city)
    {
        var info = new JObject();
        foreach (var (key, b) in BuildingsOf(city))
            info[key] = new JObject { ["lv"] = b.Lv };
        return new JObject { ["remaining_count"] = WarDailyCount(a) - CountsOf(a).Repairs, ["city_info"] = info };
    }

    // ---- routes ----

    /// <summary>Body city_id → remaining_count: attacks left today.</summary>
    JObject CorpsWarAtkCityInfo(Request r)
    {
        CastleArg(r);
        MyGuild(r.Account);
        return new JObject { ["remaining_count"] = WarDailyCount(r.Account) - CountsOf(r.Account).Attacks };
    }

    /// <summary>
    /// Body city_id, building_key: while the war is on (2105), a castle of another guild (2107)
    /// takes one of today's attacks (2103 when none is left); the building loses a drawn number of
    /// hit points, less its defence bonus → atk_hp: the hit points the attack took. The attack is
    /// a report for the attacking guild and for the guild holding the castle.
    /// </summary>
    JObject AttackBuilding(Request r)
    {
        Account a = r.Account;
        Guild g = MyGuild(a);
        string city = CastleArg(r);
        if (WarStage != WarStageOngoing)
            throw new ApiError(WarNotOngoing, "the guild war is not on");
        if (g.Castles.Contains(city))
            throw new ApiError(CastleIsOurs, "a castle of the guild");
        WarBuilding b = BuildingArg(r, city, "building_key");
        WarCounts counts = CountsOf(a);
        if (counts.Attacks >= WarDailyCount(a))
            throw new ApiError(NoAttacksLeft, "no attacks left today");
        counts.Attacks++;
        int damage = Math.Min(b.Hp, Math.Max(1, (int)MathF.Round(m_WarRandom.Next(AttackDamageMin, AttackDamageMax + 1) * (1f - b.Lv / 300f))));
        b.Hp -= damage;
        var report = new JObject { ["uid"] = a.Uid, ["city_id"] = city, ["building_key"] = (string)NeedArg(r, "building_key"), ["atk_hp"] = damage, ["at"] = Now() };
        g.AtkReports.Add(report);
        Guilds.Values.FirstOrDefault(o => o.Castles.Contains(city))?.DefReports.Add(report);
        return new JObject { ["atk_hp"] = damage };
    }

    /// <summary>
    /// Body city_id, building_id: in a castle of the guild, the building's defence goes up a level
    /// for the castle's defence price in quartz (1604 when short) → the city info.
    /// </summary>
    JObject CorpsWarDefenseJobs(Request r)
    {
        Account a = r.Account;
        string city = OwnCastle(r);
        WarBuilding b = BuildingArg(r, city, "building_id");
        int cost = (int)Data.Row("guild_castle_data", city)["defence"];
        if (Currency(a, "quartz") < cost)
            throw new ApiError(QuartzShort, "not enough quartz");
        a.Currencies["quartz"] = Currency(a, "quartz") - cost;
        b.Lv++;
        return DefCityInfo(a, city);
    }

    /// <summary>Body city_id, building_key: in a castle of the guild, one of today's repairs (2104 when none is left) makes the building whole.</summary>
    JObject MendBuilding(Request r)
    {
        Account a = r.Account;
        string city = OwnCastle(r);
        WarBuilding b = BuildingArg(r, city, "building_key");
        WarCounts counts = CountsOf(a);
        if (counts.Repairs >= WarDailyCount(a))
            throw new ApiError(NoRepairsLeft, "no repairs left today");
        counts.Repairs++;
        b.Hp = WarBuildingHp;
        return null;
    }
}
