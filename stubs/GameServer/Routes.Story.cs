// Stand-in for the game server's story routes: which story checkpoints (prologue, tutorial steps) the player has finished.
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed partial class Server
{
    /// <summary>The checkpoint that the prologue battle records when it ends; a new account has not got it.</summary>
    public const string PrologueCheckPoint = "prologue";

    void RegisterStoryRoutes()
    {
        Player("story/list", r => StoryList(r.Account));
        Player("story/check_point", StoryCheckPoint);
    }

    /// <summary>check_point: the finished checkpoints, in the order they were recorded.</summary>
    static JObject StoryList(Account a) => new JObject { ["check_point"] = new JArray(a.Story.OrderBy(s => s.Value).Select(s => s.Key)) };

    /// <summary>Body check_point: records that checkpoint as finished (once) and answers the list.</summary>
    JObject StoryCheckPoint(Request r)
    {
        string key = (string)NeedArg(r, "check_point", "checkpoint", "story_id", "key");
        if (key == "")
            throw new ApiError(BadRequest, "empty check_point");
        r.Account.Story.TryAdd(key, Now());
        return StoryList(r.Account);
    }
}
