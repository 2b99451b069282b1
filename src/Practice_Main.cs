/*
 * Drives a practice screen where each stat type of one character is levelled up by spending the
 * soul mine item. In loads master data, queries the player's practice levels from the server,
 * loads the background and then calls ChangeChar, which renames the stat buttons to the
 * character's practice type keys and selects the first one. From then on the selected button's
 * name is the practice type key that cost, level and bonus text are read from. A level-up costs
 * (current level + 1) * lingling_consumption; after the server accepts it, the cached level is
 * incremented, power is recomputed, items are deducted locally and the texts are refreshed.
 */
using UnityEngine;
using System.Collections.Generic;
using ElneRo;
using UnityEngine.Events;
using UnityEngine.UI;
using MasterClass;
using APIClass;


public class Practice_Main : GamePanel
{
	// Panel Work
	public GameObject[] stateBtnObjArray;
	public GameObject practiceBtnObj;
	public GameObject infoBtnObj;
	public GameObject selectEffectObj;
	public GameObject power_show_obj;
	
	public Text messageText;
	public Text practiceBtnText;
	public Text practiceLvText;
	public Text practiceValueText;
	public Text soulMineHaveText;
	public Text soulMineCostText;
	public Text maxPracticeLvText;
	
	public CharacterFrame characterFrameScript;
	public RawImage characterRawImage;
	public RawImage characterNameRawImage;
	public RawImage background_RawImage;
	public Text stateTitleText;
	
	public ParticleSystem level_up_particle;
	
	private string targetCharId;
	/// <summary>
	/// Currently selected stat button; its name is the active practice type key.
	/// </summary>
	private GameObject targetStateObjSelected;
	
	private int maxPracticeLv;
	/// <summary>
	/// Prefix of localization keys for stat names, completed by a two-digit stat number in
	/// GetCharAttributeStr.
	/// </summary>
	private const string CHARACTER_ATTRIBUTES_HEAD_STR = "0370000";
	
	/// <summary>
	/// Practice level per type key for the current character, taken from the query data in
	/// ChangeChar.
	/// </summary>
	private Dictionary<string, int> playerUnitPracticeDataDic;
	/// <summary>
	/// Anchored position the character image is reset to on every character change.
	/// </summary>
	private Vector2 defaultPosi = new Vector2(-425.0f, -99.0f);
	
	// MasterData
	public Game_Settings_Table_Data master_GameSettingTable;
	public Dictionary<string, Practice_Data> master_Practice;
	public Dictionary<string, Character_Data> master_Character;
	public Dictionary<string, Quality_Disp_Data> master_QualityDisp;
	
	/// <summary>
	/// Collects the master tables loaded in SetMasterData so Out can release them together.
	/// </summary>
	private List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();
	
	#region Main Method
	
	#region MonoBehaviour
	void Awake()
	{
		RegisterBtnEvent();
		
		SetUILocalizationLabel();
	}
	#endregion
	
	void RegisterBtnEvent()
	{
		foreach(GameObject child in stateBtnObjArray){
			// Assignment rather than +=, so each button ends up with exactly this one handler.
			EventListener.Get(child).onClick = OnClickFunction;
		}
		
		EventListener.Get(practiceBtnObj).onClick = OnClickFunction;
		EventListener.Get(infoBtnObj).onClick = OnClickFunction;
	}
	
	void SetUILocalizationLabel()
	{
		messageText.text = Localization.GetString("028000003");
		maxPracticeLvText.text = Localization.GetString("028000007");
		practiceBtnText.text = Localization.GetString("028000008");
	}
	
