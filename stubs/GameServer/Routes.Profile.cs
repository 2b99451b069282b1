// Stand-in for the game server's profile routes: nickname, leader, parties and settings.
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed partial class Server
{
    public const int NameEmpty = 1501;
    public const int NameTooLong = 1502;
    public const int NameNotAllowed = 1503;
    public const int NotEnoughQuartz = 1504;
    public const int UnitNotOwned = 1505;
    /// <summary>The client's own message id for a party without members.</summary>
    public const int PartyEmpty = 1303;

    /// <summary>UTF-8 bytes a nickname may have (8 characters of 3 bytes).</summary>
    const int NicknameBytes = 24;
    /// <summary>The banned words are translations 022000001 .. 022000641 (an exact match, any case, is refused).</summary>
    const int BannedWords = 641;

    void RegisterProfileRoutes()
    {
        Player("player/modify_nickname", ModifyNickname);
        Player("player/set_leader", SetLeader);
        Player("player/set_party", SetParty);
        Player("system/set_setting", SetSetting);
    }

    bool IsBannedWord(string text)
    {
        for (int i = 1; i <= BannedWords; i++)
            if (Data.Trans["022" + i.ToString("000000")] is JToken word && string.Equals((string)word, text, StringComparison.OrdinalIgnoreCase))
                return true;
        return false;
    }

    /// <summary>
    /// Body nickname. A free rename is used first; otherwise the game settings' nickname_change_cost
    /// in quartz is taken, refused when short.
    /// </summary>
    JObject ModifyNickname(Request r)
    {
        Account a = r.Account;
        string name = (string)NeedArg(r, "nickname");
        if (name.Trim().Length == 0)
            throw new ApiError(NameEmpty, "empty name");
        if (Encoding.UTF8.GetByteCount(name) > NicknameBytes)
            throw new ApiError(NameTooLong, "name too long");
        if (IsBannedWord(name))
            throw new ApiError(NameNotAllowed, "name not allowed");
        if (a.NicknameFree > 0)
            a.NicknameFree--;
        else
        {
            int cost = Setting("nickname_change_cost", 0);
            if (Currency(a, "quartz") < cost)
                throw new ApiError(NotEnoughQuartz, "not enough quartz");
            a.Currencies["quartz"] = Currency(a, "quartz") - cost;
        }
        a.Nickname = name;
        a.NicknameIsDefault = false;
        return null;
    }

    /// <summary>Body unit_id: an owned unit.</summary>
    JObject SetLeader(Request r)
    {
        int id = (int)NeedArg(r, "unit_id");
        if (!r.Account.Units.ContainsKey(id.ToString()))
            throw new ApiError(UnitNotOwned, "unit not owned");
        r.Account.LeaderUnit = id;
        return null;
    }

    /// <summary>Body party_id (1..6), unit_list (5 unit ids, 0 = empty): owned units, each once, at least one.</summary>
    JObject SetParty(Request r)
    {
        Account a = r.Account;
        int party = (int)NeedArg(r, "party_id");
        int[] ids = NeedArg(r, "unit_list").ToObject<int[]>();
        var members = ids.Where(id => id != 0).ToList();
        if (party < 1 || party > 6 || ids.Length != 5 || members.Distinct().Count() != members.Count)
            throw new ApiError(BadParty, "bad party");
        if (members.Count == 0)
            throw new ApiError(PartyEmpty, "empty party");
        if (members.Any(id => !a.Units.ContainsKey(id.ToString())))
            throw new ApiError(UnitNotOwned, "unit not owned");
        a.Party[party.ToString()] = ids;
        return null;
    }

    /// <summary>Body notification (bool).</summary>
    JObject SetSetting(Request r)
    {
        r.Account.Notification = (bool)NeedArg(r, "notification");
        return null;
    }
}
