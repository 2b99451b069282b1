// Stand-in for the game server's guild routes: guilds, members, positions, applications, buildings, message board, daily treasure, guild-war sign-up and reports, shared by all accounts.
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer;

/// <summary>A guild; every account of this server sees the same ones.</summary>
public sealed class Guild
{
    /// <summary>corps_type: who may join.</summary>
    public const int Closed = 1, Reviewed = 2, Free = 3;
    /// <summary>Member positions: 1 leader, 2 senior officer, 3 officer, 4 member.</summary>
    public const int Leader = 1, Member = 4;

    public string Id;
    public string Name;
    public string Icon;
    public string Info = "";
    public int Type = Reviewed;
    /// <summary>Lowest player level that may apply.</summary>
    public int LevelLimit = 1;
    public int Level = 1;
    /// <summary>Members by game uid → position, in the order they joined.</summary>
    public Dictionary<string, int> Members = new Dictionary<string, int>();
    /// <summary>Uids waiting for an officer's answer, oldest first.</summary>
    public List<string> Applicants = new List<string>();
    /// <summary>Island buildings by name.</summary>
    public Dictionary<string, GuildBuilding> Buildings = new Dictionary<string, GuildBuilding>();
    public List<GuildMessage> Messages = new List<GuildMessage>();
    /// <summary>Guild war cities (guild_castle_data keys) the guild holds; holding one opens the daily treasure.</summary>
    public List<string> Castles = new List<string>();
    /// <summary>Signed up for the coming guild war.</summary>
    public bool WarRegistered;
    /// <summary>Reports of the last guild war, filled by the war.</summary>
    public List<JObject> AtkReports = new List<JObject>();
    public List<JObject> DefReports = new List<JObject>();
}

public sealed class GuildBuilding
{
    public int Level;
    public int Exp;
}

public sealed class GuildMessage
{
    public string Uid;
    public string Text;
    public long At;
}

public sealed partial class Server
{
    /// <summary>Reply error codes of the guild routes (error_code_data rows).</summary>
    public const int GuildLevelTooLow = 1601;
    public const int GuildNameBad = 1602;
    public const int GuildNameTaken = 1603;
    public const int QuartzShort = 1604;
    public const int AlreadyInGuild = 1605;
    /// <summary>No guild matches (the client shows its own "none found" tip; error_code_data action NONE).</summary>
    public const int GuildNotFound = 1606;
    public const int GuildFull = 1607;
    public const int GuildClosed = 1608;
    public const int GuildLevelLimit = 1609;
    public const int AlreadyApplied = 1610;
    public const int NoApplication = 1611;
    public const int GuildNoRight = 1612;
    public const int GuildTextTooLong = 1613;
    public const int GuildMessageEmpty = 1614;
    public const int TreasureNone = 1615;
    public const int TreasureReceived = 1616;
    public const int WarSignUpClosed = 1617;

    /// <summary>The island's buildings (GuildIsland_Main's building names).</summary>
    static readonly string[] GuildBuildingNames =
    {
        "Guild_Dining", "Guild_Cloth", "Guild_Bath", "Guild_Temple", "Guild_Play", "Guild_Dorm", "Guild_Dessert", "Guild_Shop",
    };

    /// <summary>Longest guild name, in characters (the client does not check it).</summary>
    const int GuildNameMax = 12;
    /// <summary>Longest description and board message, in UTF-8 bytes (the client's limits).</summary>
    const int GuildInfoMaxBytes = 210;
    const int GuildMessageMaxBytes = 135;
    /// <summary>Quartz an investment costs for each investment the player made before it today, and the exp it gives the building.</summary>
    const int GuildFundCost = 50;
    const int GuildFundExp = 30;
    /// <summary>Messages kept on a board.</summary>
    const int GuildMessagesKept = 50;
    /// <summary>Guild war stage of the sign-up (System_Corps_War_City_List.stage).</summary>
    public const int WarStageSignUp = 1;

