using Player;
using UnityEngine;

namespace Game.Tests;

/// <summary>
/// Boots the player in-process against the server stand-in on a free loopback port, with its own data folder.
/// </summary>
public sealed class GameSession : IDisposable
{
    public readonly GameServer.Server Server;
    public readonly PlayerHost Player;
    public readonly StringWriter Output = new StringWriter();
    private readonly string m_Dir;

    public GameSession(bool boot = true, string dir = null)
    {
        m_Dir = dir ?? Directory.CreateTempSubdirectory("game-tests").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(m_Dir, "PlayerData"));
        Server = new GameServer.Server(0);
        Server.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.BaseUrl);
        EngineLoop.Reset();
        Player = new PlayerHost(Output);
        if (boot) Player.Boot();
    }

    /// <summary>Starts the player again on the same data folder and server.</summary>
    public void Restart()
    {
        EngineLoop.Reset();
        Player.Boot();
    }

    /// <summary>Plays the commands and answers what `show` prints afterwards.</summary>
    public string Run(params string[] commands)
    {
        Player.RunAll(commands);
        return PlayerHost.Show();
    }

    public GameServer.Account Account()
    {
        lock (Server.Sync) return Server.Accounts.Values.FirstOrDefault();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Server.Dispose();
        try { Directory.Delete(m_Dir, true); } catch (IOException) { }
    }
}
