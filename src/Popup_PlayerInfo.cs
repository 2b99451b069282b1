/*
 * Builds a player profile popup for either the local player or another player, filling title,
 * name, signature, power, level, guild, furthest stage, leader icon and a row of five party icons.
 * SetInfo must run before In, because it stores the isSelf flag from its command string and is the
 * only place userInfo is assigned, and SetInfomation reads both. In loads master data and, when
 * the local unit list is not cached yet, requests it first and only then fills the panel and calls
 * base.In. Party icons are spawned from a pool into the shared m_slotObjects list and returned to
 * the pool in OnOut.
 */
using System.Collections.Generic;
using ElneRo;
using APIClass;
using MasterClass;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Popup_PlayerInfo : GamePanel
{
	#region Parameter

	/// <summary>
	/// Prefab passed to the pool for each party slot icon.
	/// </summary>
	public GameObject unitIcon_obj;
	public GameObject stateRoot_obj;
	public GameObject power_obj;
	public GameObject guild_obj;
	public GameObject stage_obj;
	public GameObject playerId_obj;
	public GameObject lv_obj;
	public GameObject changeLeader_btn;
	public GameObject changeName_btn;
	public GameObject back_btn;
	
	public CharacterFrame leaderIcon_image;
	public Text title_text;
	public Text name_text;
	public Text signatureTip_text;
	
	public InputField signature_text;
	
	private const string ICON_OBJ_NAME = "UNIT_OBJ";
	/// <summary>
	/// Static, so every instance of this popup shares the list of spawned slot icons that OnOut
	/// despawns.
	/// </summary>
	public static List<GameObject> m_slotObjects = new List<GameObject>();
	
	private bool isSelf = false;
	/// <summary>
	/// Cached profile data, refreshed from GameAPI on every SetInfo call; all display fields come
	/// from its userinfo_data.
	/// </summary>
	private Player_User_Info userInfo;
	
	//MasterData Param
	private Dictionary<string, Stage_Data> stage_data;
	private Dictionary<string, Quality_Disp_Data> quality_Disp_Data;
	private Dictionary<string, Character_Data> character_data;
	
	/// <summary>
	/// Signature length limit in characters; SendSignature multiplies it by _byte to get a byte
	/// budget.
	/// </summary>
	private int max_textCount = 30;
	private int maxPartyMember = 5;
	private int _byte = 3;
	
	/// <summary>
	/// Filled by each GetMaster_Data call in In and handed to ResetMasterData in Out, so the tables
	/// loaded here are released together.
	/// </summary>
	private List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();
	#endregion
	
	#region Main Method
	
	#region MonoBehaviour

	void Start ()
	{
		EventListener.Get(back_btn).onClick 		    += OnClickFunction;
		EventListener.Get(changeName_btn).onClick 	    += OnClickFunction;
		EventListener.Get(changeLeader_btn).onClick		+= OnClickFunction;
		// Sends the signature whenever editing ends; the input field is enabled only for the local
		// player, so only they can trigger this.
		signature_text.onEndEdit.AddListener(delegate (string text) { SendSignature(signature_text.textComponent); });
	}
	#endregion
	
	#region Override
	
	public override void In()
	{
		// Set MasterData.
		stage_data 			= MasterDataManager.instance.GetMaster_Data<Dictionary<string, Stage_Data>>(ENUM.MasterData.stage_data, resetList);
		quality_Disp_Data 	= MasterDataManager.instance.GetMaster_Data<Dictionary<string, Quality_Disp_Data>>(ENUM.MasterData.quality_disp_data, resetList);
		character_data 		= MasterDataManager.instance.GetMaster_Data<Dictionary<string, Character_Data>>(ENUM.MasterData.character_data, resetList);
		
		// When units are not cached, the fill and base.In are deferred to OnGetPlayerUnit.
		if(GameAPI.instance.GetPlayer_Unit() == null){
			GameAPI.instance.Player_Unit(OnGetPlayerUnit);
		}else{
			Utility.GetComponent<Text>(changeLeader_btn, "Btn_Text").text = Localization.GetString("021000013");
			SetInfomation();
			base.In();
		}
	}
	
	protected override void OnOut ()
	{
		PoolManager.instance.DespawnList(ICON_OBJ_NAME, m_slotObjects);
	}
	
	public override void Out(UnityAction action)
	{
		// Reset MasterData.
		MasterDataManager.instance.ResetMasterData(resetList);
		
		base.Out(action);
	}
	
	/// <summary>
	/// _data[0] is a command string; UpdateNickName and UpdateLeader also read _data[1].
	/// </summary>
	public override void SetInfo(params object[] _data)
	{
		if(Utility.LoadString(_data[0], string.Empty) == "UpdateNickName"){
			UpdateNickName(Utility.LoadString(_data[1], string.Empty));
		}else if(Utility.LoadString(_data[0], string.Empty) == "GetFriendInfo"){
			isSelf = false;
		}else if(Utility.LoadString(_data[0], string.Empty) == "GetMyInfo"){
			isSelf = true;
		}else if(Utility.LoadString(_data[0], string.Empty) == "UpdateLeader"){
			// Refreshes the leader icon from an id alone, without the level, star or quality
			// values SetInfomation passes.
			leaderIcon_image.SetInfo(Utility.LoadString(_data[1], string.Empty));
		}
		
		// Runs after every command, so userInfo always reflects the latest cached profile.
		userInfo = GameAPI.instance.GetPlayer_User_Info();
	}
	#endregion
	
	#endregion
	
	#region Sub Method
	
	private void SetInfomation()
	{
		string titleString = string.Empty;
		string signatureTipString = string.Empty;
		
		if(isSelf){
			titleString = Localization.GetString("021000001");
			
			ObjValueManager.instance.SetText(playerId_obj, Localization.GetString("032000008"), GameAPI.instance.GetLogin().uid);
			playerId_obj.SetActive(true);
			signature_text.enabled = true;
		}else{
			titleString = Localization.GetString("021000014");
			playerId_obj.SetActive(false);
			signature_text.enabled = false;
		}
		
		// An empty signature shows a localized placeholder tip instead.
		signatureTipString = userInfo.userinfo_data.signature == string.Empty ? Localization.GetString("021000016") : userInfo.userinfo_data.signature;
		
		// Set PlayerInfo and UI bar.
		title_text.text 		= titleString;
		name_text.text 			= DataManager.instance.GetNickName(GameAPI.instance.GetPlayer_User_Info().userinfo_data.nickname);
		signatureTip_text.text 	= signatureTipString;
		
		changeLeader_btn.SetActive(isSelf);
		
		stateRoot_obj.SetActive(true);
		changeName_btn.SetActive(isSelf);
		
		// Resets the state block to its local origin each time the panel is filled.
		stateRoot_obj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

		// Own power comes from the locally computed party power and own level from the local
		// player data; another player's values come from the server profile.
		if(isSelf){
			ObjValueManager.instance.SetText(power_obj, Localization.GetString("021000017"), DataManager.instance.GetPartyPower().ToString());
			ObjValueManager.instance.SetText(lv_obj, Localization.GetString("021000002"), GameAPI.instance.GetPlayer_Me().user_data.level.ToString());
		}else{
			ObjValueManager.instance.SetText(power_obj, Localization.GetString("021000017"), userInfo.userinfo_data.unit_total_power.ToString());
			ObjValueManager.instance.SetText(lv_obj, Localization.GetString("021000002"), userInfo.userinfo_data.level.ToString());
		}
		
		signature_text.text = userInfo.userinfo_data.signature;
		
		string guildName = string.Empty;
		
		// An empty guild name is shown as a localized placeholder.
		guildName = userInfo.userinfo_data.guild_name == string.Empty ? Localization.GetString("021000015") : userInfo.userinfo_data.guild_name;
		
		ObjValueManager.instance.SetText(guild_obj, Localization.GetString("021000003"), guildName);
		ObjValueManager.instance.SetText(stage_obj, Localization.GetString("021000004"), GetStageName());
		
		signature_text.text = userInfo.userinfo_data.signature;
		
		leaderIcon_image.SetInfo(userInfo.userinfo_data.leader_unit, userInfo.userinfo_data.leader_unit_lv, userInfo.userinfo_data.leader_unit_star_lv, userInfo.userinfo_data.leader_unit_quality_lv);
		
		if(isSelf){
			// Both branches spawn exactly maxPartyMember icons, filling unused slots with empty
			// frames.
			SetSelfParty();
		}else{
			SetOtherPlayerParty();
		}
	}
	
	private string GetStageName()
	{
		// A player with no recorded main stage is shown as being on "main_0101"; the id must exist
		// as a key in stage_data.
		string stageId = userInfo.userinfo_data.main_stage == string.Empty ? "main_0101" : userInfo.userinfo_data.main_stage;
		
		string mainName = stage_data[stageId].name;
		string subTitle = stage_data[stageId].sub_title;
		
		string norString = string.Empty;
		
		if(DataManager.instance.GetStageAreaType(stageId) == ENUM.AreaType.Normal){
			norString = Localization.GetString("010000047");
		}
		
		// Builds prefix + name + " " + subtitle, where the prefix is a localized word only for
		// Normal-area stages and empty otherwise.
		return norString + Localization.GetString(mainName) + " " + Localization.GetString(subTitle);
	}
	
	private void SetSelfParty()
	{
		for(int i=0; i<maxPartyMember; i++){
			// A slot is empty when its index is past the end of unit_list or its entry is 0; for
			// example, unit_list {12, 0, 7} gives filled slots 0 and 2 and empty slots 1, 3 and 4.
			if(i < userInfo.userinfo_data.unit_list.Length && userInfo.userinfo_data.unit_list[i] != 0){
				GameObject icon = PoolManager.instance.SpawnInList(ICON_OBJ_NAME, unitIcon_obj, m_slotObjects);
				
				string unitId = "";
				unitId = userInfo.userinfo_data.unit_list[i].ToString();
				
				// Level, star and quality are looked up from the local unit data by id, which only
				// the local player has.
				icon.GetComponent<CharacterFrame>().SetInfo(unitId, DataManager.instance.GetUnitData(unitId).lv, DataManager.instance.GetUnitData(unitId).star_lv, DataManager.instance.GetUnitData(unitId).quality_lv);
				icon.SetActive(true);
			}else{
				GameObject icon = PoolManager.instance.SpawnInList(ICON_OBJ_NAME, unitIcon_obj, m_slotObjects);
				
				icon.GetComponent<CharacterFrame>().SetInfo(string.Empty);
				icon.SetActive(true);
			}
		}
	}
	
	private void SetOtherPlayerParty()
	{
		// Other players' slots use the separately fetched team info, with each entry already
		// holding its own unit id and levels.
		Player_User_Teaminfo userTeamInfo = GameAPI.instance.GetPlayer_User_Teaminfo();
		
		for(int i=0; i<maxPartyMember; i++){
			if(i < userTeamInfo.teaminfo_data.Length){
				GameObject icon = PoolManager.instance.SpawnInList(ICON_OBJ_NAME, unitIcon_obj, m_slotObjects);
				
				icon.GetComponent<CharacterFrame>().SetInfo(userTeamInfo.teaminfo_data[i].unit_id, userTeamInfo.teaminfo_data[i].lv, userTeamInfo.teaminfo_data[i].star_lv, userTeamInfo.teaminfo_data[i].quality_lv);
				icon.SetActive(true);
			}else{
				GameObject icon = PoolManager.instance.SpawnInList(ICON_OBJ_NAME, unitIcon_obj, m_slotObjects);
				
				icon.GetComponent<CharacterFrame>().SetInfo(string.Empty);
				icon.SetActive(true);
			}
		}
	}
	
	public void SendSignature(Text text)
	{
		// An empty signature is replaced by the placeholder text, which is then checked and sent
		// like any other text.
		if(text.text == string.Empty)
			text.text = Localization.GetString("021000016");
		
		// Byte budget is _byte * max_textCount = 3 * 30 = 90 bytes; on failure a message is shown
		// and nothing is sent.
		if(!GameManager.instance.CheckTextBytes(text.text, _byte * max_textCount)){
			PanelManager.instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("021000012"), MessageType.Confirm);
			return;
		}
		
		if(!GameManager.instance.CheckTextLegal(text.text)){
			PanelManager.instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("024000036"), MessageType.Confirm);
			return;
		}
		// The text is passed again as user data so OnPlayerSetSignature can write the accepted
		// value back to the input field.
		GameAPI.instance.Player_Set_Signature(text.text, OnPlayerSetSignature, false, text.text);
	}
	
	public void UpdateNickName(string nickName)
	{
		name_text.text = nickName;
	}
	#endregion
	
	#region Network Callback
	
	/// <summary>
	/// On failure nothing changes, so the input field keeps whatever was typed.
	/// </summary>
	void OnPlayerSetSignature (bool isSuccess, int errorCode, object user_data)
	{
		if(!isSuccess)
			return;
		
		signature_text.text = Utility.LoadString(user_data, string.Empty);
	}
	
	/// <summary>
	/// Completes the deferred part of In; if the request fails, the panel is not filled and base.In
	/// is not called.
	/// </summary>
	void OnGetPlayerUnit (bool isSuccess, int errorCode, object user_data)
	{
		if(!isSuccess)
			return;
		
		Utility.GetComponent<Text>(changeLeader_btn, "Btn_Text").text = Localization.GetString("021000013");
		SetInfomation();
		base.In();
	}
	#endregion
	
	#region Button Event
	
	void OnClickFunction(GameObject btn)
	{
		if(btn == back_btn){
			AudioManager.instance.PlayEffect("sys_ui_clo");
			GamePanelManager.instance.ClosePopup(ENUM.PopPanelType.PlayerInfo);
		}else if(btn == changeName_btn){
			AudioManager.instance.PlayEffect("sys_ui_con02");
			// Configures the target popup with SetPopPanelInfo before ShowPopPanel opens it, both
			// here and in the leader branch.
			PanelManager.instance.SetPopPanelInfo(ENUM.PopPanelType.ChangeName, ENUM.ChangeNameType.Player);
			
			PanelManager.instance.ShowPopPanel(ENUM.PopPanelType.ChangeName);
		}else if(btn == changeLeader_btn){
			AudioManager.instance.PlayEffect("sys_ui_con02");
			PanelManager.instance.SetPopPanelInfo(ENUM.PopPanelType.SelectUnit, ENUM.SelectType.Leader);
			PanelManager.instance.ShowPopPanel(ENUM.PopPanelType.SelectUnit);
		}
	}
	#endregion
}
