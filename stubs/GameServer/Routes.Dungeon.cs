// Stand-in for the game server's daily dungeon routes: difficulties and today's attempts, starting a fight, sweeping; the units out exploring.
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed partial class Server
{
    /// <summary>Reply error codes of the dungeon routes (error_code_data rows, shown as hints).</summary>
    public const int NoDungeonAttempts = 1951;
    public const int DungeonLocked = 1952;
    public const int DungeonNotCleared = 1953;

    void RegisterDungeonRoutes()
    {
        Player("dungeon/list", DungeonList);
        Player("dungeon/fight_start", DungeonFightStart);
        Player("dungeon/sweep", DungeonSweep);
        Player("explore/get_explore_list", r => new JObject { ["unit_id_list"] = new JArray(r.Account.Exploring) });
    }

    /// <summary>
    /// The stage ids of a dungeon type (1 coin, 2 exp, 3 challenge = StageType 6, 7, 8), in
    /// stage_data order: the first is difficulty 1.
    /// </summary>
    List<string> DungeonStages(int dungeonType)
    {
        if (dungeonType < 1 || dungeonType > DungeonStageTypes.Length)
            throw new ApiError(BadRequest, "unknown dungeon type " + dungeonType);
        return Data.Table("stage_data").Properties()
            .Where(p => (int?)p.Value["type"] == DungeonStageTypes[dungeonType - 1])
            .Select(p => p.Name).ToList();
    }

    /// <summary>Body dungeon_type, difficulty: that difficulty's stage id.</summary>
    string DungeonStage(Request r)
    {
        List<string> stages = DungeonStages((int)NeedArg(r, "dungeon_type"));
        int difficulty = (int)NeedArg(r, "difficulty");
        if (difficulty < 1 || difficulty > stages.Count)
            throw new ApiError(BadRequest, "unknown difficulty " + difficulty);
        return stages[difficulty - 1];
    }

    /// <summary>Fights a day: the coin dungeon's from the VIP level's vip_data row, the others' from the game settings.</summary>
    int DungeonMaxCount(Account a, int dungeonType) => dungeonType == 1
        ? (int?)Data.Row("vip_data", a.VipLevel.ToString())?["gold_stage_count"] ?? 0
        : Setting("challenge_count", 0);

    /// <summary>Fights and sweeps of a dungeon type left today (Account.Done counts them per day).</summary>
    int DungeonCountLeft(Account a, int dungeonType)
    {
        int used = a.Done.TryGetValue(Today(), out var today) ? today.GetValueOrDefault("dungeon_" + dungeonType) : 0;
        return Math.Max(0, DungeonMaxCount(a, dungeonType) - used);
    }

    /// <summary>Takes one of today's attempts, refused with NoDungeonAttempts when none are left.</summary>
    void UseDungeonAttempt(Account a, int dungeonType)
    {
        if (DungeonCountLeft(a, dungeonType) <= 0)
            throw new ApiError(NoDungeonAttempts, "no dungeon attempts left today");
        RecordDone(a, "dungeon_" + dungeonType);
    }

    /// <summary>
    /// Body dungeon_type. Reply today_last_fight_count and stage_list: difficulty ("1".."n") →
    /// stage_id, state (0 locked until the stages of its conditions.stage_clear are finished,
    /// 1 open, 2 cleared), got_star, enemy_group (its first ene_group), boss_tag_img (its boss_img).
    /// </summary>
    JObject DungeonList(Request r)
    {
        Account a = r.Account;
        int type = (int)NeedArg(r, "dungeon_type");
        var list = new JObject();
        List<string> stages = DungeonStages(type);
        for (int i = 0; i < stages.Count; i++)
        {
            JObject row = Data.Row("stage_data", stages[i]);
            a.Stages.TryGetValue(stages[i], out var p);
            list[(i + 1).ToString()] = new JObject
            {
                ["stage_id"] = stages[i],
                ["state"] = p != null && p.IsFinished ? 2 : StageOpen(a, row) ? 1 : 0,
                ["got_star"] = p?.Star ?? 0,
                ["enemy_group"] = (string)row["ene_group"]?[0] ?? "",
                ["boss_tag_img"] = (string)row["boss_img"] ?? "",
            };
        }
        return new JObject { ["today_last_fight_count"] = DungeonCountLeft(a, type), ["stage_list"] = list };
    }

    /// <summary>
    /// Body dungeon_type, difficulty. The difficulty must be open; one of today's attempts is taken
    /// and its stage is remembered for dungeon/fight_victory.
    /// </summary>
    JObject DungeonFightStart(Request r)
    {
        Account a = r.Account;
        string id = DungeonStage(r);
        if (!StageOpen(a, Data.Row("stage_data", id)))
            throw new ApiError(DungeonLocked, "dungeon difficulty locked: " + id);
        UseDungeonAttempt(a, (int)r.Body["dungeon_type"]);
        a.EnteredStage = id;
        return null;
    }

    /// <summary>
    /// Body dungeon_type, difficulty. Only a cleared difficulty; one of today's attempts is taken
    /// and the stage's gold and exp are added. Reply dungeon_loot (reward_type 3 gold with the
    /// Currency number as reward_id, 4 exp) and bonus_loot (none).
    /// </summary>
    JObject DungeonSweep(Request r)
    {
        Account a = r.Account;
        string id = DungeonStage(r);
        if (!(a.Stages.TryGetValue(id, out var p) && p.IsFinished))
            throw new ApiError(DungeonNotCleared, "dungeon difficulty not cleared: " + id);
        UseDungeonAttempt(a, (int)r.Body["dungeon_type"]);

        JObject row = Data.Row("stage_data", id);
        int gold = (int?)row["gold"] ?? 0, exp = (int?)row["exp"] ?? 0;
        var loot = new JArray();
        if (gold > 0)
            loot.Add(new JObject { ["reward_type"] = 3, ["quantity"] = gold, ["reward_id"] = PushedCurrencies["gold"].ToString() });
        if (exp > 0)
            loot.Add(new JObject { ["reward_type"] = 4, ["quantity"] = exp, ["reward_id"] = "exp" });
        a.Currencies["gold"] = Currency(a, "gold") + gold;
        AddExp(a, exp);
        return new JObject { ["dungeon_loot"] = loot, ["bonus_loot"] = new JArray() };
    }
}
