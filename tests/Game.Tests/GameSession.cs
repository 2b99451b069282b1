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

    /// <summary>
    /// Logs the booted player in as a new account whose prologue is recorded (with change made to it before its
    /// data loads) and waits until the lobby is open.
    /// </summary>
    public string IntoLobby(Action<GameServer.Account> change = null)
    {
        Run("wait 15", "tap touchButton_Obj");
        lock (Server.Sync)
        {
            GameServer.Account account = Account();
            account.Story[GameServer.Server.PrologueCheckPoint] = GameServer.Server.Now();
            change?.Invoke(account);
        }
        string shown = Run("tap OK_Button");
        for (int i = 0; i < 60 && GamePanelManager.Instance.CurrentPanel?.type != ENUM.GamePanelType.GameLobby; i++)
            shown = Run("wait 1");
        Assert.Equal(ENUM.GamePanelType.GameLobby, GamePanelManager.Instance.CurrentPanel?.type);
        return shown;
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

    /// <summary>Reads the server account's state under the server's lock.</summary>
    public T Read<T>(Func<GameServer.Account, T> read)
    {
        lock (Server.Sync) return read(Account());
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Server.Dispose();
        try { Directory.Delete(m_Dir, true); } catch (IOException) { }
    }
}