    /// <summary>Guilds by id.</summary>
    public Dictionary<string, Guild> Guilds { get; } = new Dictionary<string, Guild>();
    int m_NextGuildId = 1;

    /// <summary>
    /// The guild war's stage for every guild: 1 sign-up, 2 preparation, 3 ongoing, 4 counting
    /// (reports); the war itself moves it on: the second sign-up starts it, WarEndsAt ends it.
    /// </summary>
    public int WarStage
    {
        get => m_WarStage == WarStageOngoing && WarEndsAt > 0 && Now() >= WarEndsAt ? m_WarStage = WarStageCounting : m_WarStage;
        set => m_WarStage = value;
    }
    int m_WarStage = WarStageSignUp;

    /// <summary>Uid → day (yyyy-MM-dd) the guild treasure was last received.</summary>
    readonly Dictionary<string, string> m_TreasureDay = new Dictionary<string, string>();
    /// <summary>Uid → day (yyyy-MM-dd) and number of the player's building investments that day.</summary>
    public readonly Dictionary<string, (string Day, int Times)> BuildingFunds = new Dictionary<string, (string Day, int Times)>();
    /// <summary>Uids that have fetched the last war's reports.</summary>
    readonly HashSet<string> m_WarReportRead = new HashSet<string>();

    void RegisterGuildRoutes()
    {
        Player("system/corps_query", CorpsQuery);
        Player("system/corps_create_check", r => { CheckCreate(r); return null; });
        Player("system/corps_create", CorpsCreate);
        Player("system/corps_application", CorpsApplication);
        Player("system/corps_application_cancel", CorpsApplicationCancel);
        Player("system/corps_join_quickly", CorpsJoinQuickly);
        Player("system/corps_query_member", CorpsQueryMember);
        Player("system/corps_application_query", CorpsApplicationQuery);
        Player("system/corps_approved_all", CorpsApprovedAll);
        Player("system/corps_approved", CorpsApproved);
        Player("system/corps_edit_position", CorpsEditPosition);
        Player("system/corps_kick_member", CorpsKickMember);
        Player("system/corps_setting", CorpsSetting);
        Player("system/corps_info_setting", CorpsInfoSetting);
        Player("system/corps_edit", CorpsEdit);
        Player("system/corps_edit_icon", r => { MyGuild(r.Account, Guild.Leader).Icon = (string)NeedArg(r, "icon_id"); return null; });
        Player("system/corps_exit", CorpsExit);
        Player("system/corps_get_message", r => MessageBoard(MyGuild(r.Account)));
        Player("system/corps_send_message", CorpsSendMessage);
        Player("system/corps_building_list", CorpsBuildingList);
        Player("system/corps_building_fund", CorpsBuildingFund);
        Player("system/receive_systemreward", ReceiveSystemReward);
        Player("system/corps_war_city_list", CorpsWarCityList);
        Player("system/corps_war_register", CorpsWarRegister);
        Player("system/corps_war_atk_result", r => WarResult(r.Account, g => g.AtkReports));
        Player("system/corps_war_def_result", r => WarResult(r.Account, g => g.DefReports));
    }

    // ---- helpers ----

    /// <summary>The account's guild, or null.</summary>
    public Guild GuildOf(Account a) => Guilds.Values.FirstOrDefault(g => g.Members.ContainsKey(a.Uid));

    Guild MyGuild(Account a) => GuildOf(a) ?? throw new ApiError(NotInGuild, "not in a guild");

    /// <summary>The account's guild where it holds at least the given position (lower is higher).</summary>
    Guild MyGuild(Account a, int position)
    {
        Guild g = MyGuild(a);
        if (g.Members[a.Uid] > position)
            throw new ApiError(GuildNoRight, "position too low");
        return g;
    }

    Guild GuildById(string id) =>
        id != null && Guilds.TryGetValue(id, out var g) ? g : throw new ApiError(GuildNotFound, "no such guild");

    int GuildMax => Setting("corps_people_max", 30);

