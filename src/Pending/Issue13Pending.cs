// TEMPORARY until the guild branch is merged: the one member of Popup_GuildLobby that
// Popup_ChangeName calls. Delete this file when Popup_GuildLobby.cs comes into the build.
public class Popup_GuildLobby : GamePanel
{
	public void UpdateGuildName(string name)
	{
	}
}
