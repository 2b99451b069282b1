// Stand-in for the game server's start-up routes: versions, server list, login, character creation, data downloads.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed partial class Server
{
    /// <summary>The first game server this stand-in lists (data/server.json servers).</summary>
    public const string ServerId = "1";

    long m_NextUid = 100000001;

    void RegisterBootRoutes()
    {
        Register("ab_version", false, r => new JObject { ["ab_version"] = (int)Data.Settings["ab_version"] });
        Register("server_list", false, ServerList);
        Register("master_version", false, r => MasterVersion());
        Register("login", false, Login);
        Register("player/create", false, PlayerCreate);
        foreach (string group in GameData.Groups.Keys)
        {
            Register("master_data_" + group, true, r => Data.GroupTables(group));
        }
        Register("trans_data", true, r => Data.TransFields());
        Register("save_token", true, SaveToken);
    }

    /// <summary>
    /// The account key of a character: the platform id on the first server, "server/platform id"
    /// on another.
    /// </summary>
    static string AccountKey(string platformId, string serverId) =>
        serverId == ServerId ? platformId : serverId + "/" + platformId;

    /// <summary>Every server of data/server.json; server_last_login lists the player's, the latest first.</summary>
    JObject ServerList(Request r)
    {
        var servers = new JObject();
        var logins = new List<Account>();
        foreach (var server in ((JObject)Data.Settings["servers"]).Properties())
        {
            servers[server.Name] = new JObject
            {
                ["api_url"] = BaseUrl,
                ["photon_app_id"] = "",
                ["server_name"] = (string)server.Value,
            };
            if (Accounts.TryGetValue(AccountKey(r.PlatformId, server.Name), out var account) && account.LastLoginAt != 0)
                logins.Add(account);
        }
        var lastLogin = new JObject();
        foreach (Account account in logins.OrderByDescending(a => a.LastLoginAt))
            lastLogin[account.ServerId] = account.LastLoginAt;
        return new JObject
        {
            ["server_list_data"] = servers,
            ["server_last_login"] = lastLogin,
        };
    }

    /// <summary>version = hash of the group's tables, size = bytes of the reply that downloads them.</summary>
    JObject MasterVersion()
    {
        var versions = new JObject();
        foreach (string group in GameData.Groups.Keys)
            versions[group] = VersionOf(Data.GroupTables(group));
        versions["trans"] = VersionOf(Data.TransFields());
        return new JObject
        {
            ["data_version"] = versions,
            ["system_guard"] = (bool)Data.Settings["system_guard"],
        };
    }

    static JObject VersionOf(JObject fields)
    {
        var reply = Status(200, "");
        reply.Merge(fields);
        return new JObject
        {
            ["version"] = GameData.Hash(fields),
            ["size"] = System.Text.Encoding.UTF8.GetByteCount(reply.ToString(Formatting.None)),
        };
    }

    JObject Login(Request r)
    {
        string serverId = (string)r.Body["server_id"];
        if (!Accounts.TryGetValue(AccountKey(r.PlatformId, serverId), out var account))
            throw new ApiError(NoCharacter, "no character on this server");
        if (account.Session != null)
            Sessions.Remove(account.Session);
        account.Session = Guid.NewGuid().ToString("N");
        account.LastLoginAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Sessions[account.Session] = account;
        // The new login's client has no player/me yet: nothing is pushed until it has.
        account.Reported = null;
        RecordDone(account, DoneLogin);
        return new JObject
        {
            ["uid"] = account.Uid,
            ["session"] = account.Session,
            ["system_guard"] = (bool)Data.Settings["system_guard"],
        };
    }

    JObject PlayerCreate(Request r)
    {
        string serverId = (string)r.Body["server_id"];
        string key = AccountKey(r.PlatformId, serverId);
        if (!Accounts.ContainsKey(key))
        {
            var account = new Account
            {
                PlatformId = r.PlatformId,
                ServerId = serverId,
                Uid = (m_NextUid++).ToString(),
                CreatedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            };
            JsonConvert.PopulateObject(Data.PlayerStart.ToString(), account);
            Accounts[key] = account;
        }
        return null;
    }

    JObject SaveToken(Request r)
    {
        r.Account.PushToken = (string)r.Body["token"];
        return null;
    }
}
