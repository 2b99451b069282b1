// Stand-in for the game server's battle routes: entering a stage (AP cost) and the results of stage, dungeon, cave and arena battles.
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed partial class Server
{
    /// <summary>Reply error code when the stage costs more AP than the player has (error_code_data row, shown as a hint).</summary>
    public const int NotEnoughAp = 1205;

    /// <summary>StageType of the prologue battle: the stage a victory is for when none was entered.</summary>
    const int PrologueStageType = 11;
    const int EliteStageType = 2;
    /// <summary>StageType Coin, Exp and Challenge: the daily dungeons.</summary>
    static readonly int[] DungeonStageTypes = { 6, 7, 8 };

    void RegisterBattleRoutes()
    {
        Player("player/enter_stage", EnterStage);
        Player("player/stage_victory", StageVictory);
        Player("dungeon/fight_victory", DungeonFightVictory);
        Player("cave/fight_end", CaveFightEnd);
        Player("player/ranking_realtime_challengeresult", RankingChallengeResult);
    }

    /// <summary>
    /// Body stage_id, party_id, support_uid ("0" = no helper). The stage must be open (StageLocked),
    /// the party saved and an elite stage not played EliteSweepMax times today; the helper is taken
    /// (Routes.Stage); its ap_cost is taken (refused with NotEnoughAp when short) and the stage is
    /// remembered for the result. Reply support_unit_data.unit_id: the helper's leader unit, "" for none.
    /// </summary>
    JObject EnterStage(Request r)
    {
        Account a = r.Account;
        string id = (string)NeedArg(r, "stage_id");
        JObject row = Data.Row("stage_data", id);
        if (row == null || !StageOpen(a, row) || a.Level < ((int?)row["conditions"]?["user_lv"] ?? 0))
            throw new ApiError(StageLocked, "stage not open: " + id);
        int party = (int)NeedArg(r, "party_id");
        if (!a.Party.ContainsKey(party.ToString()))
            throw new ApiError(BadParty, "no party " + party);
        if ((int?)row["type"] == EliteStageType && Progress(a, id).SweepCount >= EliteSweepMax)
            throw new ApiError(NoSweepsLeft, "no tries left today");
        int cost = (int?)row["ap_cost"] ?? 0;
        if (a.Ap < cost)
            throw new ApiError(NotEnoughAp, "not enough AP");
        string supportUid = (string)Arg(r, "support_uid") ?? "0";
        string supportUnit = supportUid == "0" || supportUid == "" ? "" : TakeHelper(a, supportUid).LeaderUnit.ToString();

        a.Ap -= cost;
        a.EnteredStage = id;
        return new JObject { ["support_unit_data"] = new JObject { ["unit_id"] = supportUnit } };
    }

    /// <summary>
    /// The stage a result is for: the one entered, else the prologue stage while it is not finished.
    /// </summary>
    string BattleStage(Account a)
    {
        if (a.EnteredStage != null)
            return a.EnteredStage;
        foreach (var row in Data.Table("stage_data").Properties())
            if ((int?)row.Value["type"] == PrologueStageType && !(a.Stages.TryGetValue(row.Name, out var p) && p.IsFinished))
                return row.Name;
        throw new ApiError(BadRequest, "no stage entered");
    }

    /// <summary>
    /// Records a won stage: finished, the best stars kept, one more entry on an elite stage, and
    /// the stage's gold and exp added; the entered stage is done with.
    /// </summary>
    void WinStage(Account a, string id, int stars)
    {
        JObject row = Data.Row("stage_data", id) ?? throw new ApiError(BadRequest, "unknown stage " + id);
        StageProgress progress = Progress(a, id);
        progress.IsFinished = true;
        // The SSS reward comes with the first three-star clear.
        if (progress.Star < 3 && stars >= 3 && row["sss_reward"] is JObject sss)
            AddReward(a, (string)sss["id"], (int)sss["count"], (int)sss["type"]);
        progress.Star = Math.Max(progress.Star, Math.Clamp(stars, 0, 3));
        RecordDone(a, DoneBattle);
        if ((int?)row["type"] == EliteStageType)
            progress.SweepCount++;
        a.Currencies["gold"] = Currency(a, "gold") + ((int?)row["gold"] ?? 0);
        AddExp(a, (int?)row["exp"] ?? 0);
        a.EnteredStage = null;
    }

    /// <summary>Adds player exp (a running total); the level rises while user_level_data's next row is reached.</summary>
    void AddExp(Account a, int exp)
    {
        a.Exp += exp;
        JToken next;
        while ((next = Data.Row("user_level_data", (a.Level + 1).ToString())?["exp"]) != null && a.Exp >= (int)next)
            a.Level++;
    }

    /// <summary>
    /// Body evaluate (3 finish conditions, 1 = met), score. Stars = conditions met. Reply
    /// shop_mystic_is_active: whether the travel shop is open.
    /// </summary>
    JObject StageVictory(Request r)
    {
        Account a = r.Account;
        int[] evaluate = NeedArg(r, "evaluate").ToObject<int[]>();
        NeedArg(r, "score");
        WinStage(a, BattleStage(a), evaluate.Count(e => e == 1));
        return new JObject { ["shop_mystic_is_active"] = a.ShopMysticExpiredAt > Now() };
    }

    /// <summary>Body score: the finish conditions met (1..3), which are the stars of the entered dungeon (coin, exp or challenge) stage.</summary>
    JObject DungeonFightVictory(Request r)
    {
        Account a = r.Account;
        int type = a.EnteredStage != null ? (int?)Data.Row("stage_data", a.EnteredStage)?["type"] ?? 0 : 0;
        if (!DungeonStageTypes.Contains(type))
            throw new ApiError(BadRequest, "no dungeon entered");
        WinStage(a, a.EnteredStage, (int)NeedArg(r, "score"));
        return null;
    }

    /// <summary>
    /// Body is_finish (1 = the floor's condition was met): today's floor moves on while cave_data
    /// has the next one, and may bring a strong enemy; a won strong-enemy fight drives it away.
    /// </summary>
    JObject CaveFightEnd(Request r)
    {
        Account a = r.Account;
        bool finished = (int)NeedArg(r, "is_finish") == 1;
        if (!EndStrongEnemyFight(a, finished) && finished && Data.Row("cave_data", (a.CaveFloor + 1).ToString()) != null)
        {
            a.CaveFloor++;
            AddStrongEnemy(a);
        }
        a.EnteredStage = null;
        return null;
    }

    /// <summary>Body is_victory: counts the arena challenge as won or lost.</summary>
    JObject RankingChallengeResult(Request r)
    {
        Account a = r.Account;
        if ((bool)NeedArg(r, "is_victory"))
            a.ArenaWins++;
        else
            a.ArenaLosses++;
        return null;
    }
}