    void Join(Guild g, Account a, int position)
    {
        g.Members[a.Uid] = position;
        a.GuildName = g.Name;
        foreach (Guild other in Guilds.Values)
            other.Applicants.Remove(a.Uid);
    }

    /// <summary>Takes the account out of its guild; the leader's place goes to the highest-placed member who joined first; an empty guild is closed.</summary>
    void Leave(Guild g, Account a)
    {
        bool wasLeader = g.Members[a.Uid] == Guild.Leader;
        g.Members.Remove(a.Uid);
        a.GuildName = "";
        if (g.Members.Count == 0)
        {
            Guilds.Remove(g.Id);
            return;
        }
        if (wasLeader)
        {
            string heir = g.Members.OrderBy(m => m.Value).First().Key;
            g.Members[heir] = Guild.Leader;
        }
    }

    static int Utf8Bytes(string s) => Encoding.UTF8.GetByteCount(s ?? "");

    /// <summary>One guild as APIClass.System_Corps_Query.CorpsList_Data; application_type 0 none, 1 waiting, 2 joined.</summary>
    JObject CorpsListData(Guild g, Account a)
    {
        Account leader = AccountByUid(g.Members.First(m => m.Value == Guild.Leader).Key);
        return new JObject
        {
            ["corps_name"] = g.Name,
            ["corps_icon"] = g.Icon,
            ["corps_level"] = g.Level,
            ["corps_info"] = g.Info,
            ["corps_type"] = g.Type,
            ["application_type"] = g.Members.ContainsKey(a.Uid) ? 2 : g.Applicants.Contains(a.Uid) ? 1 : 0,
            ["level_limit"] = g.LevelLimit,
            ["persons"] = g.Members.Count,
            ["max_persons"] = GuildMax,
            ["corpsmaster_nickname"] = Nickname(leader),
        };
    }

    // ---- routes ----

    /// <summary>
    /// Body search_type (ALL, NAME, SELF, APPLICATION), keyword → corps_query_data: guild id →
    /// CorpsList_Data. ALL every guild; NAME the guilds whose name contains keyword (any case);
    /// SELF the player's guild; APPLICATION the guilds the player waits on. None → 1606.
    /// </summary>
    JObject CorpsQuery(Request r)
    {
        Account a = r.Account;
        string type = (string)NeedArg(r, "search_type");
        string keyword = (string)Arg(r, "keyword") ?? "";
        IEnumerable<Guild> found = type switch
        {
            "ALL" => Guilds.Values,
            "NAME" => Guilds.Values.Where(g => keyword != "" && g.Name.Contains(keyword, StringComparison.OrdinalIgnoreCase)),
            "SELF" => new[] { MyGuild(a) },
            "APPLICATION" => Guilds.Values.Where(g => g.Applicants.Contains(a.Uid)),
            _ => throw new ApiError(BadRequest, "unknown search_type"),
        };
        var list = new JObject();
        foreach (Guild g in found)
            list[g.Id] = CorpsListData(g, a);
        if (list.Count == 0)
            throw new ApiError(GuildNotFound, "no guild found");
        return new JObject { ["corps_query_data"] = list };
    }