	void OnClickFunction(GameObject clickedObj)
	{
		AudioManager.instance.PlayEffect("sys_ui_con02");
		
		// Stat buttons are recognised by their parent being named "State", because their own names
		// are replaced by type keys.
		if(clickedObj.transform.parent.name == "State"){ //State
			SelectState(clickedObj);
		}else if(clickedObj == infoBtnObj){ //Info
			PanelManager.instance.SetPopPanelInfo(ENUM.PopPanelType.Information, "028000005");
			PanelManager.instance.ShowPopPanel(ENUM.PopPanelType.Information);
		}else if(clickedObj == practiceBtnObj){ //Practice
			if( PracticeLvIsMax() ){
				PanelManager.instance.ShowToastMessage(Localization.GetString("028000006"), 1.0f);
				return;
			}
			string practiceTypeKey = targetStateObjSelected.name;
			Practice_Data.Value_Type master_TypeData = master_Practice[targetCharId].value_type[practiceTypeKey];
			
			// Cost is (current level + 1) * lingling_consumption; for example, level 4 with a
			// consumption of 10 costs 50.
			int cost = (GameAPI.instance.GetPlayer_Practice_Query().practice_data[targetCharId][practiceTypeKey] + 1) * (master_TypeData.lingling_consumption);
			int haveSoulMine = DataManager.instance.GetPlayerItem(CONST.SOUL_MINE_ITME_KEY);
			
			// Too few items opens the item-source popup instead of sending the request.
			if(haveSoulMine < cost){
				PanelManager.instance.SetPopPanelInfo(ENUM.PopPanelType.ItemGetWay, CONST.SOUL_MINE_ITME_KEY, false);
				PanelManager.instance.ShowPopPanel(ENUM.PopPanelType.ItemGetWay);
				return;
			}
			
			GameAPI.instance.Player_Practice_Lv_Up(Utility.LoadInt(targetCharId), Utility.LoadInt(practiceTypeKey),  delegate(bool isSuccess, int errorCode, object userData) {
				if(isSuccess){
					// Power is read before and after the local level increment so PowerUpShow gets
					// the old value and the gain.
					int playerPreviouslyPower = CharacterStatManager.instance.GetPower(targetCharId);
					
					GameAPI.instance.GetPlayer_Practice_Query().practice_data[targetCharId][practiceTypeKey]++;
					CharacterStatManager.instance.ShouldCheckPower(targetCharId);
					int playerLaterPower = CharacterStatManager.instance.GetPower(targetCharId);
					
					// The item count is deducted locally using the cost computed before the
					// request was sent.
					DataManager.instance.DeductPlayerItem(CONST.SOUL_MINE_ITME_KEY, cost);
					PanelManager.instance.GetPanelScript<Member_Bot>(ENUM.GamePanelType.Equip, ENUM.PanelType.Bottom).RefreshAllCharsRedPoint();
					
					RefreshAllValueText();
					
					level_up_particle.Play();
					power_show_obj.GetComponent<PowerUpShow>().ShowPower(playerPreviouslyPower, playerLaterPower - playerPreviouslyPower);
				}
			});
		}
	}
	
	void SetMasterData()
	{
		// Set MasterData.
		master_Practice 	 = MasterDataManager.instance.GetMaster_Data<Dictionary<string, Practice_Data>>(ENUM.MasterData.practice_data, resetList);
		master_Character 	 = MasterDataManager.instance.GetMaster_Data<Dictionary<string, Character_Data>>(ENUM.MasterData.character_data, resetList);
		master_GameSettingTable = MasterDataManager.instance.GetMaster_Data<Game_Settings_Table_Data>(ENUM.MasterData.game_settings_table_data, resetList);
		master_QualityDisp = MasterDataManager.instance.GetMaster_Data<Dictionary<string, Quality_Disp_Data>>(ENUM.MasterData.quality_disp_data, resetList);
	}
	#endregion
	
	#region Override
	
