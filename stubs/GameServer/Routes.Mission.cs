// Stand-in for the game server's mission routes: progress from what the player has done, claiming one or all rewards.
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed partial class Server
{
    /// <summary>The mission is not finished, or its reward was already received.</summary>
    public const int MissionNotClaimable = 1801;

    /// <summary>Counted kinds of things done (Account.Done); other routes record them with RecordDone.</summary>
    public const string DoneLogin = "login";
    public const string DoneGachaDraw = "gacha_draw";
    public const string DoneBattle = "battle";

    void RegisterMissionRoutes()
    {
        Player("mission/complete", MissionComplete);
        Player("mission/daily_claim_all", r => ClaimAll(r.Account, "1"));
        Player("mission/achievement_claim_all", r => ClaimAll(r.Account, "2"));
    }

    /// <summary>Counts count more of kind (DoneLogin, DoneGachaDraw, DoneBattle) done today.</summary>
    public static void RecordDone(Account a, string kind, int count = 1)
    {
        if (!a.Done.TryGetValue(Today(), out var today))
            a.Done[Today()] = today = new Dictionary<string, int>();
        today[kind] = today.GetValueOrDefault(kind) + count;
    }

    /// <summary>
    /// Progress of a mission_data row: condition_type login / gacha_draw / battle counts what was
    /// done today for daily missions (refresh_type 1) and in all for the others; player_level is
    /// the level; stage_clear is 1 once condition_stage is finished.
    /// </summary>
    static int MissionProgress(Account a, JObject row)
    {
        string kind = (string)row["condition_type"];
        switch (kind)
        {
            case "player_level":
                return a.Level;
            case "stage_clear":
                return a.Stages.TryGetValue((string)row["condition_stage"] ?? "", out var p) && p.IsFinished ? 1 : 0;
            default:
                if ((int)row["refresh_type"] == 1)
                    return a.Done.TryGetValue(Today(), out var today) ? today.GetValueOrDefault(kind) : 0;
                return a.Done.Values.Sum(day => day.GetValueOrDefault(kind));
        }
    }

    /// <summary>Claimed and not yet reset: daily missions count as claimed on the day they were.</summary>
    static bool MissionClaimed(Account a, string id, JObject row) =>
        a.MissionsClaimed.TryGetValue(id, out string day) && ((int)row["refresh_type"] != 1 || day == Today());

    /// <summary>1 finished and unclaimed, 2 in progress, 3 claimed (Mission_List.Mission_State.status).</summary>
    static int MissionStatus(Account a, string id, JObject row) =>
        MissionClaimed(a, id, row) ? 3 : MissionProgress(a, row) >= ((int?)row["count"] ?? 1) ? 1 : 2;

    /// <summary>Body mission_id: receives that finished mission's cmn_reward_data reward.</summary>
    JObject MissionComplete(Request r)
    {
        string id = (string)NeedArg(r, "mission_id");
        JObject row = Data.Row("mission_data", id);
        if (row == null || MissionStatus(r.Account, id, row) != 1)
            throw new ApiError(MissionNotClaimable, "mission not claimable: " + id);
        var received = new JArray();
        ReceiveMission(r.Account, id, row, received);
        return new JObject { ["receive_list"] = received };
    }

    /// <summary>Receives every finished mission of that refresh_type; receive_list holds each reward line.</summary>
    JObject ClaimAll(Account a, string refreshType)
    {
        var received = new JArray();
        foreach (var m in Data.Table("mission_data").Properties())
        {
            var row = (JObject)m.Value;
            if (((int)row["refresh_type"]).ToString() == refreshType && MissionStatus(a, m.Name, row) == 1)
                ReceiveMission(a, m.Name, row, received);
        }
        if (received.Count == 0)
            throw new ApiError(MissionNotClaimable, "no mission to claim");
        return new JObject { ["receive_list"] = received };
    }

    /// <summary>Marks the mission received today and adds its reward lines (type 3 currency by ENUM.Currency number, else item).</summary>
    void ReceiveMission(Account a, string id, JObject row, JArray received)
    {
        a.MissionsClaimed[id] = Today();
        received.Merge(GiveRewards(a, Data.Row("cmn_reward_data", (string)row["reward"])?["reward_list"] ?? new JArray()));
    }
}
