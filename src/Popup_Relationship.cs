/*
 * Shows one unit's affection level and lets the player raise it by feeding gift items, and lists
 * the voice lines that each affection grade unlocks. In() loads the master tables, builds the list
 * of units to browse, reads the unit's level and exp, and fills the UI; base.In only runs once the
 * character art has loaded. A quick tap on a gift slot sends one gift to the server and
 * OnUnitIntimacyUp applies the result. A press held past a second runs the GiveGifts coroutine,
 * which feeds gifts locally and then sends them as one batch. CheckLevel and CheckState turn exp
 * gains into level-ups, tweens and grade-up popups, and every path shares favorite_Lv,
 * favorite_Exp, favorite_nextExp and favorite_grade as the running state. One-click giving plans
 * per-slot counts in OneClickGiveGifts, and the public OneClickCheckLv applies a resulting level
 * and deducts those counts.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MasterClass;
using ElneRo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Popup_Relationship : GamePanel
{
	/// <summary>
	/// Rebuilt by CheckLevel and OneClickCheckLv on every level-up. Each sequence pulses the stat
	/// and level texts and refreshes the stat line in the middle of the pulse.
	/// </summary>
	private Sequence level_up_sequence;

	/// <summary>
	/// The speech bubble tween from Show_Message. Callers kill it before they start a new message
	/// while the bubble is still active, so two sequences never drive talking_obj at once.
	/// </summary>
	private Sequence talk_sequence;

	private Sequence gift_sequence;

	public RawImage character_image;

	public GameObject character;

	public GameObject relation_tab;

	public GameObject sound_tab;

	public GameObject relationship_panel;

	public GameObject sound_panel;

	public GameObject relationship;

	public GameObject[] relationship_obj;

	public Text[] gift_exp_text;

	public GameObject one_click_obj;

	public Image bar_image;

	public GameObject sound_obj;

	public GameObject bar_obj;

	public GameObject talking_obj;

	public GameObject close_btn;

	public GameObject power_show_obj;

	public Text add_value_title;

	public Text add_value_text;

	public Text level_text;

	public Text title_text;

	public Text bar_now_exp_text;

	public Text bar_max_exp_text;

	public ParticleSystem feed_particle;

	public GameObject feed_effect;

	public ParticleSystem level_up_particle;

	public GameObject right_char_btn;

	public GameObject left_char_btn;

	/// <summary>
	/// Local position that the character is moved back to by In and ChangeUnit.
	/// </summary>
	private Vector2 character_position = new Vector2(-620f, -150f);

	/// <summary>
	/// Pooled feed effects spawned by GiveGifts. Reset, SwitchTab and CheckState return them to the
	/// pool under FEED_PARTICLE.
	/// </summary>
	private List<GameObject> m_Feed_Particle_List = new List<GameObject>();

	/// <summary>
	/// Pooled voice slots spawned by CreatSoundOneSlot. SwitchTab despawns them before it rebuilds
	/// the list, so slots do not pile up across tab switches.
	/// </summary>
	private List<GameObject> m_Sound_Obj_List = new List<GameObject>();

	private readonly string FEED_PARTICLE = "Feed_Effect";

	private readonly string SOUND_OBJ = "Sound_Obj";

	/// <summary>
	/// Key into every per-unit master table and into the cached player unit data. Set by SetInfo
	/// and ChangeUnit, and converted with Utility.LoadInt for API calls.
	/// </summary>
	private string unit_id;

	/// <summary>
	/// Level and leftover exp that OneClickGiveGifts predicts. They are passed to the one-click
	/// popup.
	/// </summary>
	private int tmp_oneclick_favorite_lv;

	private float tmp_oneclick_favorite_exp;

	/// <summary>
	/// Shared scratch for the current slot's material id. OnUnitIntimacyUp declares its own local
	/// of the same name.
	/// </summary>
	private string gift_name;

	/// <summary>
	/// Exp per gift, index-aligned with relationship_obj and material_list. In sizes it to the slot
	/// count, and ChangeUnit overwrites it in place.
	/// </summary>
	public int[] gift_exp;

	private int[] grade_max_lv;

	/// <summary>
	/// Display name for each grade, indexed by grade minus one. Filled by CountMaxLevel and read
	/// when building voice slots.
	/// </summary>
	private string[] grade_name;

	/// <summary>
	/// Stat names and values from the last SetStateValueText, handed to the grade-up popups.
	/// </summary>
	private string[] type_name;

	private string[] type_name_value;

	/// <summary>
	/// Per-slot gift counts planned by OneClickGiveGifts. OneClickCheckLv deducts them, so the
	/// planning step must run first.
	/// </summary>
	private int[] give_gifts_num;

	private int favorite_Lv;

	private int favorite_maxLv;

	/// <summary>
	/// Last level that CheckLevel has acted on. A difference from favorite_Lv means a level-up has
	/// not been animated yet.
	/// </summary>
	private int favorite_tmpLv;

	private float favorite_Exp;

	/// <summary>
	/// Exp needed to go from favorite_Lv to the next level: the table's exp for the next level
	/// times talent_magnification, rounded up.
	/// </summary>
	private float favorite_nextExp;

	/// <summary>
	/// One-based grade of the current level, used as RELATIONSHIP_BG[favorite_grade - 1].
	/// CheckState advances it when the level's table grade changes.
	/// </summary>
	private int favorite_grade;

	private float talent_magnification;

	private float add_value_type;

	/// <summary>
	/// Set by CheckState when a grade changes, so the GiveGifts loop stops feeding. The loop clears
	/// it again when it stops.
	/// </summary>
	private bool is_state_up;

	/// <summary>
	/// Set on any level-up. Closing the popup or switching units then recomputes and stores the
	/// unit's power.
	/// </summary>
	private bool is_level_up;

	private bool isPressed;

	/// <summary>
	/// Seconds the current gift press has lasted. Update adds to it while isPressed, and a new
	/// press resets it to 0.
	/// </summary>
	private float press_time;

	/// <summary>
	/// 1 selects the relationship tab and 2 selects the voice tab.
	/// </summary>
	public int tab_type = 1;

	/// <summary>
	/// True from a grade-up until SetIsInGrade clears it. While set, CheckState skips the power-up
	/// display.
	/// </summary>
	private bool is_in_grade;

	/// <summary>
	/// Position of unit_id in SelectUnit_List, moved with wrap-around by the left and right
	/// buttons.
	/// </summary>
	private int now_unit_index;

	private List<float> AddValueType_List = new List<float>();

	/// <summary>
	/// Units the arrows cycle through: the active party's members first, then every other owned
	/// unit.
	/// </summary>
	private List<string> SelectUnit_List = new List<string>();

	private Dictionary<string, Char_Intimacy_Data> char_intimacy_data;

	private Dictionary<string, Character_Data> character_data;

	private Dictionary<string, Item_Data> item_data;

	private Dictionary<string, Intimacy_Lv_Data> intimacy_lv_data;

	private Dictionary<string, Char_Voice_Info_Data> char_voice_info_data;

	private Game_Settings_Table_Data game_settings_table_data;

	private Dictionary<string, Role_Ambiguous_Value_Data> role_ambiguous_value_data;

	/// <summary>
	/// Collects the master data kinds that SetMasterData loads, so Out can release exactly those.
	/// </summary>
	private List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();

	/// <summary>
	/// Grade backgrounds, indexed by grade minus one, which supports grades 1 to 5.
	/// </summary>
	private readonly List<string> RELATIONSHIP_BG = new List<string> { "member_button_feeling1", "member_button_feeling2", "member_button_feeling3", "member_button_feeling4", "member_button_feeling5" };

	/// <summary>
	/// Maps a character's talent value to its exp multiplier. A talent outside 11 to 14 makes the
	/// lookup in SetCharInfo throw KeyNotFoundException.
	/// </summary>
	private readonly Dictionary<int, float> TALENTOFMAGNIFICATION = new Dictionary<int, float>
	{
		{ 11, 1f },
		{ 12, 2f },
		{ 13, 3f },
		{ 14, 4f }
	};

	/// <summary>
	/// Button handlers and static labels are set once per instance; later In calls reuse them.
	/// </summary>
	private void Awake()
	{
		RegisterBtnEvent();
		SetUILocalizationLabel();
	}

	/// <summary>
	/// The first argument is the unit id; a value that cannot be read becomes an empty string.
	/// </summary>
	public override void SetInfo(params object[] _data)
	{
		unit_id = Utility.LoadString(_data[0], string.Empty);
	}

	/// <summary>
	/// The order matters: master tables must load before anything reads them, and SetCharInfo must
	/// set level and exp before the bar, panel and max-level scan use them.
	/// </summary>
	public override void In()
	{
		SetMasterData();
		GetAllUnitList();
		is_level_up = false;
		SetCharInfo();
		Set_ExpBar(favorite_Exp, favorite_nextExp);
		SetGiftBtnInfo();
		SetRelationshipPanel();
		CountMaxLevel();
		SetStateValueText();
		// The relationship tab starts selected, so both tab visuals are set directly here without
		// going through SwitchTab.
		Utility.GetComponent<Image>(relation_tab, "Relationshiop_Tab_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.TAB_H_ON_SPRITE_NAME);
		Utility.GetComponent<Text>(relation_tab, "Relationship_Tab_Text").color = Utility.HexToColor(CONST.TAB_ON_TEXT_COLOR);
		Utility.GetComponent<Image>(sound_tab, "Sound_Tab_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.TAB_H_OFF_SPRITE_NAME);
		Utility.GetComponent<Text>(sound_tab, "Sound_Tab_Text").color = Utility.HexToColor(CONST.TAB_OFF_TEXT_COLOR);
		character.transform.localPosition = character_position;
		character_image.transform.localPosition = new Vector2(0f, 0f);
		// Each slot's gift exp comes from the item table through the unit's material list. Slot i
		// feeds material_list[i], so the list needs at least as many entries as there are slots.
		List<int> giftExpList = new List<int>();
		for (int i = 0; i < relationship_obj.Length; i++)
		{
			gift_name = char_intimacy_data[unit_id].material_list[i];
			giftExpList.Add(item_data[gift_name].exp);
			gift_exp_text[i].text = "+ " + item_data[gift_name].exp;
		}
		gift_exp = giftExpList.ToArray();
		// base.In runs only in the load callback, so the panel opens after the character texture
		// has been applied.
		MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacter(unit_id, character_image, delegate
		{
			MonoBehaviourSingleton<GameManager>.Instance.SetCharTexture(ENUM.CharDisplayType.narrow, unit_id, character_image);
			base.In();
		});
	}

	protected override void OnOut()
	{
		Reset();
	}

	/// <summary>
	/// Releases the master data recorded in resetList and the stat manager's data before the base
	/// close runs.
	/// </summary>
	public override void Out(UnityAction action)
	{
		MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
		MonoBehaviourSingleton<CharacterStatManager>.Instance.ResetMasterData();
		base.Out(action);
	}

	/// <summary>
	/// Puts the popup back in its relationship-tab state and returns all pooled effects and voice
	/// slots, so the next In starts clean.
	/// </summary>
	private void Reset()
	{
		relationship_panel.SetActive(true);
		sound_panel.SetActive(false);
		talking_obj.SetActive(false);
		character_image.texture = null;
		MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(FEED_PARTICLE, m_Feed_Particle_List);
		MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(SOUND_OBJ, m_Sound_Obj_List);
	}

	private void SetUILocalizationLabel()
	{
		Utility.GetComponent<Text>(relation_tab, "Relationship_Tab_Text").text = Localization.GetString("035000010");
		Utility.GetComponent<Text>(sound_tab, "Sound_Tab_Text").text = Localization.GetString("035000011");
		Utility.GetComponent<Text>(bar_obj, "Text").text = Localization.GetString("035000008");
		Utility.GetComponent<Text>(bar_obj, "Tips_Text").text = Localization.GetString("035000009");
		Utility.GetComponent<Text>(one_click_obj, "Text").text = Localization.GetString("036000155");
		add_value_title.text = Localization.GetString("035000007");
	}

	/// <summary>
	/// Every click goes to OnClickFunction, which tells the buttons apart by comparing objects.
	/// Gift slots use onPress instead, so they get both the press and the release.
	/// </summary>
	private void RegisterBtnEvent()
	{
		EventListener.Get(close_btn).onClick = OnClickFunction;
		EventListener.Get(relation_tab).onClick = OnClickFunction;
		EventListener.Get(sound_tab).onClick = OnClickFunction;
		EventListener.Get(character).onClick = OnClickFunction;
		EventListener.Get(one_click_obj).onClick = OnClickFunction;
		EventListener.Get(right_char_btn).onClick = OnClickFunction;
		EventListener.Get(left_char_btn).onClick = OnClickFunction;
		for (int i = 0; i < relationship_obj.Length; i++)
		{
			EventListener.Get(relationship_obj[i]).onPress = OnPressFunction;
		}
	}

	/// <summary>
	/// Reads level and exp from the cached player unit and derives the rest from the tables.
	/// Example: level 4, table exp 120 for level "5" and talent 13 give a multiplier of 3, so
	/// favorite_nextExp = Ceil(360) = 360. The intimacy table needs rows for both favorite_Lv and
	/// favorite_Lv + 1.
	/// </summary>
	private void SetCharInfo()
	{
		favorite_Lv = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_id].favorite_lv;
		favorite_tmpLv = favorite_Lv;
		talent_magnification = TALENTOFMAGNIFICATION[character_data[unit_id].talent];
		favorite_Exp = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_id].favorite_exp;
		favorite_nextExp = Mathf.Ceil(intimacy_lv_data[(favorite_Lv + 1).ToString()].exp * talent_magnification);
		favorite_grade = intimacy_lv_data[favorite_Lv.ToString()].grade;
		favorite_maxLv = game_settings_table_data.role_level_max;
	}

	/// <summary>
	/// Each load passes resetList, so the manager can record what this panel loaded.
	/// </summary>
	private void SetMasterData()
	{
		char_intimacy_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Char_Intimacy_Data>>(ENUM.MasterData.char_intimacy_data, resetList);
		character_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Character_Data>>(ENUM.MasterData.character_data, resetList);
		item_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Item_Data>>(ENUM.MasterData.item_data, resetList);
		intimacy_lv_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Intimacy_Lv_Data>>(ENUM.MasterData.intimacy_lv_data, resetList);
		char_voice_info_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Char_Voice_Info_Data>>(ENUM.MasterData.char_voice_info_data, resetList);
		game_settings_table_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Game_Settings_Table_Data>(ENUM.MasterData.game_settings_table_data, resetList);
		role_ambiguous_value_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Role_Ambiguous_Value_Data>>(ENUM.MasterData.role_ambiguous_value_data, resetList);
	}

	/// <summary>
	/// Shows, in each slot, that slot's material and how many the player owns.
	/// </summary>
	private void SetGiftBtnInfo()
	{
		for (int i = 0; i < relationship_obj.Length; i++)
		{
			gift_name = char_intimacy_data[unit_id].material_list[i];
			relationship_obj[i].GetComponent<Item_OneSlot>().SetInfo(gift_name, MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(gift_name), ENUM.ItemOneSlotType.Item);
		}
	}

	/// <summary>
	/// The popup closes itself on any frame where the PartyUnitSelect panel is no longer open.
	/// </summary>
	private void Update()
	{
		if (isPressed)
		{
			press_time += Time.deltaTime;
		}
		if (!MonoBehaviourSingleton<PanelManager>.Instance.HasPanel(ENUM.GamePanelType.PartyUnitSelect))
		{
			MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.Relationship);
		}
	}

	private void OnClickFunction(GameObject clickedObj)
	{
		if (clickedObj == close_btn)
		{
			// Closing resets to the relationship tab. If any level was gained, it flags the unit
			// info panel and recomputes and stores the unit's power.
			tab_type = 1;
			MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(SOUND_OBJ, m_Sound_Obj_List);
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_clo");
			if (is_level_up)
			{
				MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<PartyUnitInfo_Main>(ENUM.GamePanelType.PartyUnitInfo).isChangeStat = true;
				MonoBehaviourSingleton<CharacterStatManager>.Instance.ShouldCheckPower(unit_id);
				MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_id].power = MonoBehaviourSingleton<CharacterStatManager>.Instance.GetPower(unit_id);
				MonoBehaviourSingleton<CharacterStatManager>.Instance.ResetMasterData();
			}
			talking_obj.SetActive(false);
			SwitchTab(tab_type);
			AddValueType_List.Clear();
			MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.Relationship);
		}
		else if (clickedObj == relation_tab)
		{
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_bo");
			tab_type = 1;
			SwitchTab(tab_type);
		}
		else if (clickedObj == sound_tab)
		{
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_bo");
			tab_type = 2;
			SwitchTab(tab_type);
		}
		else if (clickedObj == character)
		{
			// The line pool depends on the grade: grade 3 yields the fields "quality_voice_3" and
			// "quality_3". Both are arrays, and a random index picks matching voice and text, so
			// words must be at least as long as voices.
			string voiceFieldName = "quality_voice_0";
			string wordFieldName = "quality_0";
			voiceFieldName = voiceFieldName.Replace("0", favorite_grade.ToString());
			wordFieldName = wordFieldName.Replace("0", favorite_grade.ToString());
			string[] voices = Utility.GetValue<string[]>(char_intimacy_data[unit_id], voiceFieldName);
			string[] words = Utility.GetValue<string[]>(char_intimacy_data[unit_id], wordFieldName);
			int lineIndex = Random.Range(0, voices.Length);
			string voice_field = voices[lineIndex];
			string word_field = words[lineIndex];
			// Stops the bubble's current tween so that Show_Message starts from a hidden bubble.
			if (talking_obj.activeSelf)
			{
				talk_sequence.Kill();
				talking_obj.SetActive(false);
			}
			Show_Message(voice_field, word_field);
		}
		else if (clickedObj == one_click_obj)
		{
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con01");
			// Counts the gift kinds the player has any of; zero blocks one-click giving.
			int ownedGiftKinds = 0;
			for (int i = 0; i < char_intimacy_data[unit_id].material_list.Length; i++)
			{
				if (MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(char_intimacy_data[unit_id].material_list[i]) != 0)
				{
					ownedGiftKinds++;
				}
			}
			// One-click needs room to level and at least one gift. The planned counts and
			// predicted result go to the RelationOneClick popup.
			if (favorite_Lv < favorite_maxLv && ownedGiftKinds != 0)
			{
				OneClickGiveGifts();
				object[] oneClickInfo = new object[5] { unit_id, favorite_Lv, tmp_oneclick_favorite_lv, tmp_oneclick_favorite_exp, give_gifts_num };
				MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.RelationOneClick, oneClickInfo);
				MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.RelationOneClick);
			}
			else if (ownedGiftKinds == 0)
			{
				MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("016000048"));
			}
			else if (favorite_Lv == favorite_maxLv)
			{
				MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("035000033"));
			}
		}
		else if (clickedObj == right_char_btn)
		{
			// Wraps from the last unit back to the first.
			if (now_unit_index == SelectUnit_List.Count - 1)
			{
				now_unit_index = 0;
			}
			else
			{
				now_unit_index++;
			}
			ChangeUnit(SelectUnit_List[now_unit_index]);
		}
		else if (clickedObj == left_char_btn)
		{
			// Wraps from the first unit to the last.
			if (now_unit_index == 0)
			{
				now_unit_index = SelectUnit_List.Count - 1;
			}
			else
			{
				now_unit_index--;
			}
			ChangeUnit(SelectUnit_List[now_unit_index]);
		}
	}

	/// <summary>
	/// Callback for a single gift: on success it takes the server's level and exp as authoritative,
	/// copies them into the cached player unit, then deducts one of the gift of the tapped slot
	/// locally. On failure it takes back the exp that the tap added.
	/// </summary>
	private void OnUnitIntimacyUp(bool isSuccess, int errorCode, object userData)
	{
		int slotIndex = Utility.LoadInt(userData);
		string gift_name = char_intimacy_data[unit_id].material_list[slotIndex];
		if (isSuccess)
		{
			favorite_Lv = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit_Intimacy_Up().favorite_lv;
			favorite_Exp = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit_Intimacy_Up().favorite_exp;
			// Exp is stored as an int in player data, so any fraction is dropped.
			MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_id].favorite_exp = (int)favorite_Exp;
			MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_id].favorite_lv = favorite_Lv;
			// CheckLevel sees that favorite_Lv differs from favorite_tmpLv, then plays the
			// level-up and recomputes favorite_nextExp.
			CheckLevel();
			MonoBehaviourSingleton<DataManager>.Instance.DeductPlayerItem(gift_name, 1);
			relationship_obj[slotIndex].GetComponent<Item_OneSlot>().SetInfo(gift_name, MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(gift_name), ENUM.ItemOneSlotType.Item);
			SetRelationshipPanel();
			Set_ExpBar(favorite_Exp, favorite_nextExp);
		}
		else
		{
			// Takes back the exp that the tap added locally before the request.
			favorite_Exp -= gift_exp[slotIndex];
			Set_ExpBar(favorite_Exp, favorite_nextExp);
		}
	}

	/// <summary>
	/// Runs on both the press and the release of a gift slot. The press scales the slot up and
	/// starts GiveGifts, which after one second only keeps going if the press is still held. A
	/// release before one second instead sends a single gift.
	/// </summary>
	private void OnPressFunction(GameObject giftObj, bool is_Pressed)
	{
		isPressed = is_Pressed;
		if (isPressed)
		{
			press_time = 0f;
		}
		for (int i = 0; i < relationship_obj.Length; i++)
		{
			if (!(giftObj == relationship_obj[i]))
			{
				continue;
			}
			gift_name = char_intimacy_data[unit_id].material_list[i];
			string voiceFieldName = "gift_voice_0";
			string wordFieldName = "gift_word_0";
			voiceFieldName = voiceFieldName.Replace("0", (i + 1).ToString());
			wordFieldName = wordFieldName.Replace("0", (i + 1).ToString());
			// Gift lines are per slot and one-based: slot 0 reads "gift_voice_1" and
			// "gift_word_1".
			string giftVoice = Utility.GetValue<string>(char_intimacy_data[unit_id], voiceFieldName);
			string giftWord = Utility.GetValue<string>(char_intimacy_data[unit_id], wordFieldName);
			if (favorite_Lv < favorite_maxLv && MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(gift_name) > 0)
			{
				MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_su01");
				// press_time restarts at each press, so only a press held past 1 second takes the
				// coroutine path.
				if (!isPressed && press_time < 1f)
				{
					// Exp is added locally for instant feedback. The item count is only deducted
					// once the server confirms in OnUnitIntimacyUp.
					favorite_Exp += gift_exp[i];
					Set_ExpBar(favorite_Exp, favorite_nextExp);
					feed_particle.Play();
					relationship_obj[i].GetComponent<Item_OneSlot>().SetInfo(gift_name, MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(gift_name), ENUM.ItemOneSlotType.Item);
					GiftsDotween(isPressed, i);
					if (talking_obj.activeSelf)
					{
						talk_sequence.Kill();
						talking_obj.SetActive(false);
					}
					Show_Message(giftVoice, giftWord);
					// The last argument, the slot index, comes back as userData, so
					// OnUnitIntimacyUp knows which gift to deduct or roll back.
					MonoBehaviourSingleton<GameAPI>.Instance.Player_Unit_Intimacy_Up(Utility.LoadInt(unit_id), i, OnUnitIntimacyUp, true, i);
				}
				else
				{
					GiftsDotween(isPressed, i);
					StartCoroutine(GiveGifts(MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(gift_name), i, gift_name, giftVoice, giftWord));
				}
			}
			else if (MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(gift_name) <= 0)
			{
				MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.ItemGetWay, gift_name);
				MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.ItemGetWay);
			}
			else if (favorite_Lv == favorite_maxLv)
			{
				MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("035000033"));
			}
			break;
		}
	}

	/// <summary>
	/// Feeds one gift every 0.1 seconds while the press is held, applying exp and deducting items
	/// locally, then sends all counts in one batch. gift_Nums has three entries indexed by slot, so
	/// there can be at most three slots.
	/// </summary>
	private IEnumerator GiveGifts(int giftNum, int material_Index, string _gift_name, string _gift_voice, string _gift_word)
	{
		int[] gift_Nums = new int[3];
		yield return new WaitForSeconds(1f);
		// press_time is only 1 or more after a full second if the press was not released in the
		// meantime.
		if (!(press_time >= 1f))
		{
			yield break;
		}
		// The loop is capped at the stock counted when the coroutine started.
		for (int i = 1; i <= giftNum; i++)
		{
			// Feeding stops on release, at max level, or when CheckState has flagged a grade
			// change. CheckLevel then applies any pending level first.
			if (!isPressed || favorite_Lv == favorite_maxLv || is_state_up)
			{
				CheckLevel();
				level_up_particle.Stop();
				is_state_up = false;
				break;
			}
			yield return new WaitForSeconds(0.1f);
			favorite_Exp += gift_exp[material_Index];
			Set_ExpBar(favorite_Exp, favorite_nextExp);
			GameObject feedEffect = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(FEED_PARTICLE, feed_effect, m_Feed_Particle_List);
			feedEffect.SetActive(true);
			feedEffect.GetComponent<ParticleSystem>().Play();
			gift_Nums[material_Index]++;
			// Items are deducted as they are fed, so slot counts drop in real time before the
			// batch is sent.
			MonoBehaviourSingleton<DataManager>.Instance.DeductPlayerItem(_gift_name, 1);
			relationship_obj[material_Index].GetComponent<Item_OneSlot>().SetInfo(_gift_name, MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(_gift_name), ENUM.ItemOneSlotType.Item);
			if (!talking_obj.activeSelf)
			{
				Show_Message(_gift_voice, _gift_word);
			}
			CheckLevel();
		}
		// On success the server's level and exp replace the local ones. press_time returns to 0,
		// so a late-running GiveGifts does not pass its one-second check.
		MonoBehaviourSingleton<GameAPI>.Instance.Player_Unit_Intimacy_Batch_Up(Utility.LoadInt(unit_id), gift_Nums, delegate(bool isSuccess, int errorCode, object userData)
		{
			if (isSuccess)
			{
				favorite_Lv = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit_Intimacy_Batch_Up().favorite_lv;
				favorite_Exp = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit_Intimacy_Batch_Up().favorite_exp;
				press_time = 0f;
				favorite_nextExp = Mathf.Ceil(intimacy_lv_data[(favorite_Lv + 1).ToString()].exp * talent_magnification);
				SetRelationshipPanel();
				Set_ExpBar(favorite_Exp, favorite_nextExp);
				if (talking_obj.activeSelf)
				{
					talking_obj.transform.localScale = new Vector3(0f, 0f, 1f);
					talking_obj.SetActive(false);
					// StopAllCoroutines also ends any GiveGifts still running on this panel.
					StopAllCoroutines();
				}
				Show_Message(_gift_voice, _gift_word);
			}
		}, true, null);
	}

	/// <summary>
	/// The fill is the fraction of the current level done: 90 exp of 360 fills a quarter of the
	/// bar. Unity clamps fillAmount to the range 0 to 1.
	/// </summary>
	private void Set_ExpBar(float Intimacy_now_Exp, float Intimacy_max_Exp)
	{
		bar_image.fillAmount = Intimacy_now_Exp / Intimacy_max_Exp;
	}

	/// <summary>
	/// Handles two cases. The first is a level that changed elsewhere, such as a server response,
	/// since the last check. The second is local exp that has reached favorite_nextExp. Each call
	/// rises at most one level: with 400 exp against 360, the level goes up by one and 40 exp
	/// carries into a new favorite_nextExp.
	/// </summary>
	private void CheckLevel()
	{
		if (favorite_tmpLv != favorite_Lv)
		{
			is_level_up = true;
			favorite_tmpLv = favorite_Lv;
			favorite_nextExp = Mathf.Ceil(intimacy_lv_data[(favorite_Lv + 1).ToString()].exp * talent_magnification);
			level_up_particle.Play();
			// The sequence turns the stat text green and scales the texts up over 0.5 seconds,
			// refreshes the stat line, holds 0.5 seconds, then turns the text yellow and eases
			// back to normal size.
			level_up_sequence = DOTween.Sequence();
			level_up_sequence.AppendCallback(delegate
			{
				add_value_text.color = new Color(0.5803922f, 0.9490196f, 0.25882354f);
			}).Join(add_value_text.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f).SetEase(Ease.Linear))
				.Join(level_text.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.5f).SetEase(Ease.InQuad))
				.AppendCallback(delegate
				{
					SetStateValueText();
				})
				.AppendInterval(0.5f)
				.AppendCallback(delegate
				{
					add_value_text.color = new Color(1f, 0.972549f, 0.09019608f);
				})
				.Join(add_value_text.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.Linear))
				.Join(level_text.transform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.OutSine));
			CheckState();
		}
		if (favorite_Exp >= favorite_nextExp)
		{
			favorite_Lv++;
			favorite_tmpLv = favorite_Lv;
			favorite_Exp -= favorite_nextExp;
			favorite_nextExp = Mathf.Ceil(intimacy_lv_data[(favorite_Lv + 1).ToString()].exp * talent_magnification);
			// Writes the new level and truncated exp into the cached player unit, so later reads
			// and screens see it.
			MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_id].favorite_exp = (int)favorite_Exp;
			MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_id].favorite_lv = favorite_Lv;
			Set_ExpBar(favorite_Exp, favorite_nextExp);
			level_up_particle.Play();
			is_level_up = true;
			level_up_sequence = DOTween.Sequence();
			level_up_sequence.AppendCallback(delegate
			{
				add_value_text.color = new Color(0.5803922f, 0.9490196f, 0.25882354f);
			}).Join(add_value_text.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f).SetEase(Ease.Linear))
				.Join(level_text.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.5f).SetEase(Ease.InQuad))
				.AppendCallback(delegate
				{
					SetStateValueText();
				})
				.AppendInterval(0.5f)
				.AppendCallback(delegate
				{
					add_value_text.color = new Color(1f, 0.972549f, 0.09019608f);
				})
				.Join(add_value_text.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.Linear))
				.Join(level_text.transform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.OutSine));
			CheckState();
		}
		SetRelationshipPanel();
	}

	/// <summary>
	/// Applies the result of one-click giving. It deducts give_gifts_num from each slot, picks
	/// lines from the first slot with stock, and when the level changes reads exp from the cached
	/// player unit and plays the level-up tween. If the level is unchanged, favorite_Exp keeps its
	/// current value.
	/// </summary>
	public void OneClickCheckLv(int _favorite_lv)
	{
		string voiceFieldName = "gift_voice_0";
		string wordFieldName = "gift_word_0";
		for (int i = 0; i < char_intimacy_data[unit_id].material_list.Length; i++)
		{
			if (MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(char_intimacy_data[unit_id].material_list[i]) != 0)
			{
				// Replace only takes effect while voiceFieldName still contains "0", so only the first
				// slot with stock sets the voice name here.
				voiceFieldName = voiceFieldName.Replace("0", (i + 1).ToString());
				wordFieldName = wordFieldName.Replace("0", (i + 1).ToString());
			}
			MonoBehaviourSingleton<DataManager>.Instance.DeductPlayerItem(char_intimacy_data[unit_id].material_list[i], give_gifts_num[i]);
			relationship_obj[i].GetComponent<Item_OneSlot>().SetInfo(char_intimacy_data[unit_id].material_list[i], MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(char_intimacy_data[unit_id].material_list[i]), ENUM.ItemOneSlotType.Item);
		}
		string giftVoice = Utility.GetValue<string>(char_intimacy_data[unit_id], voiceFieldName);
		string giftWord = Utility.GetValue<string>(char_intimacy_data[unit_id], wordFieldName);
		if (favorite_tmpLv != _favorite_lv)
		{
			favorite_Lv = _favorite_lv;
			favorite_tmpLv = favorite_Lv;
			is_level_up = true;
			favorite_Exp = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_id].favorite_exp;
			favorite_nextExp = Mathf.Ceil(intimacy_lv_data[(favorite_Lv + 1).ToString()].exp * talent_magnification);
			level_up_particle.Play();
			level_up_sequence = DOTween.Sequence();
			level_up_sequence.AppendCallback(delegate
			{
				add_value_text.color = new Color(0.5803922f, 0.9490196f, 0.25882354f);
			}).Join(add_value_text.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f).SetEase(Ease.Linear))
				.Join(level_text.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.5f).SetEase(Ease.InQuad))
				.AppendCallback(delegate
				{
					SetStateValueText();
				})
				.AppendInterval(0.5f)
				.AppendCallback(delegate
				{
					add_value_text.color = new Color(1f, 0.972549f, 0.09019608f);
				})
				.Join(add_value_text.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.Linear))
				.Join(level_text.transform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.OutSine));
		}
		Set_ExpBar(favorite_Exp, favorite_nextExp);
		Show_Message(giftVoice, giftWord);
		CheckState();
		SetRelationshipPanel();
	}

	/// <summary>
	/// Compares the stored grade with the table grade of the current level. On a change it stops
	/// the bubble, particles and hold-feeding, then opens the top-grade popup or the normal
	/// grade-up popup. Without a change, and if no grade popup is in progress, it shows any power
	/// gain.
	/// </summary>
	private void CheckState()
	{
		if (favorite_grade != intimacy_lv_data[favorite_Lv.ToString()].grade)
		{
			is_in_grade = true;
			talk_sequence.Kill();
			talking_obj.SetActive(false);
			is_state_up = true;
			level_up_particle.Stop();
			MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(FEED_PARTICLE, m_Feed_Particle_List);
			favorite_grade = intimacy_lv_data[favorite_Lv.ToString()].grade;
			SetStateValueText();
			object[] gradeUpInfo = new object[5]
			{
				unit_id,
				favorite_Lv,
				RELATIONSHIP_BG[favorite_grade - 1],
				type_name,
				type_name_value
			};
			// The top-grade popup is chosen when the new grade equals the grade of the maximum
			// level.
			if (favorite_grade == intimacy_lv_data[favorite_maxLv.ToString()].grade)
			{
				MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.RelationshipHigherGradeUp, gradeUpInfo);
				MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.RelationshipHigherGradeUp);
			}
			else
			{
				MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.RelationshipGradeUp, gradeUpInfo);
				MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.RelationshipGradeUp);
			}
			Utility.GetComponent<Text>(relationship, "Relationship_Text").text = Localization.GetString(intimacy_lv_data[favorite_Lv.ToString()].grade_name);
			Utility.GetComponent<Image>(relationship, "Relationship_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(RELATIONSHIP_BG[favorite_grade - 1]);
		}
		else if (!is_in_grade)
		{
			ShowPowerUp();
		}
	}

	/// <summary>
	/// Plays the voice at once and sets the text. The bubble then hides, shrinks for 0.1 seconds,
	/// appears and grows over 0.3 seconds, stays for 5 seconds and shrinks over 0.3 seconds before
	/// hiding.
	/// </summary>
	private void Show_Message(string voice_field, string word_field)
	{
		MonoBehaviourSingleton<AudioManager>.Instance.PlayVoice(voice_field);
		Utility.GetComponent<Text>(talking_obj, "Talking_Text").text = Localization.GetString(word_field);
		talk_sequence = DOTween.Sequence();
		talk_sequence.AppendCallback(delegate
		{
			talking_obj.SetActive(false);
		}).Append(talking_obj.transform.DOScale(new Vector3(0f, 0f, 0f), 0.1f))
			.AppendCallback(delegate
			{
				talking_obj.SetActive(true);
			})
			.Append(talking_obj.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f).SetEase(Ease.InOutQuart))
			.AppendInterval(5f)
			.Append(talking_obj.transform.DOScale(new Vector3(0f, 0f, 0f), 0.3f).SetEase(Ease.InOutQuart))
			.AppendCallback(delegate
			{
				talking_obj.SetActive(false);
			});
	}

	/// <summary>
	/// Type 1 shows the relationship panel, and any other value shows the voice panel. Both despawn
	/// pooled objects first, and the voice tab then rebuilds its slots from scratch.
	/// </summary>
	private void SwitchTab(int type)
	{
		if (type == 1)
		{
			sound_panel.SetActive(false);
			relationship_panel.SetActive(true);
			title_text.text = Localization.GetString("035000006");
			Utility.GetComponent<Image>(relation_tab, "Relationshiop_Tab_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.TAB_H_ON_SPRITE_NAME);
			Utility.GetComponent<Text>(relation_tab, "Relationship_Tab_Text").color = Utility.HexToColor(CONST.TAB_ON_TEXT_COLOR);
			Utility.GetComponent<Image>(sound_tab, "Sound_Tab_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.TAB_H_OFF_SPRITE_NAME);
			Utility.GetComponent<Text>(sound_tab, "Sound_Tab_Text").color = Utility.HexToColor(CONST.TAB_OFF_TEXT_COLOR);
			MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(FEED_PARTICLE, m_Feed_Particle_List);
			MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(SOUND_OBJ, m_Sound_Obj_List);
		}
		else
		{
			relationship_panel.SetActive(false);
			sound_panel.SetActive(true);
			MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(SOUND_OBJ, m_Sound_Obj_List);
			MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(FEED_PARTICLE, m_Feed_Particle_List);
			CreatSoundObjButtonAndSetInfo();
			title_text.text = Localization.GetString("035000031");
			Utility.GetComponent<Image>(relation_tab, "Relationshiop_Tab_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.TAB_H_OFF_SPRITE_NAME);
			Utility.GetComponent<Text>(relation_tab, "Relationship_Tab_Text").color = Utility.HexToColor(CONST.TAB_OFF_TEXT_COLOR);
			Utility.GetComponent<Image>(sound_tab, "Sound_Tab_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(CONST.TAB_H_ON_SPRITE_NAME);
			Utility.GetComponent<Text>(sound_tab, "Sound_Tab_Text").color = Utility.HexToColor(CONST.TAB_ON_TEXT_COLOR);
		}
	}

	/// <summary>
	/// The text uses the current level's grade name, while the background uses favorite_grade.
	/// </summary>
	private void SetRelationshipPanel()
	{
		level_text.text = favorite_Lv.ToString();
		bar_now_exp_text.text = favorite_Exp.ToString();
		bar_max_exp_text.text = favorite_nextExp.ToString();
		Utility.GetComponent<Text>(relationship, "Relationship_Text").text = Localization.GetString(intimacy_lv_data[favorite_Lv.ToString()].grade_name);
		Utility.GetComponent<Image>(relationship, "Relationship_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(RELATIONSHIP_BG[favorite_grade - 1]);
	}

	/// <summary>
	/// Outer keys are grade numbers held as strings. Entries whose grade is at most favorite_grade
	/// get real voice and word values, and higher ones get null, which the slot receives as a
	/// locked entry. The order follows dictionary enumeration.
	/// </summary>
	private void CreatSoundObjButtonAndSetInfo()
	{
		int qualityLineIndex = 0;
		foreach (string key in char_voice_info_data.Keys)
		{
			foreach (string voiceKey in char_voice_info_data[key].voice_data.Keys)
			{
				string text_id = char_voice_info_data[key].voice_data[voiceKey].text_id;
				string grade_name;
				string target_voice_field = char_voice_info_data[key].voice_data[voiceKey].target_voice_field;
				string target_word_field = char_voice_info_data[key].voice_data[voiceKey].target_word_field;
				if (favorite_grade >= int.Parse(key))
				{
					grade_name = this.grade_name[int.Parse(key) - 1];
					string voice_field;
					string word_field;
					// Fields that contain "quality" hold arrays of lines, and other fields hold a
					// single line.
					if (!target_voice_field.Contains("quality"))
					{
						voice_field = Utility.GetValue<string>(char_intimacy_data[unit_id], target_voice_field);
						word_field = Utility.GetValue<string>(char_intimacy_data[unit_id], target_word_field);
					}
					else
					{
						string[] voices = Utility.GetValue<string[]>(char_intimacy_data[unit_id], target_voice_field);
						string[] words = Utility.GetValue<string[]>(char_intimacy_data[unit_id], target_word_field);
						// qualityLineIndex cycles through the quality arrays across all entries so that
						// repeated quality entries take successive lines.
						voice_field = voices[qualityLineIndex];
						word_field = words[qualityLineIndex];
						if (qualityLineIndex == voices.Length - 1)
						{
							qualityLineIndex = 0;
						}
						else
						{
							qualityLineIndex++;
						}
					}
					CreatSoundOneSlot(voiceKey, text_id, key, grade_name, voice_field, word_field);
					continue;
				}
				grade_name = this.grade_name[int.Parse(key) - 1];
				CreatSoundOneSlot(voiceKey, text_id, key, grade_name, null, null);
			}
		}
	}

	/// <summary>
	/// Spawns a slot from the pool and records it in m_Sound_Obj_List so SwitchTab and Reset can
	/// return it.
	/// </summary>
	private void CreatSoundOneSlot(string _key, string _voice_title, string _grade, string _set_grade_name, string _voice_field_name, string _word_field_text)
	{
		GameObject soundSlot = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(SOUND_OBJ, sound_obj, m_Sound_Obj_List);
		Sound_OneSlot2 slot = soundSlot.GetComponent<Sound_OneSlot2>();
		slot.SetInfo(_key, _voice_title, _grade, _set_grade_name, _voice_field_name, _word_field_text);
		slot.OnSoundClick = onSoundClick;
		soundSlot.SetActive(true);
	}

	/// <summary>
	/// Setting the scale to zero makes the new bubble grow from nothing rather than from the size
	/// it had when interrupted.
	/// </summary>
	private void onSoundClick(string slot_voice_name, string slot_word_name)
	{
		if (talking_obj.activeSelf)
		{
			talk_sequence.Kill();
			talking_obj.transform.localScale = new Vector3(0f, 0f, 1f);
			talking_obj.SetActive(false);
		}
		Show_Message(slot_voice_name, slot_word_name);
	}

	/// <summary>
	/// DataManager recomputes state_dic for this unit. Each entry appends "type+value " to the text
	/// and adds to the name and value arrays that the grade-up popups use.
	/// </summary>
	private void SetStateValueText()
	{
		add_value_text.text = null;
		MonoBehaviourSingleton<DataManager>.Instance.SetRelationshipStateValue(unit_id);
		List<string> typeNameValues = new List<string>();
		List<string> typeNames = new List<string>();
		foreach (float key in MonoBehaviourSingleton<DataManager>.Instance.state_dic.Keys)
		{
			add_value_text.text = add_value_text.text + MonoBehaviourSingleton<DataManager>.Instance.GetValueTypeString((int)key) + "+" + MonoBehaviourSingleton<DataManager>.Instance.GetValueString((int)key, MonoBehaviourSingleton<DataManager>.Instance.state_dic[key]) + " ";
			typeNameValues.Add(MonoBehaviourSingleton<DataManager>.Instance.GetValueString((int)key, MonoBehaviourSingleton<DataManager>.Instance.state_dic[key]));
			typeNames.Add(MonoBehaviourSingleton<DataManager>.Instance.GetValueTypeString((int)key));
		}
		type_name_value = typeNameValues.ToArray();
		type_name = typeNames.ToArray();
	}

	/// <summary>
	/// Scans levels 1 to favorite_maxLv minus 2, comparing each with the next, and records the last
	/// level of each grade with its name, then appends the name of the max level's grade. Example:
	/// grade 1 for levels 1 to 10, grade 2 up to max 20: grade_max_lv = [10], grade_name = [name of
	/// 10, name of 20].
	/// </summary>
	private void CountMaxLevel()
	{
		List<string> gradeNames = new List<string>();
		List<int> gradeMaxLevels = new List<int>();
		for (int i = 1; i < favorite_maxLv - 1; i++)
		{
			if (intimacy_lv_data[i.ToString()].grade != intimacy_lv_data[(i + 1).ToString()].grade)
			{
				gradeMaxLevels.Add(i);
				gradeNames.Add(intimacy_lv_data[i.ToString()].grade_name);
			}
		}
		gradeNames.Add(intimacy_lv_data[favorite_maxLv.ToString()].grade_name);
		grade_name = gradeNames.ToArray();
		grade_max_lv = gradeMaxLevels.ToArray();
	}

	/// <summary>
	/// The slot grows to 1.1 while pressed and shrinks back to 1 on release, each over 0.1 seconds.
	/// </summary>
	private void GiftsDotween(bool _isPressed, int index)
	{
		isPressed = _isPressed;
		gift_sequence = DOTween.Sequence();
		gift_sequence.AppendCallback(delegate
		{
			if (_isPressed)
			{
				relationship_obj[index].transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.1f).SetEase(Ease.InOutQuint);
			}
		}).AppendCallback(delegate
		{
			if (!_isPressed)
			{
				relationship_obj[index].transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f).SetEase(Ease.InOutQuint);
			}
		});
	}

	/// <summary>
	/// Plans how many of each gift to give without wasting exp past the max level, then predicts
	/// the resulting level and leftover exp. If every owned gift fits, all are used. Otherwise the
	/// largest slots are filled first, and any shortfall is topped up from the lower slots.
	/// </summary>
	private void OneClickGiveGifts()
	{
		float expToMax = 0f;
		int ownedGiftExp = 0;
		float plannedExp = favorite_Exp;
		int levelsGained = 0;
		int[] giftCounts = new int[char_intimacy_data[unit_id].material_list.Length];
		// expToMax is the total exp still needed to reach favorite_maxLv, summing each remaining
		// level's table exp scaled by talent and rounded up. Example: levels needing 100 and 150
		// with talent 2 give 200 + 300 = 500.
		for (int i = favorite_Lv + 1; i <= favorite_maxLv; i++)
		{
			expToMax += Mathf.Ceil(intimacy_lv_data[i.ToString()].exp * talent_magnification);
		}
		// Total exp of everything owned. Example: stock [3, 2, 4] at [10, 50, 100] exp gives 30 +
		// 100 + 400 = 530.
		for (int j = 0; j < char_intimacy_data[unit_id].material_list.Length; j++)
		{
			ownedGiftExp += MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(char_intimacy_data[unit_id].material_list[j]) * gift_exp[j];
		}
		if (ownedGiftExp <= expToMax)
		{
			for (int k = 0; k < char_intimacy_data[unit_id].material_list.Length; k++)
			{
				giftCounts[k] = MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(char_intimacy_data[unit_id].material_list[k]);
			}
			plannedExp += ownedGiftExp;
		}
		else
		{
			// Greedy from the last slot down, adding gifts only while the total stays at or below
			// expToMax. Example with expToMax 500 and start 0: four of 100 reach 400, two of 50
			// reach 500, then the loop stops, giving counts [0, 2, 4].
			for (int slot = relationship_obj.Length - 1; slot >= 0; slot--)
			{
				for (int l = 1; l <= MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(char_intimacy_data[unit_id].material_list[slot]); l++)
				{
					if (plannedExp + gift_exp[slot] <= expToMax)
					{
						plannedExp += gift_exp[slot];
						giftCounts[slot]++;
						continue;
					}
					break;
				}
				if (plannedExp >= expToMax)
				{
					break;
				}
			}
			// If the greedy pass fell short, each slot except the last gives one more owned gift.
			// The total may then pass expToMax so that the max level is reached. The pass stops
			// once the next gift would reach the target.
			if (plannedExp < expToMax)
			{
				for (int m = 0; m < char_intimacy_data[unit_id].material_list.Length - 1; m++)
				{
					if (giftCounts[m] < MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(char_intimacy_data[unit_id].material_list[m]))
					{
						giftCounts[m]++;
						plannedExp += gift_exp[m];
						if (plannedExp + gift_exp[m] >= expToMax)
						{
							break;
						}
					}
				}
			}
		}
		// Replays the planned exp against the per-level costs to find how many levels it buys;
		// plannedExp ends as the exp left inside the final level.
		for (int n = 0; n < favorite_maxLv - favorite_Lv; n++)
		{
			// Example: from level 4 with costs 200 and 300 and 500 planned, two levels are gained
			// and 0 is left. The loop runs at most favorite_maxLv minus favorite_Lv times, so it
			// never goes past the max level.
			if (!(plannedExp < Mathf.Ceil(intimacy_lv_data[(favorite_Lv + levelsGained + 1).ToString()].exp * talent_magnification)))
			{
				plannedExp -= Mathf.Ceil(intimacy_lv_data[(favorite_Lv + levelsGained + 1).ToString()].exp * talent_magnification);
				levelsGained++;
				continue;
			}
			break;
		}
		give_gifts_num = giftCounts;
		tmp_oneclick_favorite_exp = plannedExp;
		tmp_oneclick_favorite_lv = favorite_Lv + levelsGained;
	}

	/// <summary>
	/// Reads the power, has the stat manager recompute it and reads it again. The gain popup only
	/// appears when the power went up.
	/// </summary>
	public void ShowPowerUp()
	{
		int oldPower = MonoBehaviourSingleton<CharacterStatManager>.Instance.GetPower(unit_id);
		MonoBehaviourSingleton<CharacterStatManager>.Instance.ShouldCheckPower(unit_id);
		int newPower = MonoBehaviourSingleton<CharacterStatManager>.Instance.GetPower(unit_id);
		if (newPower > oldPower)
		{
			power_show_obj.GetComponent<PowerUpShow>().ShowPower(oldPower, newPower - oldPower);
		}
	}

	/// <summary>
	/// Called from outside to end the grade-up state, so CheckState shows power gains again.
	/// </summary>
	public void SetIsInGrade()
	{
		is_in_grade = false;
	}

	/// <summary>
	/// Active party slots come first, skipping 0 entries and repeats, and then every other owned
	/// unit is added. If unit_id is not in the list, IndexOf leaves now_unit_index at -1.
	/// </summary>
	private void GetAllUnitList()
	{
		SelectUnit_List.Clear();
		int[] party = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data[MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().use_party.ToString()];
		for (int i = 0; i < party.Length; i++)
		{
			if (party[i] != 0 && !SelectUnit_List.Contains(party[i].ToString()))
			{
				SelectUnit_List.Add(party[i].ToString());
			}
		}
		foreach (string key in MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data.Keys)
		{
			if (!SelectUnit_List.Contains(key))
			{
				SelectUnit_List.Add(key);
			}
		}
		now_unit_index = SelectUnit_List.IndexOf(unit_id);
	}

	/// <summary>
	/// Reruns In's per-unit setup without reloading master data or calling base.In, and returns to
	/// the relationship tab.
	/// </summary>
	private void ChangeUnit(string _unit_id)
	{
		relationship_panel.SetActive(true);
		sound_panel.SetActive(false);
		talking_obj.SetActive(false);
		MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(SOUND_OBJ, m_Sound_Obj_List);
		// The unit being left keeps the power that its level-ups gave it.
		if (is_level_up)
		{
			MonoBehaviourSingleton<CharacterStatManager>.Instance.ShouldCheckPower(unit_id);
			MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unit_id].power = MonoBehaviourSingleton<CharacterStatManager>.Instance.GetPower(unit_id);
		}
		unit_id = _unit_id;
		SetCharInfo();
		Set_ExpBar(favorite_Exp, favorite_nextExp);
		SetGiftBtnInfo();
		for (int i = 0; i < relationship_obj.Length; i++)
		{
			gift_name = char_intimacy_data[unit_id].material_list[i];
			// Writes into the array that In created, so it keeps its length.
			gift_exp[i] = item_data[gift_name].exp;
			gift_exp_text[i].text = "+ " + item_data[gift_name].exp;
		}
		SetRelationshipPanel();
		SetStateValueText();
		SwitchTab(1);
		character.transform.localPosition = character_position;
		character_image.transform.localPosition = new Vector2(0f, 0f);
		MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacter(unit_id, character_image, delegate
		{
			MonoBehaviourSingleton<GameManager>.Instance.SetCharTexture(ENUM.CharDisplayType.narrow, unit_id, character_image);
		});
	}
}
