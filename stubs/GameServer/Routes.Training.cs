// Stand-in for the game server's training and bond routes: attribute training paid with soul mine, gifts that raise a unit's bond.
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed partial class Server
{
    /// <summary>Reply error codes of these routes (error_code_data rows, shown as hints).</summary>
    public const int NotEnoughItems = 1111;
    public const int LevelAtMax = 1112;

    /// <summary>The item that pays for training (the client's CONST.SOUL_MINE_ITME_KEY).</summary>
    const string SoulMineItem = "practice_item_1";

    /// <summary>ENUM.StatType names by number, up to the stats that count for power (power_table_data).</summary>
    static readonly string[] StatNames = { "none", "p_atk", "m_atk", "hp", "p_def", "m_def" };

    void RegisterTrainingRoutes()
    {
        Player("player/practice_lv_up", PracticeLvUp);
        Player("player/unit_intimacy_up", UnitIntimacyUp);
        Player("player/unit_intimacy_batch_up", UnitIntimacyBatchUp);
    }

    Unit OwnedUnit(Account a, string unitId) =>
        a.Units.TryGetValue(unitId, out var u) ? u : throw new ApiError(BadRequest, "unit not owned");

    int ItemCount(Account a, string item) => a.Items.TryGetValue(item, out int n) ? n : 0;

    /// <summary>
    /// Body unit_id, practice_type (a stat type of the unit's practice_data row): one level up to
    /// practice_level_max, paid (level + 1) * lingling_consumption soul mine.
    /// </summary>
    JObject PracticeLvUp(Request r)
    {
        Account a = r.Account;
        string unitId = (string)NeedArg(r, "unit_id");
        string type = (string)NeedArg(r, "practice_type");
        OwnedUnit(a, unitId);
        JToken row = Data.Row("practice_data", unitId)?["value_type"]?[type] ?? throw new ApiError(BadRequest, "no such practice type");
        if (!a.Practice.TryGetValue(unitId, out var levels))
            a.Practice[unitId] = levels = new Dictionary<string, int>();
        levels.TryGetValue(type, out int lv);
        if (lv >= Setting("practice_level_max", 0))
            throw new ApiError(LevelAtMax, "practice level at max");
        int cost = (lv + 1) * (int)row["lingling_consumption"];
        if (ItemCount(a, SoulMineItem) < cost)
            throw new ApiError(NotEnoughItems, "not enough soul mine");
        a.Items[SoulMineItem] -= cost;
        levels[type] = lv + 1;
        return null;
    }

    /// <summary>Body unit_id, gift_index (0.. of the unit's char_intimacy_data material_list): one gift.</summary>
    JObject UnitIntimacyUp(Request r)
    {
        var gifts = new int[3];
        int index = (int)NeedArg(r, "gift_index");
        if (index < 0 || index >= gifts.Length)
            throw new ApiError(BadRequest, "bad gift_index");
        gifts[index] = 1;
        return GiveGifts(r.Account, (string)NeedArg(r, "unit_id"), gifts);
    }

    /// <summary>Body unit_id, gift_nums (how many of each material_list gift).</summary>
    JObject UnitIntimacyBatchUp(Request r) =>
        GiveGifts(r.Account, (string)NeedArg(r, "unit_id"), NeedArg(r, "gift_nums").ToObject<int[]>());

    /// <summary>
    /// Takes the gifts and adds their item_data exp to the unit's bond; each level needs the next
    /// intimacy_lv_data row's exp times the unit's talent factor (talent 11 → 1 ... 14 → 4), up to
    /// role_level_max, where the exp left is dropped. Replies favorite_lv, favorite_exp.
    /// </summary>
    JObject GiveGifts(Account a, string unitId, int[] nums)
    {
        Unit u = OwnedUnit(a, unitId);
        JArray materials = Data.Row("char_intimacy_data", unitId)?["material_list"] as JArray ?? throw new ApiError(BadRequest, "unit has no gifts");
        if (nums.Length > materials.Count || nums.Any(n => n < 0))
            throw new ApiError(BadRequest, "bad gift_nums");
        int max = Setting("role_level_max", 0);
        if (nums.Any(n => n > 0) && u.FavoriteLv >= max)
            throw new ApiError(LevelAtMax, "bond level at max");
        for (int i = 0; i < nums.Length; i++)
            if (ItemCount(a, (string)materials[i]) < nums[i])
                throw new ApiError(NotEnoughItems, "not enough " + materials[i]);

        int exp = u.FavoriteExp;
        for (int i = 0; i < nums.Length; i++)
        {
            if (nums[i] == 0)
                continue;
            a.Items[(string)materials[i]] -= nums[i];
            exp += nums[i] * ((int?)Data.Row("item_data", (string)materials[i])?["exp"] ?? 0);
        }
        int factor = ((int?)Data.Row("character_data", unitId)?["talent"] ?? 11) - 10;
        while (u.FavoriteLv < max)
        {
            int need = (int)Data.Row("intimacy_lv_data", (u.FavoriteLv + 1).ToString())["exp"] * factor;
            if (exp < need)
                break;
            exp -= need;
            u.FavoriteLv++;
        }
        u.FavoriteExp = u.FavoriteLv >= max ? 0 : exp;
        return new JObject { ["favorite_lv"] = u.FavoriteLv, ["favorite_exp"] = u.FavoriteExp };
    }

    /// <summary>
    /// The stats a unit gained by training (level times practice_data lv_value_addition) and bond
    /// (bond level times its role_ambiguous_value_data value), by stat name, as the client's
    /// CharacterStatManager adds them.
    /// </summary>
    Dictionary<string, float> TrainingBonus(Account a, string unitId, Unit u)
    {
        var bonus = new Dictionary<string, float>();
        void Add(string type, float value)
        {
            if (int.TryParse(type, out int n) && n > 0 && n < StatNames.Length)
                bonus[StatNames[n]] = (bonus.TryGetValue(StatNames[n], out float v) ? v : 0f) + value;
        }
        if (a.Practice.TryGetValue(unitId, out var levels) && Data.Row("practice_data", unitId)?["value_type"] is JObject types)
            foreach (var (type, lv) in levels)
                if (types[type] != null)
                    Add(type, lv * (float)types[type]["lv_value_addition"]);
        if (u.FavoriteLv > 0 && Data.Row("role_ambiguous_value_data", unitId)?["value_type"] is JObject bond)
            foreach (var p in bond.Properties())
                Add(p.Name, u.FavoriteLv * (float)p.Value);
        return bonus;
    }
}