	public override void In()
	{
		SetMasterData();
		
		string charId = GameManager.instance.GetFirstCharIdInUseParty();
		maxPracticeLv = master_GameSettingTable.practice_level_max;
		
		// Everything after the query, including base.In, happens only on success and after the
		// background finishes loading.
		GameAPI.instance.Player_Practice_Query(delegate(bool isSuccess, int errorCode, object userData) {
			if (isSuccess){
				AssetBundleManager.instance.LoadBackground("practice_bg", background_RawImage, delegate() {
					Utility.SetAlpha(background_RawImage.transform, 1.0f);
					
					// A character chosen through SetInfo before the query returns wins over the
					// first character in the party.
					if(targetCharId.StringCheck()){
						charId = targetCharId;
					}
					ChangeChar(charId);
					base.In();				    
				});
			}
		});
	}
	
	protected override void OnOut ()
	{
		GameManager.instance.SetTextureNull(true, background_RawImage, characterRawImage, characterNameRawImage);
		// The first flag differs for the frame texture versus the full-size images; both calls
		// clear textures when the panel closes.
		GameManager.instance.SetTextureNull(false, characterFrameScript.char_RawImage);
	}
	
	public override void Out(UnityAction action)
	{
		// Reset MasterData.
		MasterDataManager.instance.ResetMasterData(resetList);
		
		// Reset CharacterStatManager's MasterData.
		CharacterStatManager.instance.ResetMasterData();
		
		base.Out(action);
	}
	
	public override void SetInfo(params object[] _data)
	{
		string charId = Utility.LoadString(_data[0]);
		
		// _data[0] is the character id; ids failing StringCheck are ignored by ChangeChar.
		ChangeChar(charId);
	}
	
	void ChangeChar(string charId)
	{
		if(charId.StringCheck()){
			targetCharId = charId;
			// Requires that the query data contains an entry for this character.
			playerUnitPracticeDataDic = GameAPI.instance.GetPlayer_Practice_Query().practice_data[targetCharId];
			

			AssetBundleManager.instance.LoadCharacter(targetCharId, characterRawImage, delegate() {
				Utility.SetAlpha(characterRawImage.transform, 1.0f);
			});
			AssetBundleManager.instance.LoadCharacterName(targetCharId, characterNameRawImage, delegate() {
				characterNameRawImage.SetNativeSize();
			});

			RectTransform charPosition = characterRawImage.GetComponent<RectTransform>();
			charPosition.anchoredPosition = defaultPosi;
			
			GameManager.instance.SetCharTexture(ENUM.CharDisplayType.wide, targetCharId, characterRawImage);
			characterFrameScript.SetInfo(targetCharId);
			
			// Selection returns to the first stat button whenever the character changes.
			targetStateObjSelected = stateBtnObjArray[0];
			
			SetStateArray();
			SelectState(stateBtnObjArray[0]);
		}
	}
	
	void SetStateArray()
	{
		int index = 0;
		// Button i receives the i-th key in enumeration order, so stateBtnObjArray needs at least
		// as many entries as the character has practice types.
		foreach (string key in master_Practice[targetCharId].value_type.Keys) {
			stateBtnObjArray[index].name = key;
			
			// TitleString
			Utility.GetComponent<Text>(stateBtnObjArray[index], "Title_Text").text = GetCharAttributeStr(key);
			// Icon sprite name is the default fighting-icon name followed by the key as an
			// integer.
			Utility.GetComponent<Image>(stateBtnObjArray[index], "Image").sprite = SpriteManager.instance.LoadSprite(CONST.FIGHTING_ICON_DEFAULT_NAME + Utility.LoadInt(key));
			RefreshNextLvPlusAttributeText(stateBtnObjArray[index], key);
			index++;
		}
	}
	
