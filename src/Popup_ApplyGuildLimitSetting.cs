/*
 * Lets the player edit the guild's join type and minimum level locally, then sends both together.
 * Every button routes to one click handler: review, free, minus and plus only change the two
 * fields and redraw the labels. OK sends the fields to the server, and only a successful reply
 * updates the guild hall and closes the popup. Cancel closes the popup without sending anything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;
using ENUM;

/// <summary>
/// Who may join the guild: by review or freely, and from which player level. OK sends it and shows
/// it in the guild hall.
/// </summary>
public class Popup_ApplyGuildLimitSetting : GamePanel
{
	public Text title_text;
	public Text type_text;
	public Text level_text;
	public GameObject review_btn;
	public GameObject free_btn;
	public GameObject minus_btn;
	public GameObject plus_btn;
	public GameObject ok_btn;
	public GameObject cancel_btn;

	private GuildSetting setting;
	private int level;

	void Start()
	{
		title_text.text = Localization.GetString("024000054");
		Utility.GetComponent<Text>(review_btn, "Btn_Text").text = Localization.GetString("024000010");
		Utility.GetComponent<Text>(free_btn, "Btn_Text").text = Localization.GetString("024000011");
		Utility.GetComponent<Text>(ok_btn, "Btn_Text").text = Localization.GetString("016000005");
		Utility.GetComponent<Text>(cancel_btn, "Btn_Text").text = Localization.GetString("016000006");
		foreach (GameObject btn in new GameObject[] { review_btn, free_btn, minus_btn, plus_btn, ok_btn, cancel_btn })
		{
			EventListener.Get(btn).onClick = OnClickFunction;
		}
	}

	/// <summary>
	/// _data: the guild's join type (GuildSetting) and level limit.
	/// </summary>
	public override void SetInfo(params object[] _data)
	{
		// SetInfo must run before the popup is used, since SetText and OK read these two fields.
		setting = (GuildSetting)Utility.LoadInt(_data[0], (int)GuildSetting.CanJoin);
		level = Utility.LoadInt(_data[1], 1);
		SetText();
	}

	void SetText()
	{
		// Any setting other than Free is shown with the review label.
		type_text.text = Localization.GetString(setting == GuildSetting.Free ? "024000011" : "024000010");
		level_text.text = Localization.GetString("024000006", level);
	}

	void OnClickFunction(GameObject btn)
	{
		if (btn == cancel_btn)
		{
			AudioManager.Instance.PlayEffect("sys_ui_clo");
			PanelManager.Instance.ClosePopPanel(PopPanelType.ApplyGuildLimitSetting);
			return;
		}

		AudioManager.Instance.PlayEffect("sys_ui_con02");
		// The fields go to the server unchanged; the popup only closes in the reply callback.
		if (btn == ok_btn)
		{
			GameAPI.Instance.System_Corps_Setting((int)setting, level, OnSystem_Corps_Setting);
			return;
		}

		if (btn == review_btn)
		{
			setting = GuildSetting.CanJoin;
		}
		else if (btn == free_btn)
		{
			setting = GuildSetting.Free;
		}
		else
		{
			// From level 1 up to the highest player level (the rows of user_level_data).
			int maxLevel = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.User_Level_Data>>(MasterData.user_level_data, null).Count;
			// Only minus and plus reach here. For example, at level 1 minus gives Clamp(0, 1, max)
			// = 1, and at the highest level plus stays there.
			level = Mathf.Clamp(level + (btn == plus_btn ? 1 : -1), 1, maxLevel);
		}
		SetText();
	}

	void OnSystem_Corps_Setting(bool isSuccess, int errorCode, object userData)
	{
		// On failure nothing happens, and the popup stays open with the edited values.
		if (isSuccess)
		{
			PanelManager.Instance.GetPopPanelScript<Popup_GuildLobby>(PopPanelType.GuildLobby).UpdateGuildSetting(setting, level);
			PanelManager.Instance.ClosePopPanel(PopPanelType.ApplyGuildLimitSetting);
		}
	}
}
