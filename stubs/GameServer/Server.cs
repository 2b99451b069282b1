// Stand-in for the game's server: HTTP on 127.0.0.1, routes by name, accounts kept in memory.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer;

/// <summary>What a handler gets: the body, the headers of the protocol and the account found by X-Session.</summary>
public sealed class Request
{
    public string Route;
    public JObject Body;
    public string PlatformId;
    public string Token;
    public string Session;
    public string AppVersion;
    /// <summary>Null for routes registered without a session.</summary>
    public Account Account;
}

/// <summary>Thrown by a handler to answer {"status": Code, "message": Message}.</summary>
public sealed class ApiError : Exception
{
    public int Code { get; }
    public ApiError(int code, string message = "") : base(message) { Code = code; }
}

public sealed partial class Server : IDisposable
{
    /// <summary>The client's GameAPI.APPVERSION; any other X-App-Version is answered with 1011.</summary>
    public const string AppVersion = "2.1.0";

    public const int NoCharacter = 601;
    public const int NoSession = 602;
    public const int VersionOutdated = 1011;

    sealed class Route
    {
        public bool NeedsSession;
        public Func<Request, JObject> Handler;
    }

    readonly Dictionary<string, Route> m_Routes = new Dictionary<string, Route>();
    readonly object m_Lock = new object();
    HttpListener m_Listener;
    Thread m_Thread;

    public int Port { get; }
    /// <summary>e.g. http://127.0.0.1:8580/ (ends in '/'; the client appends "api/&lt;route&gt;").</summary>
    public string BaseUrl => $"http://127.0.0.1:{Port}/";
    public GameData Data { get; }

    /// <summary>Accounts by platform id (X-Platform-Id); a character on another server than the first by AccountKey.</summary>
    public Dictionary<string, Account> Accounts { get; } = new Dictionary<string, Account>();
    /// <summary>Open sessions: session string → account.</summary>
    public Dictionary<string, Account> Sessions { get; } = new Dictionary<string, Account>();

    /// <summary>Lock this while reading state from another thread; requests are handled under it.</summary>
    public object Sync => m_Lock;

    /// <param name="port">0 picks a free loopback port.</param>
    /// <param name="dataDir">Folder with master/ and trans.json; default: data/ beside the program.</param>
    public Server(int port = 0, string dataDir = null)
    {
        Port = port != 0 ? port : FreePort();
        Data = new GameData(dataDir ?? Path.Combine(AppContext.BaseDirectory, "data"));
        RegisterBootRoutes();
        RegisterPlayerRoutes();
        RegisterStoryRoutes();
        RegisterLobbyRoutes();
        RegisterBattleRoutes();
        RegisterMissionRoutes();
        RegisterProfileRoutes();
        RegisterGuildRoutes();
        RegisterPurchaseRoutes();
        RegisterTrainingRoutes();
        RegisterDungeonRoutes();
        RegisterStageRoutes();
        RegisterCaveRoutes();
        RegisterGuildWarRoutes();
        RegisterGachaRoutes();
    }

    /// <summary>Adds a route; needsSession makes the dispatcher find the account by X-Session (602 if none).</summary>
    public void Register(string route, bool needsSession, Func<Request, JObject> handler)
    {
        m_Routes[route] = new Route { NeedsSession = needsSession, Handler = handler };
    }

    public void Start()
    {
        m_Listener = new HttpListener();
        m_Listener.Prefixes.Add(BaseUrl);
        m_Listener.Start();
        m_Thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
        m_Thread.Start();
        Console.Error.WriteLine($"GameServer: listening on {BaseUrl}");
    }

    public void Stop()
    {
        if (m_Listener == null) return;
        m_Listener.Close();
        m_Listener = null;
        m_Thread?.Join(2000);
        m_Thread = null;
    }

    public void Dispose() => Stop();

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    void Loop()
    {
        var listener = m_Listener;
        while (true)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); }
            catch (Exception) { return; } // listener closed
            try { Answer(ctx); }
            catch (Exception ex) { Console.Error.WriteLine($"GameServer: reply failed: {ex.Message}"); }
        }
    }

    void Answer(HttpListenerContext ctx)
    {
        string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
        string route = path.StartsWith("api/") ? path.Substring(4) : path;
        string bodyText;
        using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
            bodyText = reader.ReadToEnd();

        var request = new Request
        {
            Route = route,
            PlatformId = ctx.Request.Headers["X-Platform-Id"] ?? "",
            Token = ctx.Request.Headers["X-Token"] ?? "",
            Session = ctx.Request.Headers["X-Session"] ?? "",
            AppVersion = ctx.Request.Headers["X-App-Version"] ?? "",
        };

        JObject reply;
        lock (m_Lock)
            reply = Dispatch(path.StartsWith("api/") ? route : null, bodyText, request);

        Console.Error.WriteLine($"GameServer: {route} {reply["status"]}");
        byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
        ctx.Response.StatusCode = 200;
        ctx.Response.ContentType = "application/json; charset=utf-8";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.OutputStream.Close();
    }

    JObject Dispatch(string route, string bodyText, Request request)
    {
        if (route == null || !m_Routes.TryGetValue(route, out var entry))
            return Status(404, "unknown route: " + request.Route);
        try
        {
            if (request.AppVersion != AppVersion)
                throw new ApiError(VersionOutdated, "app version outdated");
            request.Body = string.IsNullOrWhiteSpace(bodyText) ? new JObject() : JObject.Parse(bodyText);
            if (entry.NeedsSession)
            {
                if (!Sessions.TryGetValue(request.Session, out request.Account))
                    throw new ApiError(NoSession, "no session");
            }
            JObject fields = entry.Handler(request);
            JObject reply = Status(200, "");
            if (fields != null)
                foreach (var p in fields.Properties())
                    reply[p.Name] = p.Value;
            return reply;
        }
        catch (ApiError e)
        {
            return Status(e.Code, e.Message);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"GameServer: {request.Route} failed: {e}");
            return Status(500, e.Message);
        }
    }

    static JObject Status(int status, string message) => new JObject { ["status"] = status, ["message"] = message };
}
