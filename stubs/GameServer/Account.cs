// Stand-in for the game server's player record: one per platform id, made by player/create.
using Newtonsoft.Json;

namespace GameServer;

/// <summary>
/// The player's state. The fields with a JSON name are filled from data/player_start.json at
/// player/create; later routes read and change them.
/// </summary>
public sealed class Account
{
    public string PlatformId;
    /// <summary>The server the character was made on (server_list id).</summary>
    public string ServerId;
    /// <summary>The game uid given to the client in the login reply.</summary>
    public string Uid;
    public string Session;
    /// <summary>Push token from save_token.</summary>
    public string PushToken;
    public long CreatedAt;
    public long LastLoginAt;

    [JsonProperty("nickname")] public string Nickname;
    [JsonProperty("level")] public int Level;
    [JsonProperty("exp")] public int Exp;
    [JsonProperty("vip_level")] public int VipLevel;
    [JsonProperty("ap")] public int Ap;
    [JsonProperty("ap_max")] public int ApMax;
    /// <summary>By ENUM.Currency member name (gold, quartz, honor_gold, ...).</summary>
    [JsonProperty("currencies")] public Dictionary<string, int> Currencies = new Dictionary<string, int>();
    /// <summary>Owned units by unit id (character_data key).</summary>
    [JsonProperty("units")] public Dictionary<string, Unit> Units = new Dictionary<string, Unit>();
    [JsonProperty("leader_unit")] public int LeaderUnit;
    /// <summary>Item id → count.</summary>
    [JsonProperty("items")] public Dictionary<string, int> Items = new Dictionary<string, int>();
    /// <summary>Party id ("1".."6") → 5 unit ids, 0 = empty.</summary>
    [JsonProperty("party")] public Dictionary<string, int[]> Party = new Dictionary<string, int[]>();
    [JsonProperty("use_party")] public int UseParty;
}

public sealed class Unit
{
    [JsonProperty("lv")] public int Lv;
}
