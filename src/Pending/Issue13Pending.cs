// TEMPORARY (issue 13 branch only): the members of the lobby, guild and profile files that this
// branch calls, which other branches bring in for real (CharacterFrame.cs, GameLobby_Top.cs,
// Popup_GuildLobby.cs, DataManager's Lobby region). Delete this file when merging.
using APIClass;
using ElneRo;
using UnityEngine;

public class CharacterFrame : MonoBehaviour
{
	private string m_ID = string.Empty;

	public string ID { get { return m_ID; } }

	public virtual void SetInfo(string id)
	{
		m_ID = id;
	}
}

public class GameLobby_Top : GamePanel
{
	public void RefreshPlayerNickNameLabel()
	{
	}
}

public class Popup_GuildLobby : GamePanel
{
	public void UpdateGuildName(string name)
	{
	}
}

public static class Issue13PendingDataManager
{
	public static int GetPlayerTotalQuartz(this DataManager dataManager)
	{
		return GameAPI.Instance.GetPlayer_Me().user_data.quartz;
	}

	public static string GetPlayerNickname(this DataManager dataManager)
	{
		Nickname nickname = GameAPI.Instance.GetPlayer_Me().user_data.nickname;
		return nickname == null || nickname.str == null ? string.Empty : nickname.str;
	}
}
