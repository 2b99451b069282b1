/// <summary>
/// The pages of the guild hall popup (Popup_GuildLobby), as the page number its SetInfo takes.
/// </summary>
public class PopGuildLobby
{
	public enum Type
	{
		/// <summary> The message board, where the guild's announcements are </summary>
		GuildComuunity = 6,
	}
}
