/*
 * Shows another guild's details and lets the player apply, quick-join, cancel a pending
 * application or open the leaderboard. SetGuildViewInfo stores the guild data and id, reads the
 * leaderboard unlock level from UI activation row "3", fills the texts and activates the view.
 * SetButtons then picks the visible buttons from the application state and the page type. Start
 * routes all four buttons to OnClickFunction, which sends GameAPI requests. Their callbacks show
 * messages and update the all-guild list popup. OnDisable hides the action buttons again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MasterClass;
using ElneRo;
using Newtonsoft.Json;

public class OtherGuild_View : MonoBehaviour {
	
	public GameObject leader_obj;
	public GameObject member_obj;

	public GameObject join_btn;
	public GameObject fastJoin_btn;
	public GameObject cancel_btn;
	public GameObject rank_btn;

	/// <summary>
	/// 頭像
	/// </summary>
	public Image icon_image;

	/// <summary>
	/// 幫派名字
	/// </summary>
	public Text guildName_text;

	/// <summary>
	/// 幫派等級
	/// </summary>
	public Text level_text;

	public Text infoTitle_text;

	public InputField info_input;

	/// <summary>
	/// 幫派資料
	/// </summary>
	private APIClass.System_Corps_Query.CorpsList_Data guildData;

	public HorizontalLayoutGroup buttons_group;

	/// <summary>
	/// Shown as the denominator of "persons/max", for example "12/30".
	/// </summary>
	private int corps_people_max;

	/// <summary>
	/// Player level needed for the leaderboard. It is checked both when colouring the rank button
	/// and when it is clicked.
	/// </summary>
	private int rankAct_lv;

	private string guild_ID;

	/// <summary>
	/// Each time the view reopens, its action buttons stay hidden until SetButtons runs.
	/// </summary>
	void OnDisable()
	{
		ButtonsInit ();
	}

	void Start()
	{
		// All four buttons share one handler, which tells them apart by object reference.
		EventListener.Get (join_btn).onClick = OnClickFunction;
		EventListener.Get (fastJoin_btn).onClick = OnClickFunction;
		EventListener.Get (cancel_btn).onClick = OnClickFunction;
		EventListener.Get (rank_btn).onClick = OnClickFunction;
	}

	public void SetGuildViewInfo(string guildID , APIClass.System_Corps_Query.CorpsList_Data data)
	{
		guildData = data;

		guild_ID = guildID;

		MasterClass.UI_Activate_Data ui_activate_data = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.UI_Activate_Data>> (ENUM.MasterData.ui_activate_data, null)["3"];

		rankAct_lv = ui_activate_data.act_lv;

		corps_people_max = data.max_persons;

		// Below the required level the rank button is only greyed, not hidden. Clicking it then
		// only plays the sound.
		if (GameAPI.Instance.GetPlayer_Me ().user_data.level >= rankAct_lv) 
		{
			Utility.SetColor (rank_btn.transform,Color.white);
		}
		else
		{
			Utility.SetColor(rank_btn.transform,Color.grey);
		}

		icon_image.sprite = SpriteManager.Instance.LoadSprite("guild_icon_guild" + guildData.corps_icon);

		guildName_text.text = guildData.corps_name;

		level_text.text = data.corps_level.ToString();

		Utility.GetComponent<Text> (rank_btn, "TitleStint_Text").text = Localization.GetString ("031000024");

		// The master's nickname goes through DataManager.GetNickName before it is shown.
		ObjValueManager.Instance.SetText (leader_obj, Localization.GetString ("024000101"), DataManager.Instance.GetNickName(guildData.corpsmaster_nickname));

		ObjValueManager.Instance.SetText (member_obj, Localization.GetString ("024000014"), guildData.persons+ "/" + corps_people_max);

		infoTitle_text.text = Localization.GetString ("024000015");

		Utility.GetComponent<Text> (info_input.gameObject, "Placeholder").text = Localization.GetString ("024000090");
		info_input.text = guildData.corps_info;

		Utility.GetComponent<Text> (join_btn, "Btn_Text").text = Localization.GetString ("024000030");
		Utility.GetComponent<Text> (fastJoin_btn, "Btn_Text").text = Localization.GetString ("024000012");
		Utility.GetComponent<Text> (cancel_btn, "Btn_Text").text = Localization.GetString ("024000019");

		// Activates only the panel itself. The buttons stay hidden until SetButtons is called.
		gameObject.SetActive (true);
	}

	/// <summary>
	/// A Waiting application shows only cancel. Otherwise the GuildList page shows join and quick
	/// join, and any other page type shows join alone.
	/// </summary>
	public void SetButtons(ENUM.PageType type = ENUM.PageType.GuildList)
	{
		ButtonsInit ();

		if (guildData.application_type == (int)ENUM.GuildState.Waiting) 
		{
			cancel_btn.SetActive (true);
		}
		else
		{
			if (type == ENUM.PageType.GuildList) 
			{
				join_btn.SetActive (true);
				fastJoin_btn.SetActive (true);
			} 
			else 
			{
				join_btn.SetActive (true);
			}
		}

		buttons_group.gameObject.SetActive (true);

		// Recomputes horizontal sizes from the buttons that are now active.
		buttons_group.CalculateLayoutInputHorizontal ();
	}

	/// <summary>
	/// Runs only as the confirm action of the dialog opened by the cancel button.
	/// </summary>
	void CancelJoin()
	{
		AudioManager.Instance.PlayEffect ("sys_ui_con02");
		GameAPI.Instance.System_Corps_Application_Cancel (guild_ID, OnSystem_Corps_Application_Cancel);
	}

	/// <summary>
	/// Hides the three action buttons and their group but always leaves the rank button visible.
	/// </summary>
	void ButtonsInit()
	{
		join_btn.SetActive (false);
		fastJoin_btn.SetActive (false);
		cancel_btn.SetActive (false);

		buttons_group.gameObject.SetActive (false);
		rank_btn.SetActive (true);
	}

	/// <summary>
	/// Common shows a confirm dialog with a fixed title, and Toast shows a toast. Other shows a
	/// two-button dialog with the action on the first button and nothing on the second. The action
	/// is used only for Other.
	/// </summary>
	void ShowMessage(string msg , ENUM.MsgType msg_type ,UnityAction action = null)
	{
		switch (msg_type) 
		{
		case ENUM.MsgType.Common:
			PanelManager.Instance.ShowCommonMessage (Localization.GetString ("016000012"), msg, MessageType.Confirm);
			break;
		case ENUM.MsgType.Toast:
			PanelManager.Instance.ShowToastMessage (msg);
			break;
		case ENUM.MsgType.Other:
			PanelManager.Instance.ShowCommonMessage (Localization.GetString ("016000012"), msg, new UnityAction[]{ action, null });
			break;
		}
	}

	/// <summary>
	/// Failure does nothing here. On success, a CanJoin guild only records the application: a
	/// notice is shown and the list entry is marked Waiting. Any other type means the player
	/// joined, and the popup's JoinSuccess receives a message with the guild name.
	/// </summary>
	void OnSystem_Corps_Application(bool isSuccess, int errorCode, System.Object userData)
	{
		string str = string.Empty;
		if (isSuccess) 
		{
			if (guildData.corps_type == (int)ENUM.GuildSetting.CanJoin) 
			{//審核
				str = Localization.GetString ("024000038");
				ShowMessage (str, ENUM.MsgType.Common);

				PanelManager.Instance.GetPopPanelScript<Popup_ALLGuildList> (ENUM.PopPanelType.ALLGuildList).UpdateList (guild_ID, ENUM.GuildState.Waiting);
			} 
			else 
			{//自由
				str = Localization.GetString ("024000041", new object[]{ guildData.corps_name});
				PanelManager.Instance.GetPopPanelScript<Popup_ALLGuildList> (ENUM.PopPanelType.ALLGuildList).JoinSuccess (str, guildData.corps_name);
			}
		}
	}

	void OnSystem_Corps_Join_Quickly(bool isSuccess, int errorCode, System.Object userData)
	{
		if (isSuccess) 
		{//自由
			string str = string.Empty;

			// The guild name comes from GameAPI's stored quick-join result, not from guildData.
			str = Localization.GetString ("024000041", new object[]{ GameAPI.Instance.GetSystem_Corps_Join_Quickly ().guild_name});

			PanelManager.Instance.GetPopPanelScript<Popup_ALLGuildList> (ENUM.PopPanelType.ALLGuildList).JoinSuccess (str, GameAPI.Instance.GetSystem_Corps_Join_Quickly ().guild_name);
		}
	}

	/// <summary>
	/// Success resets the list entry to Null. Failure uses the error code itself as the
	/// localization key.
	/// </summary>
	void OnSystem_Corps_Application_Cancel(bool isSuccess, int errorCode, System.Object userData)
	{
		if (isSuccess) 
		{
			ShowMessage (Localization.GetString ("024000017"), ENUM.MsgType.Common);

			PanelManager.Instance.GetPopPanelScript<Popup_ALLGuildList> (ENUM.PopPanelType.ALLGuildList).UpdateList (guild_ID, ENUM.GuildState.Null);
		}
		else
		{
			ShowMessage (Localization.GetString (errorCode.ToString()), ENUM.MsgType.Common);
		}
	}

	void OnClickFunction(GameObject btn)
	{
		if (btn == join_btn) 
		{
			AudioManager.Instance.PlayEffect ("sys_ui_con02");
			GameAPI.Instance.System_Corps_Application (guild_ID, OnSystem_Corps_Application);
		} 
		else if (btn == fastJoin_btn) 
		{
			AudioManager.Instance.PlayEffect ("sys_ui_con02");
			GameAPI.Instance.System_Corps_Join_Quickly (OnSystem_Corps_Join_Quickly);
		} 
		else if (btn == cancel_btn) 
		{
			AudioManager.Instance.PlayEffect ("sys_ui_con02");
			string str = Localization.GetString ("024000098", new object[]{guildData.corps_name});
			// Only asks for confirmation here. The request is sent by CancelJoin if the player
			// confirms.
			ShowMessage (str, ENUM.MsgType.Other, new UnityAction (CancelJoin));
		} 
		//rank
		else if (btn == rank_btn) 
		{
			AudioManager.Instance.PlayEffect ("sys_ui_con02");

			// Opens the leaderboard with argument 0 and closes the guild list popup.
			if (GameAPI.Instance.GetPlayer_Me ().user_data.level >= rankAct_lv) 
			{
				PanelManager.Instance.ShowPanel (ENUM.GamePanelType.Leaderboard, 0);
				PanelManager.Instance.ClosePopPanel (ENUM.PopPanelType.ALLGuildList);
			}
		}
	}
}