    /// <summary>The checks of creating: level, not in a guild, a name (trimmed, 1..12 characters) no guild has, the cost in quartz.</summary>
    string CheckCreate(Request r)
    {
        Account a = r.Account;
        string name = ((string)Arg(r, "corps_name") ?? "").Trim();
        if (a.Level < Setting("corps_level_create_init", 1))
            throw new ApiError(GuildLevelTooLow, "level too low");
        if (GuildOf(a) != null)
            throw new ApiError(AlreadyInGuild, "already in a guild");
        if (name.Length == 0 || name.Length > GuildNameMax)
            throw new ApiError(GuildNameBad, "bad guild name");
        if (Guilds.Values.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
            throw new ApiError(GuildNameTaken, "guild name taken");
        if (Currency(a, "quartz") < Setting("corps_create_cost", 0))
            throw new ApiError(QuartzShort, "not enough quartz");
        return name;
    }

    /// <summary>Body corps_name, icon_id: takes corps_create_cost quartz and makes the guild with the player as leader.</summary>
    JObject CorpsCreate(Request r)
    {
        Account a = r.Account;
        string name = CheckCreate(r);
        a.Currencies["quartz"] = Currency(a, "quartz") - Setting("corps_create_cost", 0);
        var g = new Guild
        {
            Id = (m_NextGuildId++).ToString(),
            Name = name,
            Icon = (string)Arg(r, "icon_id") ?? "1",
        };
        foreach (string b in GuildBuildingNames)
            g.Buildings[b] = new GuildBuilding();
        Guilds[g.Id] = g;
        Join(g, a, Guild.Leader);
        return null;
    }

    /// <summary>
    /// Body corps_id: a free guild takes the player at once, a reviewed one keeps the application
    /// for its officers. Refused when in a guild, the guild is full or closed, the player's level
    /// is below its limit, or already applied.
    /// </summary>
    JObject CorpsApplication(Request r)
    {
        Account a = r.Account;
        Guild g = GuildById((string)Arg(r, "corps_id"));
        if (GuildOf(a) != null)
            throw new ApiError(AlreadyInGuild, "already in a guild");
        if (g.Members.Count >= GuildMax)
            throw new ApiError(GuildFull, "guild full");
        if (g.Type == Guild.Closed)
            throw new ApiError(GuildClosed, "guild closed");
        if (a.Level < g.LevelLimit)
            throw new ApiError(GuildLevelLimit, "level below the guild's limit");
        if (g.Applicants.Contains(a.Uid))
            throw new ApiError(AlreadyApplied, "already applied");
        if (g.Type == Guild.Free)
            Join(g, a, Guild.Member);
        else
            g.Applicants.Add(a.Uid);
        return null;
    }

    /// <summary>Body corps_id: withdraws the player's application.</summary>
    JObject CorpsApplicationCancel(Request r)
    {
        Guild g = GuildById((string)Arg(r, "corps_id"));
        if (!g.Applicants.Remove(r.Account.Uid))
            throw new ApiError(NoApplication, "no application");
        return null;
    }

    /// <summary>→ guild_name: joins, without review, the open guild (not closed or full, level limit met) with the most members; none → 1606.</summary>
    JObject CorpsJoinQuickly(Request r)
    {
        Account a = r.Account;
        if (GuildOf(a) != null)
            throw new ApiError(AlreadyInGuild, "already in a guild");
        Guild g = Guilds.Values
            .Where(x => x.Type != Guild.Closed && x.Members.Count < GuildMax && a.Level >= x.LevelLimit)
            .OrderByDescending(x => x.Members.Count)
            .FirstOrDefault() ?? throw new ApiError(GuildNotFound, "no guild to join");
        Join(g, a, Guild.Member);
        return new JObject { ["guild_name"] = g.Name };
    }

    /// <summary>→ corps_member: uid → position, nickname, lv, login_at (by position, then joining order).</summary>
    JObject CorpsQueryMember(Request r)
    {
        Guild g = MyGuild(r.Account);
        var list = new JObject();
        foreach (var (uid, position) in g.Members.OrderBy(m => m.Value))
        {
            Account m = AccountByUid(uid);
            list[uid] = new JObject
            {
                ["position"] = position,
                ["nickname"] = Nickname(m),
                ["lv"] = m.Level,
                ["login_at"] = m.LastLoginAt,
            };
        }
        return new JObject { ["corps_member"] = list };
    }

    /// <summary>Officers only → corps_application_query: uid → nickname, lv, power (party in use), login_at.</summary>
    JObject CorpsApplicationQuery(Request r)
    {
        Guild g = MyGuild(r.Account, 2);
        var list = new JObject();
        foreach (string uid in g.Applicants)
        {
            Account m = AccountByUid(uid);
            list[uid] = new JObject
            {
                ["nickname"] = Nickname(m),
                ["lv"] = m.Level,
                ["power"] = PartyPower(m, m.UseParty),
                ["login_at"] = m.LastLoginAt,
            };
        }
        return new JObject { ["corps_application_query"] = list };
    }

    /// <summary>Officers only; body type 2 takes every applicant while there is room (the rest stay waiting), 3 refuses them all.</summary>
    JObject CorpsApprovedAll(Request r)
    {
        Guild g = MyGuild(r.Account, 2);
        int type = (int)NeedArg(r, "type");
        if (type == 2)
        {
            foreach (string uid in g.Applicants.ToList())
            {
                if (g.Members.Count >= GuildMax)
                    break;
                Account m = AccountByUid(uid);
                if (GuildOf(m) == null)
                    Join(g, m, Guild.Member);
                g.Applicants.Remove(uid);
            }
        }
        else if (type == 3)
            g.Applicants.Clear();
        else
            throw new ApiError(BadRequest, "unknown type");
        return null;
    }

    /// <summary>Officers only; body uid, type 2 takes that applicant while there is room, 3 refuses them.</summary>
    JObject CorpsApproved(Request r)
    {
        Guild g = MyGuild(r.Account, 2);
        string uid = (string)NeedArg(r, "uid");
        int type = (int)NeedArg(r, "type");
        if (!g.Applicants.Contains(uid))
            throw new ApiError(NoApplication, "no application");
        if (type == 2)
        {
            if (g.Members.Count >= GuildMax)
                throw new ApiError(GuildFull, "guild full");
            Join(g, AccountByUid(uid), Guild.Member);
        }
        else if (type == 3)
            g.Applicants.Remove(uid);
        else
            throw new ApiError(BadRequest, "unknown type");
        return null;
    }

    /// <summary>Body uid: the member of the player's guild placed below the player (a higher position).</summary>
    Account MemberBelow(Guild g, Account a, Request r)
    {
        string uid = (string)NeedArg(r, "uid");
        if (!g.Members.TryGetValue(uid, out int position))
            throw new ApiError(BadRequest, "not a member");
        if (position <= g.Members[a.Uid])
            throw new ApiError(GuildNoRight, "position too low");
        return AccountByUid(uid);
    }

    /// <summary>
    /// Body uid, position: gives a member placed below the player a position below the player's,
    /// or, from the leader, the lead; the old leader then takes the first rank with room, as the
    /// hall shows it: senior officer while fewer than 3, officer while fewer than 3, else member.
    /// </summary>
    JObject CorpsEditPosition(Request r)
    {
        Account a = r.Account;
        Guild g = MyGuild(a);
        Account m = MemberBelow(g, a, r);
        int position = (int)NeedArg(r, "position");
        int mine = g.Members[a.Uid];
        if (position > Guild.Member || (position <= mine && !(position == Guild.Leader && mine == Guild.Leader)))
            throw new ApiError(GuildNoRight, "position too low");
        g.Members[m.Uid] = position;
        if (position == Guild.Leader)
            g.Members[a.Uid] = g.Members.Values.Count(p => p == 2) < 3 ? 2 : g.Members.Values.Count(p => p == 3) < 3 ? 3 : Guild.Member;
        return null;
    }

    /// <summary>Body uid: takes a member placed below the player out of the guild.</summary>
    JObject CorpsKickMember(Request r)
    {
        Guild g = MyGuild(r.Account);
        Leave(g, MemberBelow(g, r.Account, r));
        return null;
    }

    /// <summary>Officers only (they answer the applications); body corps_type (1 closed, 2 reviewed, 3 free), level_limit.</summary>
    JObject CorpsSetting(Request r)
    {
        Guild g = MyGuild(r.Account, 2);
        int type = (int)NeedArg(r, "corps_type");
        if (type < Guild.Closed || type > Guild.Free)
            throw new ApiError(BadRequest, "unknown corps_type");
        g.Type = type;
        g.LevelLimit = (int)NeedArg(r, "level_limit");
        return null;
    }

    /// <summary>Leader only; body corps_info (at most 210 UTF-8 bytes) becomes the description.</summary>
    JObject CorpsInfoSetting(Request r)
    {
        Guild g = MyGuild(r.Account, Guild.Leader);
        string info = (string)Arg(r, "corps_info") ?? "";
        if (Utf8Bytes(info) > GuildInfoMaxBytes)
            throw new ApiError(GuildTextTooLong, "text too long");
        g.Info = info;
        return null;
    }

    /// <summary>Body corps_name: the leader renames the guild for corps_name_change_cost quartz; the members' guild name follows.</summary>
    JObject CorpsEdit(Request r)
    {
        Account a = r.Account;
        Guild g = MyGuild(a, Guild.Leader);
        string name = ((string)Arg(r, "corps_name") ?? "").Trim();
        if (name.Length == 0)
            throw new ApiError(GuildNameBad, "bad guild name");
        if (Guilds.Values.Any(o => o != g && string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase)))
            throw new ApiError(GuildNameTaken, "guild name taken");
        if (Currency(a, "quartz") < Setting("corps_name_change_cost", 0))
            throw new ApiError(QuartzShort, "not enough quartz");
        a.Currencies["quartz"] = Currency(a, "quartz") - Setting("corps_name_change_cost", 0);
        g.Name = name;
        foreach (Account member in Accounts.Values.Where(m => g.Members.ContainsKey(m.Uid)))
            member.GuildName = name;
        return null;
    }

