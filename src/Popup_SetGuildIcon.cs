using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// The guild icons to pick from: for a guild being founded the pick goes back to
/// Popup_ALLGuildList, for the player's guild it is sent and shown in the guild hall.
/// </summary>
public class Popup_SetGuildIcon : GamePanel
{
	public Text title_text;
	/// <summary>
	/// The icon buttons; the icon id of each is its index + 1.
	/// </summary>
	public GameObject[] icon_btns;
	public GameObject close_btn;

	private bool isChange;

	void Start()
	{
		title_text.text = Localization.GetString("024000025");
		for (int i = 0; i < icon_btns.Length; i++)
		{
			icon_btns[i].GetComponent<Image>().sprite = SpriteManager.Instance.LoadSprite("guild_icon_guild" + (i + 1));
			EventListener.Get(icon_btns[i]).onClick = OnClickFunction;
		}
		EventListener.Get(close_btn).onClick = OnClickFunction;
	}

	/// <summary>
	/// _data: true to change the icon of the player's guild, false to pick one for founding.
	/// </summary>
	public override void SetInfo(params object[] _data)
	{
		isChange = Utility.LoadBool(_data[0]);
	}

	void OnClickFunction(GameObject btn)
	{
		if (btn == close_btn)
		{
			AudioManager.Instance.PlayEffect("sys_ui_clo");
			PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.SetGuildIcon);
			return;
		}

		AudioManager.Instance.PlayEffect("sys_ui_con02");
		string id = (System.Array.IndexOf(icon_btns, btn) + 1).ToString();
		if (isChange)
		{
			GameAPI.Instance.System_Corps_Edit_Icon(id, delegate (bool isSuccess, int errorCode, object userData)
			{
				if (isSuccess)
				{
					PanelManager.Instance.GetPopPanelScript<Popup_GuildLobby>(ENUM.PopPanelType.GuildLobby).UpdateGuildIcon(id);
					PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.SetGuildIcon);
				}
			});
		}
		else
		{
			PanelManager.Instance.GetPopPanelScript<Popup_ALLGuildList>(ENUM.PopPanelType.ALLGuildList).UpdateCreateGuildUI(id);
			PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.SetGuildIcon);
		}
	}
}
