/// <summary>
/// Until the lobby issue brings GameLobby_Top.cs into the build: the one member the guild hall
/// calls. Delete this file when GameLobby_Top.cs compiles.
/// </summary>
public class GameLobby_Top : GamePanel
{
	public void SetGuildBattleUI()
	{
	}
}