    JObject CorpsExit(Request r)
    {
        Leave(MyGuild(r.Account), r.Account);
        return null;
    }

    /// <summary>corps_get_message_data: "1".. (oldest first) → create_date, corps_message, nickname.</summary>
    JObject MessageBoard(Guild g)
    {
        var list = new JObject();
        int n = 1;
        foreach (GuildMessage m in g.Messages)
        {
            Account from = Accounts.Values.FirstOrDefault(x => x.Uid == m.Uid);
            list[(n++).ToString()] = new JObject
            {
                ["create_date"] = m.At,
                ["corps_message"] = m.Text,
                ["nickname"] = from != null ? Nickname(from) : new JObject { ["str"] = "", ["is_default"] = true },
            };
        }
        return new JObject { ["corps_get_message_data"] = list };
    }

    /// <summary>Body message (not blank, at most 135 UTF-8 bytes): adds it to the board (the last 50 are kept).</summary>
    JObject CorpsSendMessage(Request r)
    {
        Guild g = MyGuild(r.Account);
        string text = (string)Arg(r, "message") ?? "";
        if (text.Trim().Length == 0)
            throw new ApiError(GuildMessageEmpty, "empty message");
        if (Utf8Bytes(text) > GuildMessageMaxBytes)
            throw new ApiError(GuildTextTooLong, "text too long");
        g.Messages.Add(new GuildMessage { Uid = r.Account.Uid, Text = text, At = Now() });
        if (g.Messages.Count > GuildMessagesKept)
            g.Messages.RemoveAt(0);
        return null;
    }

