// Stand-in for the chat service (Photon Chat) behind ChatManager: it never connects, so there is no chat, channel or unread message.
using System;
using ElneRo;

public class ChatManager : MonoBehaviourSingleton<ChatManager>
{
	public Action<string> onGuildNotice;

	public bool IsConnected { get { return false; } }

	public void SetAppID(string photonAppId)
	{
	}

	/// <summary>The chat server is not reached: the connection never comes up.</summary>
	public void Connect()
	{
	}

	public bool HasNotification()
	{
		return false;
	}

	public void SetChatNotification(bool on)
	{
	}

	public void SetChatBtnActive(bool active)
	{
	}

	public void UpdateGuildChannel(string guildName)
	{
	}

	public void UpdatePlayerName()
	{
	}
}
