namespace Game.Tests;

public class BattleTests
{
    /// <summary>A new account logs in from the title (its prologue not recorded).</summary>
    static readonly string[] NewAccount = { "wait 15", "tap touchButton_Obj", "tap OK_Button" };

    /// <summary>
    /// Enters a main stage from the lobby and waits until its battle is on. The test plays the
    /// stage-entry popup's part: Player_Enter_Stage with the used
    /// party, then on success SetLastEnterStageInfoAndGotoBattle.
    /// </summary>
    static void Enter(GameSession game, string stageId)
    {
        GameAPI.Instance.Player_Enter_Stage(stageId, GameAPI.Instance.GetPlayer_Party().use_party, "0", (ok, code, data) =>
        {
            if (ok)
                GameManager.Instance.SetLastEnterStageInfoAndGotoBattle(stageId);
        });
        Until(game, ENUM.GamePanelType.Gameplay);
        for (int i = 0; i < 30 && GameplayManager.Instance.GameState != GameplayManager.State.Start; i++)
            game.Run("wait 1");
    }

    /// <summary>Plays a stage's battle until a result popup opens; answers what `show` prints then.</summary>
    static string Fight(GameSession game, string stageId)
    {
        Enter(game, stageId);
        string s = "";
        for (int i = 0; i < 150 && !s.Contains("[Popup_Battle"); i++)
            s = game.Run("wait 1");
        return s;
    }

    /// <summary>Plays the commands, then waits until the given panel is open; answers what `show` prints then.</summary>
    static string Until(GameSession game, ENUM.GamePanelType panel, params string[] commands)
    {
        string s = game.Run(commands);
        for (int i = 0; i < 150 && GamePanelManager.Instance.CurrentPanel?.type != panel; i++)
            s = game.Run("wait 1");
        Assert.Equal(panel, GamePanelManager.Instance.CurrentPanel?.type);
        return s;
    }

    [Fact]
    public void ThePrologueEndsInTheLobby()
    {
        using var game = new GameSession();
        Assert.Contains("title_Text: Prologue", Until(game, ENUM.GamePanelType.Gameplay, NewAccount));
        string s = Until(game, ENUM.GamePanelType.GameLobby);
        Assert.Contains("name_Text: Player", s);
        Assert.True(game.Read(a => a.Story.ContainsKey(GameServer.Server.PrologueCheckPoint)));
    }

    [Fact]
    public void AWonStageSendsItsScoreAndTheServerStoresTheStars()
    {
        using var game = new GameSession();
        game.IntoLobby();
        string s = Fight(game, "main_0101");
        Assert.Contains("[Popup_BattleWin]", s);
        Assert.Equal((true, 44, 5100), game.Read(a => (a.Stages["main_0101"].IsFinished, a.Ap, a.Currencies["gold"])));
        // Stars: won, within 60 s, all alive.
        int stars = 1 + (GameplayManager.Instance.GameTimer <= 60 ? 1 : 0) + (ElneRo.MonoBehaviourSingleton<AIManager>.Instance.IsAllAlive() ? 1 : 0);
        Assert.Equal(stars, game.Read(a => a.Stages["main_0101"].Star));

        // OK goes back to the menu, which reopens the stage screen the battle was entered from.
        game.Run("tap ok_btn");
        for (int i = 0; i < 30 && GamePanelManager.Instance.CurrentPanel?.type != ENUM.GamePanelType.Stage; i++)
            game.Run("wait 1");
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(ENUM.GamePanelType.Stage, GamePanelManager.Instance.CurrentPanel?.type);
    }

    [Fact]
    public void ALostBattleSendsNoVictory()
    {
        using var game = new GameSession();
        game.IntoLobby(a =>
        {
            a.Stages["main_0101"] = new GameServer.StageProgress { IsFinished = true, Star = 3 };
            a.Stages["main_0102"] = new GameServer.StageProgress { IsFinished = true, Star = 3 };
        });
        string s = Fight(game, "main_0103");
        Assert.Contains("[Popup_BattleLose]", s);
        Assert.Equal((false, 44, 5000), game.Read(a => (a.Stages.ContainsKey("main_0103"), a.Ap, a.Currencies["gold"])));
    }

    [Fact]
    public void AutoSpeedAndPauseChangeWhatTheBattleReports()
    {
        using var game = new GameSession();
        game.IntoLobby();
        Enter(game, "main_0101");
        GameplayManager battle = GameplayManager.Instance;
        Assert.Equal(GameplayManager.State.Start, battle.GameState);
        bool auto = battle.IsAuto;
        game.Run("tap Auto_Button");
        Assert.Equal(!auto, battle.IsAuto);

        Assert.Contains("speed_Text: x1.5", game.Run("tap Speed_Button"));
        Assert.Equal(1.5f, battle.TimeScale);

        game.Run("tap Pause_Button");
        float timer = battle.GameTimer;
        game.Run("wait 2");
        Assert.Equal((true, 0f, timer), (battle.IsPause, battle.TimeScale, battle.GameTimer));
        game.Run("tap Pause_Button");
        Assert.Equal((false, 1.5f), (battle.IsPause, battle.TimeScale));
        Assert.True(battle.GameTimer > timer);
    }

    [Fact]
    public void BothSidesRegenerateEnergyAtTheGameSpeed()
    {
        using var game = new GameSession();
        game.IntoLobby();
        Enter(game, "main_0101");
        GameplayManager battle = GameplayManager.Instance;
        AIManager ai = ElneRo.MonoBehaviourSingleton<AIManager>.Instance;
        game.Run("tap Speed_Button", "tap Speed_Button");
        (float energy, float arena, float time) = (battle.Energy, battle.ArenaEnergy, UnityEngine.Time.time);
        game.Run("wait 0.1");
        // At x2 a second brings twice the regen (the regen only falls as the HP falls).
        float seconds = UnityEngine.Time.time - time;
        Assert.Equal(2f, battle.TimeScale);
        Assert.InRange(battle.Energy - energy, 1.6f * CharacterStatManager.Instance.EnergyRegen(ai.AllPlayerHP, ai.AllPlayerMaxHP) * seconds, 10f);
        Assert.InRange(battle.ArenaEnergy - arena, 1.6f * CharacterStatManager.Instance.EnergyRegen(ai.AllEnemyHP, ai.AllEnemyMaxHP) * seconds, 10f);
    }
}