    /// <summary>The island: buildings (level, exp), the player's investments today, and whether the guild's treasure is there and already received today.</summary>
    JObject CorpsBuildingList(Request r)
    {
        Guild g = MyGuild(r.Account);
        var buildings = new JObject();
        foreach (var (name, b) in g.Buildings)
            buildings[name] = new JObject { ["level"] = b.Level, ["exp"] = b.Exp };
        return new JObject
        {
            ["corps_treasure_visible"] = g.Castles.Count > 0,
            ["corps_treasure_received_today"] = m_TreasureDay.TryGetValue(r.Account.Uid, out string day) && day == Today(),
            ["corps_building_fund_times_today"] = BuildingFunds.TryGetValue(r.Account.Uid, out var fund) && fund.Day == Today() ? fund.Times : 0,
            ["corps_building_list"] = buildings,
        };
    }

    /// <summary>
    /// Body reward_key "guild_treasure": once a day, for members of a guild that holds a castle,
    /// the rewards of data/events.json system_rewards.guild_treasure are added → reward_list.
    /// </summary>
    JObject ReceiveSystemReward(Request r)
    {
        Account a = r.Account;
        string key = (string)NeedArg(r, "reward_key");
        if (key != "guild_treasure" || Data.Events["system_rewards"]?[key] is not JArray rewards)
            throw new ApiError(BadRequest, "unknown reward_key");
        Guild g = MyGuild(a);
        if (g.Castles.Count == 0)
            throw new ApiError(TreasureNone, "no guild treasure");
        if (m_TreasureDay.TryGetValue(a.Uid, out string day) && day == Today())
            throw new ApiError(TreasureReceived, "already received today");
        m_TreasureDay[a.Uid] = Today();

        return new JObject { ["reward_list"] = GiveRewards(a, rewards) };
    }

