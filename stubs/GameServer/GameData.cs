// Stand-in for the game server's data store: master tables, translation table and starting state from data/.
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed class GameData
{
    /// <summary>
    /// Which download group (master_data_&lt;group&gt;) serves which master table. The client does
    /// not say; this is the one place that decides. Every ENUM.MasterData member is listed; a table
    /// is served only when data/master/&lt;table&gt;.json exists.
    /// </summary>
    public static readonly Dictionary<string, string[]> Groups = new Dictionary<string, string[]>
    {
        ["sometimes"] = new[] {
            "item_data", "equip_rarity_data", "equip_quality_data", "equip_level_data", "equip_data",
            "soul_elc_data", "soul_star_data", "soul_quench_data", "soul_weapon_data", "soul_weapon_number_data",
            "soul_number_data", "m_creature_data", "guild_castle_data",
        },
        ["month"] = new[] {
            "vip_pack_data", "vip_info_data", "vip_data", "shop_discount_data", "money_charge_data",
            "energy_charge_data", "pk_reward_data",
        },
        ["daily"] = new[] {
            "stage_data", "stage_drop_data", "area_data", "area_box_data", "star_box_data", "enemy_group_data",
            "stage_type_data", "mission_data", "daily_reward_data", "cmn_reward_data", "event_data", "story_data",
            "story_script_data", "map_reward_data",
        },
        ["idle"] = new[] {
            "explore_data", "explore_level_data", "explore_timereward_data", "cave_data", "cave_buff_data",
            "giftbox_reward_data", "guardian_data", "guardian_lv_data",
        },
        ["char"] = new[] {
            "character_data", "char_intimacy_data", "char_info_data", "char_skill_data", "char_equip_data",
            "skill_data", "effect_data", "fate_data", "char_fate_data", "role_ambiguous_value_data",
            "char_voice_info_data", "intimacy_lv_data", "char_rarity_data", "char_quality_data", "char_level_data",
            "skill_level_data", "status_data", "attributes_data", "power_table_data", "skill_power_table_data",
            "practice_data", "practice_star_data", "quality_disp_data", "gacha_charpos_data",
        },
        ["seldom"] = new[] {
            "error_code_data", "game_settings_table_data", "user_level_data", "ui_activate_data", "formula_table_data",
        },
    };

    /// <summary>Master tables by ENUM.MasterData name, as read from data/master/.</summary>
    public Dictionary<string, JToken> Tables { get; } = new Dictionary<string, JToken>();
    /// <summary>Translation id → text (data/trans.json).</summary>
    public JObject Trans { get; }
    /// <summary>Server settings (data/server.json): ab_version, servers (id → name id), system_guard.</summary>
    public JObject Settings { get; }
    /// <summary>A new character's state (data/player_start.json), in Account's JSON names.</summary>
    public JObject PlayerStart { get; }
    /// <summary>Server-side event and offer settings (data/events.json): first purchase, limited offers, seven-day, push times, banners.</summary>
    public JObject Events { get; }
    /// <summary>Gacha machines with their draws and reward pools (data/gacha.json).</summary>
    public JObject Gacha { get; }

    public GameData(string dir)
    {
        var known = Groups.Values.SelectMany(t => t).ToHashSet();
        foreach (string file in Directory.GetFiles(Path.Combine(dir, "master"), "*.json"))
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (!known.Contains(name))
                throw new InvalidDataException($"{file}: not a table of any group (GameData.Groups)");
            Tables[name] = JToken.Parse(File.ReadAllText(file));
        }
        Trans = JObject.Parse(File.ReadAllText(Path.Combine(dir, "trans.json")));
        Settings = JObject.Parse(File.ReadAllText(Path.Combine(dir, "server.json")));
        PlayerStart = JObject.Parse(File.ReadAllText(Path.Combine(dir, "player_start.json")));
        Events = JObject.Parse(File.ReadAllText(Path.Combine(dir, "events.json")));
        Gacha = JObject.Parse(File.ReadAllText(Path.Combine(dir, "gacha.json")));
    }

    /// <summary>A dictionary-shaped master table (id → row); empty when the table has no file.</summary>
    public JObject Table(string name) => Tables.TryGetValue(name, out var t) && t is JObject o ? o : new JObject();

    /// <summary>One row of a dictionary-shaped master table, or null.</summary>
    public JObject Row(string table, string id) => Table(table)[id] as JObject;

    /// <summary>The tables of one group, one key per table, as master_data_&lt;group&gt; serves them.</summary>
    public JObject GroupTables(string group)
    {
        var result = new JObject();
        foreach (string table in Groups[group])
            if (Tables.TryGetValue(table, out var json))
                result[table] = json.DeepClone();
        return result;
    }

    /// <summary>The fields of the trans_data reply (APIClass.Trans_Data).</summary>
    public JObject TransFields() => new JObject { ["trans_data"] = Trans.DeepClone() };

    /// <summary>A short hash of the data (the version the client compares).</summary>
    public static string Hash(JObject data)
    {
        byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(data.ToString(Formatting.None)));
        return Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
    }
}
