/// <summary>
/// Pages of the guild hall (Popup_GuildLobby) that other screens open it on.
/// </summary>
public class PopGuildLobby
{
	/// <summary>
	/// The value is Popup_GuildLobby's page code (1 guild, 5 members, 6 board, 7 setting, 8 battle).
	/// </summary>
	public enum Type
	{
		/// <summary> The guild war page, where the guild signs up </summary>
		GuildComuunity = 8,
	}
}