    /// <summary>
    /// Body building_id: the player invests in a building of the island for GuildFundCost quartz
    /// for each investment made before it today. The building gains GuildFundExp exp and goes up a
    /// level for each 30 + 60 × level² exp, up to guild_building_lv → receive_list: the rewards of
    /// data/events.json system_rewards.guild_building_fund, added.
    /// </summary>
    JObject CorpsBuildingFund(Request r)
    {
        Account a = r.Account;
        if (!MyGuild(a).Buildings.TryGetValue((string)NeedArg(r, "building_id"), out GuildBuilding b))
            throw new ApiError(BadRequest, "unknown building");
        int times = BuildingFunds.TryGetValue(a.Uid, out var fund) && fund.Day == Today() ? fund.Times : 0;
        if (Currency(a, "quartz") < times * GuildFundCost)
            throw new ApiError(QuartzShort, "not enough quartz");
        a.Currencies["quartz"] = Currency(a, "quartz") - times * GuildFundCost;
        BuildingFunds[a.Uid] = (Today(), times + 1);
        b.Exp += GuildFundExp;
        while (b.Level < Setting("guild_building_lv", 10) && b.Exp >= 30 + 60 * b.Level * b.Level)
        {
            b.Exp -= 30 + 60 * b.Level * b.Level;
            b.Level++;
        }
        return new JObject { ["receive_list"] = GiveRewards(a, (JArray)Data.Events["system_rewards"]["guild_building_fund"]) };
    }

    /// <summary>
    /// stage, corps_war_apply_status (0 may sign up, 1 signed up, 2 may not: the sign-up is over
    /// or the player is no officer), is_read_war_report, corps_city_list: guild_castle_data key →
    /// button_status (0 none, 1 open for sign-up, 2 signed up).
    /// </summary>
    JObject CorpsWarCityList(Request r)
    {
        Account a = r.Account;
        Guild g = MyGuild(a);
        bool open = WarStage == WarStageSignUp;
        var cities = new JObject();
        foreach (var city in Data.Table("guild_castle_data").Properties())
            cities[city.Name] = new JObject { ["button_status"] = g.WarRegistered ? 2 : open ? 1 : 0 };
        return new JObject
        {
            ["stage"] = WarStage,
            ["corps_war_apply_status"] = g.WarRegistered ? 1 : open && g.Members[a.Uid] <= 2 ? 0 : 2,
            ["is_read_war_report"] = m_WarReportRead.Contains(a.Uid),
            ["corps_city_list"] = cities,
        };
    }

    /// <summary>Officers, during the sign-up: signs the guild up for the war (StartWar).</summary>
    JObject CorpsWarRegister(Request r)
    {
        Guild g = MyGuild(r.Account, 2);
        if (WarStage != WarStageSignUp)
            throw new ApiError(WarSignUpClosed, "sign-up closed");
        g.WarRegistered = true;
        StartWar(g);
        return null;
    }

    /// <summary>is_data: the guild has reports of that side from the last war; the player has now read them.</summary>
    JObject WarResult(Account a, Func<Guild, List<JObject>> reports)
    {
        Guild g = MyGuild(a);
        m_WarReportRead.Add(a.Uid);
        return new JObject { ["is_data"] = reports(g).Count > 0 };
    }
}