	void RefreshAllValueText( string _practiceTypeKey = "")
	{
		// An empty argument falls back to the selected button's name; the same fallback is used by
		// PracticeLvIsMax and RefreshNextLvPlusAttributeText.
		string practiceTypeKey = _practiceTypeKey == string.Empty ? targetStateObjSelected.name : _practiceTypeKey;
		
		// At max level the cost texts are hidden and the max-level label is shown instead.
		bool practiceLvIsMax = playerUnitPracticeDataDic[practiceTypeKey] >= maxPracticeLv;
		soulMineHaveText.gameObject.SetActive( !practiceLvIsMax );
		maxPracticeLvText.gameObject.SetActive( practiceLvIsMax );
		soulMineCostText.gameObject.SetActive( !practiceLvIsMax );
		
		if(!practiceLvIsMax){
			soulMineHaveText.text = "/ " + DataManager.instance.GetPlayerItem(CONST.SOUL_MINE_ITME_KEY);
			soulMineCostText.text = ((playerUnitPracticeDataDic[practiceTypeKey] + 1) * master_Practice[targetCharId].value_type[practiceTypeKey].lingling_consumption).ToString();

		}
		
		stateTitleText.text = GetCharAttributeStr(practiceTypeKey);
		
		RefreshNextLvPlusAttributeText(targetStateObjSelected, _practiceTypeKey);
		
		// Shows level as "current / max", for example "4 / 10", inside the localized format.
		practiceLvText.text = string.Format(Localization.GetString("028000004"), playerUnitPracticeDataDic[practiceTypeKey] + " / " + maxPracticeLv);
		soulMineHaveText.text = DataManager.instance.GetPlayerItem(CONST.SOUL_MINE_ITME_KEY).ToString();
		soulMineCostText.text = " / " + ((playerUnitPracticeDataDic[practiceTypeKey] + 1) * master_Practice[targetCharId].value_type[practiceTypeKey].lingling_consumption);
	}
	
	bool PracticeLvIsMax(string _practiceTypeKey = "")
	{
		string practiceTypeKey = _practiceTypeKey == string.Empty ? targetStateObjSelected.name : _practiceTypeKey;
		
		bool practiceLvIsMax = playerUnitPracticeDataDic[practiceTypeKey] >= maxPracticeLv;
		return practiceLvIsMax;
	}
	
	void RefreshNextLvPlusAttributeText(GameObject stateObj, string _practiceTypeKey = "")
	{
		string practiceTypeKey = _practiceTypeKey == string.Empty ? targetStateObjSelected.name : _practiceTypeKey;
		
		Practice_Data.Value_Type master_TypeData = master_Practice[targetCharId].value_type[practiceTypeKey];
		bool practiceLvIsMax = playerUnitPracticeDataDic[practiceTypeKey] >= maxPracticeLv;
		
		// Current bonus is level * lv_value_addition; for example, level 4 with an addition of 5
		// gives 20.
		string nowValuePlus = (playerUnitPracticeDataDic[practiceTypeKey] * master_TypeData.lv_value_addition).ToString();
		// Below max, the next level's increment is appended in green; at max nothing is appended.
		string nextValuePlus = practiceLvIsMax ? string.Empty : "<color=#91ff5d> +"+DataManager.instance.GetValueString(Utility.LoadInt(practiceTypeKey), master_TypeData.lv_value_addition, false)+"</color>";
		
		practiceValueText.text = string.Format(Localization.GetString("028000009"), nowValuePlus + nextValuePlus);
	}
	
	string GetCharAttributeStr(object type)
	{
		// The key is parsed to an int and padded to two digits, so key "3" gives "03" and the
		// localization key "037000003".
		string value = Utility.LoadInt(type).ToString("00");
		
		return Localization.GetString(CHARACTER_ATTRIBUTES_HEAD_STR + value);
	}
	
	void SelectState(GameObject stateObjselected)
	{
		string stateObjSelectedName = stateObjselected.name;
		
		targetStateObjSelected = stateObjselected;
		
		// Moves the highlight to the selected button's height, keeping x and z at zero.
		selectEffectObj.transform.localPosition = new Vector3(0.0f, stateObjselected.transform.localPosition.y , 0.0f);
		
		RefreshAllValueText();
	}
	#endregion
}
