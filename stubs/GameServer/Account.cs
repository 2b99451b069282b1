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

    /// <summary>False once the player has chosen a name.</summary>
    [JsonProperty("nickname_is_default")] public bool NicknameIsDefault;
    /// <summary>Free renames left.</summary>
    [JsonProperty("nickname_free")] public int NicknameFree;
    [JsonProperty("signature")] public string Signature = "";
    [JsonProperty("guild_name")] public string GuildName = "";
    [JsonProperty("skill_point")] public int SkillPoint;
    /// <summary>Unlocked guardians: guardian id (guardian_data key) → level.</summary>
    [JsonProperty("guardians")] public Dictionary<string, int> Guardians = new Dictionary<string, int>();
    /// <summary>Mails by id.</summary>
    [JsonProperty("mails")] public Dictionary<string, Mail> Mails = new Dictionary<string, Mail>();

    /// <summary>Unix seconds from which AP regenerates (the last point's due time); 0 = not yet set.</summary>
    public long ApAt;
    /// <summary>Stage progress by stage id (stage_data key).</summary>
    public Dictionary<string, StageProgress> Stages = new Dictionary<string, StageProgress>();
    /// <summary>The stage of the battle the player went into (player/enter_stage), until its result is in; null = none.</summary>
    public string EnteredStage;
    /// <summary>Today's cave floor (cave_data key); cave/fight_end moves it on when the floor is finished.</summary>
    public int CaveFloor = 1;
    /// <summary>Unit ids out exploring (explore/get_explore_list); nothing among the files starts an exploration.</summary>
    public List<string> Exploring = new List<string>();
    /// <summary>Arena challenges won and lost (player/ranking_realtime_challengeresult).</summary>
    public int ArenaWins;
    public int ArenaLosses;
    /// <summary>Finished story checkpoints → unix seconds when recorded.</summary>
    public Dictionary<string, long> Story = new Dictionary<string, long>();
    /// <summary>Training levels: unit id → stat type → level.</summary>
    public Dictionary<string, Dictionary<string, int>> Practice = new Dictionary<string, Dictionary<string, int>>();
    /// <summary>Treasure box keys already received.</summary>
    public List<string> Treasures = new List<string>();
    /// <summary>Collection (illustration) rewards already received.</summary>
    public List<string> CollectRewards = new List<string>();
    /// <summary>Claimed missions: mission id → the day (yyyy-MM-dd) it was claimed.</summary>
    public Dictionary<string, string> MissionsClaimed = new Dictionary<string, string>();
    /// <summary>What was done, counted per day: day (yyyy-MM-dd) → kind (login, gacha_draw, battle) → count.</summary>
    public Dictionary<string, Dictionary<string, int>> Done = new Dictionary<string, Dictionary<string, int>>();
    /// <summary>First-purchase offer: 0 not bought, 1 bought, 2 reward received.</summary>
    public int FirstTransactionStatus;
    /// <summary>Second first-purchase offer: 0 not bought, 1 bought.</summary>
    public int Firstv2Status;
    /// <summary>Day (yyyy-MM-dd) of the last daily sign-in reward; null = never.</summary>
    public string LastSignInDay;
    /// <summary>Unix seconds until which the mystic shop is open; 0 = none.</summary>
    public long ShopMysticExpiredAt;
    /// <summary>Local notifications wanted (system/set_setting).</summary>
    public bool Notification = true;
    /// <summary>Friends' uids: their leaders are offered first as stage helpers.</summary>
    [JsonProperty("friends")] public List<string> Friends = new List<string>();
    /// <summary>Helpers taken into a stage: helper uid → the day (yyyy-MM-dd) last taken.</summary>
    public Dictionary<string, string> SupportUsed = new Dictionary<string, string>();
    /// <summary>Friend points earned from helpers on SupportPointDay.</summary>
    public int SupportPoints;
    public string SupportPointDay;
    /// <summary>Values last told to the client (player/me); the next reply pushes what changed since.</summary>
    public Dictionary<string, long> Reported;
}

public sealed class Unit
{
    [JsonProperty("lv")] public int Lv;
    [JsonProperty("star_lv")] public int StarLv = 1;
    [JsonProperty("quality_lv")] public int QualityLv = 1;
    [JsonProperty("favorite_lv")] public int FavoriteLv;
    [JsonProperty("favorite_exp")] public int FavoriteExp;
    /// <summary>Skill levels by skill index; 0 = not learned.</summary>
    [JsonProperty("skill_info")] public int[] SkillInfo = { 1, 0, 0, 0, 0 };
    /// <summary>Six equipment slots, each [level, quality, rarity].</summary>
    [JsonProperty("equip_info")] public int[][] EquipInfo =
    {
        new[] { 1, 1, 1 }, new[] { 1, 1, 1 }, new[] { 1, 1, 1 },
        new[] { 1, 1, 1 }, new[] { 1, 1, 1 }, new[] { 1, 1, 1 },
    };
}

public sealed class StageProgress
{
    public bool IsFinished;
    /// <summary>Best stars (0..3).</summary>
    public int Star;
    public int SweepCount;
    public int ChargeSweepCount;
    /// <summary>The day (yyyy-MM-dd) SweepCount and ChargeSweepCount count for.</summary>
    public string SweepDay;
}

public sealed class Mail
{
    [JsonProperty("title")] public string Title;
    [JsonProperty("content")] public string Content;
    /// <summary>0 unread, 1 read.</summary>
    [JsonProperty("state")] public int State;
    /// <summary>Unix seconds; 0 in player_start.json means "when the character was made".</summary>
    [JsonProperty("created_at")] public long CreatedAt;
}
