// Stand-in for the game server's cave routes: today's floor, time-limited strong enemies and the daily sweep of the cleared floors.
using Newtonsoft.Json.Linq;

namespace GameServer;

/// <summary>A strong enemy that came to the player's cave: until when it stays and how many fights are left.</summary>
public sealed class StrongEnemy
{
    /// <summary>Unix seconds.</summary>
    public long ExpiredAt;
    public int FightsLeft;
}

public sealed partial class Server
{
    /// <summary>Reply error codes of the cave routes (error_code_data rows, shown as hints).</summary>
    public const int StrongEnemyGone = 2101;
    public const int NothingToSweep = 2102;

    /// <summary>Strong enemies are the cave stages numbered above this ("cave_1001"); the client counts their wins as finished.</summary>
    const int StrongEnemyStageMin = 1000;
    /// <summary>Chance in percent that a finished floor brings a strong enemy, how long it stays and its fights.</summary>
    const int StrongEnemyRate = 30;
    const int StrongEnemySeconds = 24 * 3600;
    const int StrongEnemyFights = 3;

    /// <summary>Strong enemies by uid → stage number ("1001") → enemy.</summary>
    public Dictionary<string, Dictionary<string, StrongEnemy>> CaveEnemies { get; } = new Dictionary<string, Dictionary<string, StrongEnemy>>();
    /// <summary>Uid → day (yyyy-MM-dd) of the last sweep.</summary>
    readonly Dictionary<string, string> m_CaveSweepDay = new Dictionary<string, string>();
    readonly Random m_CaveRandom = new Random();

    void RegisterCaveRoutes()
    {
        Player("cave/current", r => CaveCurrent(r.Account));
        Player("cave/special_fight_start", CaveSpecialFightStart);
        Player("cave/sweep", CaveSweep);
    }

    /// <summary>The account's strong enemies, without those whose time is up or whose fights are used.</summary>
    Dictionary<string, StrongEnemy> EnemiesOf(Account a)
    {
        if (!CaveEnemies.TryGetValue(a.Uid, out var enemies))
            CaveEnemies[a.Uid] = enemies = new Dictionary<string, StrongEnemy>();
        foreach (var gone in enemies.Where(e => e.Value.ExpiredAt <= Now() || e.Value.FightsLeft <= 0).ToList())
            enemies.Remove(gone.Key);
        return enemies;
    }

    /// <summary>today_floor, enemy_list: stage number → expired_at (unix seconds), last_fight_count.</summary>
    JObject CaveCurrent(Account a)
    {
        var list = new JObject();
        foreach (var (stage, e) in EnemiesOf(a))
            list[stage] = new JObject { ["expired_at"] = e.ExpiredAt, ["last_fight_count"] = e.FightsLeft };
        return new JObject { ["today_floor"] = a.CaveFloor, ["enemy_list"] = list };
    }

    /// <summary>Body stage (the strong enemy's number): takes one of its fights and enters stage "cave_&lt;stage&gt;"; gone or fought out → 2101.</summary>
    JObject CaveSpecialFightStart(Request r)
    {
        Account a = r.Account;
        string stage = ((int)NeedArg(r, "stage")).ToString();
        if (!EnemiesOf(a).TryGetValue(stage, out StrongEnemy e))
            throw new ApiError(StrongEnemyGone, "no such strong enemy now");
        if (Data.Row("stage_data", "cave_" + stage) == null)
            throw new ApiError(BadRequest, "unknown stage cave_" + stage);
        e.FightsLeft--;
        a.EnteredStage = "cave_" + stage;
        return null;
    }

    /// <summary>
    /// The end of a strong-enemy fight (cave/fight_end when the entered stage is one): a win drives
    /// the enemy away. False when the entered stage is no strong enemy.
    /// </summary>
    bool EndStrongEnemyFight(Account a, bool finished)
    {
        string stage = a.EnteredStage?.Replace("cave_", "");
        if (!int.TryParse(stage, out int number) || number <= StrongEnemyStageMin)
            return false;
        if (finished)
            EnemiesOf(a).Remove(stage);
        return true;
    }

    /// <summary>After a finished floor: by chance, one strong enemy of stage_data that is not in the cave yet comes.</summary>
    void AddStrongEnemy(Account a)
    {
        var enemies = EnemiesOf(a);
        string[] pool = Data.Table("stage_data").Properties()
            .Select(p => p.Name.StartsWith("cave_") && int.TryParse(p.Name.Substring(5), out int n) && n > StrongEnemyStageMin ? p.Name.Substring(5) : null)
            .Where(s => s != null && !enemies.ContainsKey(s)).ToArray();
        if (pool.Length == 0 || m_CaveRandom.Next(100) >= StrongEnemyRate)
            return;
        enemies[pool[m_CaveRandom.Next(pool.Length)]] = new StrongEnemy { ExpiredAt = Now() + StrongEnemySeconds, FightsLeft = StrongEnemyFights };
    }

    /// <summary>
    /// Once a day, the floors below today's floor are cleared again: each gives the rewards of
    /// giftbox_reward_data "cave_reward_&lt;floor&gt;" and one drawn from "cave_reward_&lt;floor&gt;_1"
    /// → receive_list: floor → reward_list (reward_id, quantity, reward_type). No floor or swept
    /// today → 2102.
    /// </summary>
    JObject CaveSweep(Request r)
    {
        Account a = r.Account;
        if (a.CaveFloor <= 1 || (m_CaveSweepDay.TryGetValue(a.Uid, out string day) && day == Today()))
            throw new ApiError(NothingToSweep, "nothing to sweep");
        m_CaveSweepDay[a.Uid] = Today();
        var receive = new JObject();
        for (int floor = 1; floor < a.CaveFloor; floor++)
        {
            var rewards = new JArray();
            foreach (JToken reward in Data.Row("giftbox_reward_data", "cave_reward_" + floor)?["reward_list"] ?? new JArray())
                rewards.Add(AddCaveReward(a, reward));
            if (Data.Row("giftbox_reward_data", "cave_reward_" + floor + "_1")?["reward_list"] is JArray random && random.Count > 0)
                rewards.Add(AddCaveReward(a, random[m_CaveRandom.Next(random.Count)]));
            receive[floor.ToString()] = new JObject { ["reward_list"] = rewards };
        }
        return new JObject { ["receive_list"] = receive };
    }

    /// <summary>Adds one giftbox reward line (type 3 a currency by its ENUM.Currency number, else an item) → the reply's reward line.</summary>
    JObject AddCaveReward(Account a, JToken reward)
    {
        int type = (int)reward["type"];
        string id = (string)reward["item_id"];
        int count = (int)reward["count"];
        AddReward(a, id, count, type);
        return new JObject { ["reward_id"] = id, ["quantity"] = count, ["reward_type"] = type };
    }
}
