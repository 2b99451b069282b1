using CLASS;
using APIClass;
using UnityEngine;
using ElneRo;
using ENUM;
using MasterClass;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Player-data helpers over the replies that GameAPI keeps (Player_Unit, Player_Item, Player_Stage)
/// and the master tables, plus the small state that lives between scenes: the stage to load next,
/// the last entered stage, the server logged in to and a few lobby flags.
/// </summary>
public class DataManager : MonoBehaviourSingleton<DataManager>
{
	/// <summary>
	/// The stage the player last went into and its kind, kept for the result screen and the way
	/// back.
	/// </summary>
	public class LastEnteredStageInfo
	{
		public string stageId;
		public StageType type;
	}

	#region Normal Variable

	/// <summary>
	/// Server id chosen on the title screen when the login request is sent.
	/// </summary>
	public string NowLoginServerId;

	/// <summary>
	/// Set when a stage reply says the travel shop is open: the lobby fetches the shop data, and
	/// the hint is shown once.
	/// </summary>
	public bool shouldGetTravelShopDataInGameLobby = false;
	public bool showTravelShopHint = false;

	/// <summary>
	/// Items shown by the CommonObtain popup.
	/// </summary>
	public ItemInfo[] commonObtainItemInfoArray = new ItemInfo[0];

	/// <summary>
	/// Stars of an area (by area id) before a battle, to compare with afterwards.
	/// </summary>
	public Dictionary<string, int> oldAreaStarDic = new Dictionary<string, int>();

	/// <summary>
	/// Friends whose stamina gift has been received, by uid.
	/// </summary>
	public HashSet<string> apReceivedFriendUids = new HashSet<string>();

	/// <summary>
	/// The last big-banner reply, kept for the banner popup.
	/// </summary>
	public System_Get_Banner BigBannerData { get; private set; }

	private string m_CurrentStageID = string.Empty;
	/// <summary>
	/// The stage the next battle scene loads, set by SetStageID.
	/// </summary>
	public string CurrentStageID { get { return m_CurrentStageID; } }

	private LastEnteredStageInfo m_LastEnteredStageInfo = null;

	#endregion

	protected override void OnAwake()
	{
		// The stage chosen before a scene change is read after it.
		DontDestroyOnLoad(gameObject);
	}

	#region Player Item

	/// <summary>
	/// Adds to the count in the cached Player_Item reply. Nothing is cached before the first reply.
	/// </summary>
	public void AddPlayerItem(string itemId, int quantity)
	{
		Player_Item playerItem = GameAPI.Instance.GetPlayer_Item();
		if (playerItem == null || playerItem.item_data == null)
		{
			return;
		}

		int count = 0;
		playerItem.item_data.TryGetValue(itemId, out count);
		playerItem.item_data[itemId] = count + quantity;
	}

	/// <summary>
	/// Asks the server for the shop info of every store type given.
	/// </summary>
	public void Player_Shop_Info(int[] storeTypes)
	{
		GameAPI.Instance.Player_Shop_Info(storeTypes);
	}

	#endregion

	#region Unit

	public bool CheckHaveUnit(string charId)
	{
		Player_Unit playerUnit = GameAPI.Instance.GetPlayer_Unit();
		return playerUnit != null && playerUnit.unit_data != null && playerUnit.unit_data.ContainsKey(charId);
	}

	/// <summary>
	/// The owned unit's record, or null when the player does not have it.
	/// </summary>
	public Player_Unit.Unit_Data GetUnitData(string unitId)
	{
		return CheckHaveUnit(unitId) ? GameAPI.Instance.GetPlayer_Unit().unit_data[unitId] : null;
	}

	/// <summary>
	/// Rarity of a character from character_data (talent 11 R .. 14 UR).
	/// </summary>
	public CharacterTalent GetCharacterTalent(string charId)
	{
		Dictionary<string, Character_Data> characterData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Character_Data>>(MasterData.character_data);
		return (CharacterTalent)characterData[charId].talent;
	}

	#endregion

	#region Stage

	public void SetStageID(string stageId)
	{
		m_CurrentStageID = stageId;
	}

	public void SetLastEnteredStageInfo(string stageId, StageType type)
	{
		m_LastEnteredStageInfo = new LastEnteredStageInfo();
		m_LastEnteredStageInfo.stageId = stageId;
		m_LastEnteredStageInfo.type = type;
	}

	public LastEnteredStageInfo GetLastEnteredStageInfo()
	{
		return m_LastEnteredStageInfo;
	}

	/// <summary>
	/// The stage's area kind is its stage_data type (1 main, 2 elite, ...).
	/// </summary>
	public AreaType GetStageAreaType(string stageId)
	{
		Dictionary<string, Stage_Data> stageData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Stage_Data>>(MasterData.stage_data);
		return (AreaType)stageData[stageId].type;
	}

	/// <summary>
	/// Stars (0..3) earned on a stage, from the cached Player_Stage reply; 0 for a stage never
	/// played.
	/// </summary>
	public int GetStageStarCount(string stageId)
	{
		Player_Stage playerStage = GameAPI.Instance.GetPlayer_Stage();
		if (playerStage == null || playerStage.stage_data == null)
		{
			return 0;
		}

		Dictionary<string, Stage_Data> stageData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Stage_Data>>(MasterData.stage_data);
		if (!stageData.ContainsKey(stageId))
		{
			return 0;
		}

		string typeStr = stageData[stageId].type.ToString();
		if (!playerStage.stage_data.ContainsKey(typeStr) || !playerStage.stage_data[typeStr].stage.ContainsKey(stageId))
		{
			return 0;
		}
		return playerStage.stage_data[typeStr].stage[stageId].star;
	}

	/// <summary>
	/// Sum of the stars of every stage of an area.
	/// </summary>
	public int GetAreaStarCount(string areaId)
	{
		Area_Data areaData = MasterDataManager.Instance.GetMaster_Data<Area_Data>(MasterData.area_data);
		int sumStar = 0;
		foreach (string stageId in areaData.area[areaId].stages.Keys)
		{
			sumStar += GetStageStarCount(stageId);
		}
		return sumStar;
	}

	#endregion

	#region Battle

	/// <summary>
	/// The character's row of character_data.
	/// </summary>
	public Character_Data GetCharacterData(string charId)
	{
		Dictionary<string, Character_Data> characterData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Character_Data>>(MasterData.character_data);
		return characterData[charId];
	}

	/// <summary>
	/// The skill ids of a character by skill index, from char_skill_data; none when it has no row.
	/// </summary>
	public string[] GetCharacterSkill(string charId)
	{
		Dictionary<string, Char_Skill_Data> charSkillData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Char_Skill_Data>>(MasterData.char_skill_data);
		if (charSkillData == null || !charSkillData.ContainsKey(charId) || charSkillData[charId].skill == null)
		{
			return new string[0];
		}
		return charSkillData[charId].skill;
	}

	/// <summary>
	/// Level of the owned unit's skill at the index (Player_Unit skill_info); 0 means not learned.
	/// </summary>
	public int GetCharacterSkillLevel(string charId, int skillIndex)
	{
		Player_Unit.Unit_Data unit = GetUnitData(charId);
		if (unit == null || unit.skill_info == null || skillIndex >= unit.skill_info.Length)
		{
			return 0;
		}
		return unit.skill_info[skillIndex];
	}

	public Skill_Data GetSkillData(string skillId)
	{
		Dictionary<string, Skill_Data> skillData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Skill_Data>>(MasterData.skill_data);
		return skillData[skillId];
	}

	/// <summary>
	/// The guardian that fights beside the party: the highest-level unlocked one of the cached
	/// Player_Guardian reply; "" when none is unlocked.
	/// </summary>
	public string GetUsingGuardian()
	{
		Player_Guardian playerGuardian = GameAPI.Instance.GetPlayer_Guardian();
		string usingGuardian = string.Empty;
		if (playerGuardian == null || playerGuardian.guardian_data == null)
		{
			return usingGuardian;
		}

		int usingLv = 0;
		foreach (KeyValuePair<string, Player_Guardian.Guardian_Data> pair in playerGuardian.guardian_data)
		{
			if (pair.Value.guardian_unlock == 1 && pair.Value.guardian_lv > usingLv)
			{
				usingGuardian = pair.Key;
				usingLv = pair.Value.guardian_lv;
			}
		}
		return usingGuardian;
	}

	/// <summary>
	/// The player's record of a stage in the cached Player_Stage reply; a new record is added for a
	/// stage never played.
	/// </summary>
	public Player_Stage.Stage_State GetPlayerStageData(string stageId)
	{
		Player_Stage playerStage = GameAPI.Instance.GetPlayer_Stage();
		Dictionary<string, Stage_Data> stageData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Stage_Data>>(MasterData.stage_data);
		string typeStr = stageData[stageId].type.ToString();
		if (playerStage.stage_data == null)
		{
			playerStage.stage_data = new Dictionary<string, Player_Stage.Stage_Type_Data>();
		}
		if (!playerStage.stage_data.ContainsKey(typeStr))
		{
			playerStage.stage_data[typeStr] = new Player_Stage.Stage_Type_Data();
			playerStage.stage_data[typeStr].stage = new Dictionary<string, Player_Stage.Stage_State>();
		}
		if (!playerStage.stage_data[typeStr].stage.ContainsKey(stageId))
		{
			playerStage.stage_data[typeStr].stage[stageId] = new Player_Stage.Stage_State();
		}
		return playerStage.stage_data[typeStr].stage[stageId];
	}

	/// <summary>
	/// 100 points for each finish condition met (1 each) plus a time bonus of 100 minus the
	/// seconds taken, never below 0. Example: conditions 1, 1, 0 in 45 s give 200 + 55 = 255.
	/// </summary>
	public int CalculateStageScore(int[] finishConditions, int seconds)
	{
		int score = 0;
		for (int i = 0; i < finishConditions.Length; i++)
		{
			score += finishConditions[i] * 100;
		}
		return score + System.Math.Max(0, 100 - seconds);
	}

	/// <summary>
	/// sss from 300 (every condition met), then every 50 points less one rank down to c.
	/// </summary>
	public StageRank CalculateRanKByStageScore(int score)
	{
		int rank = Mathf.Clamp((349 - score) / 50, 0, (int)StageRank.c);
		return (StageRank)rank;
	}

	#endregion

	#region Lobby

	/// <summary>
	/// Count of an item in the cached Player_Item reply; 0 when the player has none.
	/// </summary>
	public int GetPlayerItem(string itemId)
	{
		Player_Item playerItem = GameAPI.Instance.GetPlayer_Item();
		int count = 0;
		if (playerItem != null && playerItem.item_data != null && itemId != null)
		{
			playerItem.item_data.TryGetValue(itemId, out count);
		}
		return count;
	}

	/// <summary>
	/// Premium currency: the sum of every kind in the cached Player_Query_Quartz reply.
	/// </summary>
	public int GetPlayerTotalQuartz()
	{
		Player_Query_Quartz queryQuartz = GameAPI.Instance.GetPlayer_Query_Quartz();
		int total = 0;
		if (queryQuartz != null && queryQuartz.quartz_data != null)
		{
			foreach (int quartz in queryQuartz.quartz_data.Values)
			{
				total += quartz;
			}
		}
		return total;
	}

	public string GetPlayerNickname()
	{
		return GetNickName(GameAPI.Instance.GetPlayer_Me().user_data.nickname);
	}

	/// <summary>
	/// The name to show for a nickname from a server reply.
	/// </summary>
	public string GetNickName(Nickname nickname)
	{
		return nickname == null || nickname.str == null ? string.Empty : nickname.str;
	}

	/// <summary>
	/// Power of the party in use: the sum of its owned units' power.
	/// </summary>
	public int GetPartyPower()
	{
		Player_Party playerParty = GameAPI.Instance.GetPlayer_Party();
		int[] party;
		if (playerParty == null || playerParty.party_data == null || !playerParty.party_data.TryGetValue(playerParty.use_party.ToString(), out party))
		{
			return 0;
		}

		int power = 0;
		foreach (int unitId in party)
		{
			if (CheckHaveUnit(unitId.ToString()))
			{
				power += CharacterStatManager.Instance.GetPower(unitId.ToString());
			}
		}
		return power;
	}

	public Quality_Disp_Data GetQualityDispData(int qualityLv)
	{
		Dictionary<string, Quality_Disp_Data> qualityDispData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Quality_Disp_Data>>(MasterData.quality_disp_data);
		return qualityDispData[qualityLv.ToString()];
	}

	/// <summary>
	/// The equip_data key of a unit's equipment in a slot at a rarity: "unit_slot_rarity", e.g.
	/// "1001_0_1" for unit 1001's first slot at rarity 1.
	/// </summary>
	public string GetEquipName(string unitId, EquipType slot, int rarity)
	{
		return unitId + "_" + (int)slot + "_" + rarity;
	}

	/// <summary>
	/// True when the player owns every unit of a collection.
	/// </summary>
	public bool CheckCollectionComplete(string[] units)
	{
		foreach (string unitId in units)
		{
			if (!CheckHaveUnit(unitId))
			{
				return false;
			}
		}
		return true;
	}

	#endregion

	#region Friend

	public void SuccessReceiveApFromFriendPage(string[] uids)
	{
		for (int i = 0; i < uids.Length; i++)
		{
			apReceivedFriendUids.Add(uids[i]);
		}
	}

	#endregion

	#region Banner

	/// <summary>
	/// Saves the ids of the current big banners per player. When they differ from the saved ones,
	/// the "skip big banner" choice is cleared so the new banners are shown.
	/// </summary>
	public void CheckSaveBigBannerId(List<string> bannerIds)
	{
		string ids = string.Join(",", bannerIds);
		string idsKey = CONST.Player_Perfs_Key_BigBannerIds + CONST.Player_Uid;
		if (ObscuredPrefs.GetString(idsKey, string.Empty) != ids)
		{
			ObscuredPrefs.SetString(idsKey, ids);
			ObscuredPrefs.SetBool(CONST.Player_Perfs_Key_SkipBigBanner + CONST.Player_Uid, false);
		}
	}

	public void SaveBigBannerData(System_Get_Banner banners)
	{
		BigBannerData = banners;
	}

	#endregion

	#region Missions

	/// <summary>
	/// The item_data type of an item; 0 when the item is not in the table.
	/// </summary>
	public int GetItemType(string itemId)
	{
		Item_Data itemData;
		if (MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Item_Data>>(MasterData.item_data).TryGetValue(itemId, out itemData))
		{
			return itemData.type;
		}
		return 0;
	}

	#endregion

	#region Profile

	/// <summary>
	/// The owned unit ids in the order of a sort button of the unit picker (ENUM.SORT_TYPE values):
	/// 1 the units of the party in use first, in their places, 2 power, 3 rarity, 4 level, 5 stars,
	/// 6 quality, 7 the units of the PvP defence team (party 6) first. Higher values come first; ties
	/// go by power, then by id.
	/// </summary>
	public List<string> SortUnitByType(int typeId)
	{
		Dictionary<string, Player_Unit.Unit_Data> units = GameAPI.Instance.GetPlayer_Unit().unit_data;
		int[] party = null;
		Player_Party playerParty = GameAPI.Instance.GetPlayer_Party();
		if (playerParty != null && playerParty.party_data != null)
		{
			string partyKey = typeId == 7 ? "6" : playerParty.use_party.ToString();
			playerParty.party_data.TryGetValue(partyKey, out party);
		}

		List<string> ids = new List<string>(units.Keys);
		ids.Sort((a, b) =>
		{
			int compare = 0;
			switch (typeId)
			{
				case 1:
				case 7:
					compare = PartyPlace(party, a).CompareTo(PartyPlace(party, b));
					break;
				case 3:
					compare = ((int)GetCharacterTalent(b)).CompareTo((int)GetCharacterTalent(a));
					break;
				case 4:
					compare = units[b].lv.CompareTo(units[a].lv);
					break;
				case 5:
					compare = units[b].star_lv.CompareTo(units[a].star_lv);
					break;
				case 6:
					compare = units[b].quality_lv.CompareTo(units[a].quality_lv);
					break;
			}
			if (compare == 0)
			{
				compare = units[b].power.CompareTo(units[a].power);
			}
			return compare != 0 ? compare : string.CompareOrdinal(a, b);
		});
		return ids;
	}

	/// <summary>
	/// The unit's place in the party, or 5 (after every place) when it is not in it.
	/// </summary>
	private int PartyPlace(int[] party, string unitId)
	{
		int index = party == null ? -1 : System.Array.IndexOf(party, int.Parse(unitId));
		return index < 0 ? 5 : index;
	}

	#endregion

	#region Guild

	/// <summary>
	/// Guild buildings raise every unit's stats, so every owned unit's power is computed again
	/// when next asked.
	/// </summary>
	public void CheckSetRecheckCharacterPower()
	{
		Player_Unit playerUnit = GameAPI.Instance.GetPlayer_Unit();
		if (playerUnit == null || playerUnit.unit_data == null)
		{
			return;
		}
		foreach (string unitId in playerUnit.unit_data.Keys)
		{
			CharacterStatManager.Instance.ShouldCheckPower(unitId);
		}
	}

	/// <summary>
	/// Prefix of the stat name keys; the stat type follows as two digits, so type 3 gives "037000003".
	/// </summary>
	private const string VALUE_TYPE_HEAD_STR = "0370000";

	/// <summary>
	/// Name of a stat type (ENUM.StatType number).
	/// </summary>
	public string GetValueTypeString(int valueType)
	{
		return Localization.GetString(VALUE_TYPE_HEAD_STR + valueType.ToString("00"));
	}

	/// <summary>
	/// A stat value as shown: rate stats (names ending in "_rate") are percents and get "%".
	/// isRound shows a whole number (totals); false keeps one decimal (one step's or one
	/// building's gain), so 0.5 shows "0.5" and 12 shows "12".
	/// </summary>
	public string GetValueString(int valueType, float value, bool isRound = true)
	{
		string text = isRound ? Mathf.RoundToInt(value).ToString() : System.Math.Round(value, 1).ToString();
		return ((StatType)valueType).ToString().EndsWith("_rate") ? text + "%" : text;
	}

	/// <summary>
	/// What a guild building adds to its stat (GuildBuildingInfo): its level in the last building
	/// list times the building's value per level in formula_table_data (keyed by building name).
	/// </summary>
	public float SetGuildBuildingStat(string buildingName)
	{
		System_Corps_Building_List buildingList = GameAPI.Instance.GetSystem_Corps_Building_List();
		if (buildingList == null || buildingList.corps_building_list == null || !buildingList.corps_building_list.ContainsKey(buildingName))
		{
			return 0f;
		}

		Dictionary<string, Formula_Table_Data> formulaTableData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Formula_Table_Data>>(MasterData.formula_table_data);
		float valuePerLevel = formulaTableData != null && formulaTableData.ContainsKey(buildingName) ? formulaTableData[buildingName].formula_value : 0f;
		return buildingList.corps_building_list[buildingName].level * valuePerLevel;
	}

	#endregion

	#region Equip

	/// <summary>
	/// The equipment's row of equip_data.
	/// </summary>
	public Equip_Data GetEquipData(string equipId)
	{
		Dictionary<string, Equip_Data> equipData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Equip_Data>>(MasterData.equip_data);
		return equipData[equipId];
	}

	/// <summary>
	/// The growth row of an equipment rarity (star level) in equip_rarity_data.
	/// </summary>
	public Equip_Rarity_Data GetEquipRarityData(int starLv)
	{
		Dictionary<string, Equip_Rarity_Data> rarityData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Equip_Rarity_Data>>(MasterData.equip_rarity_data);
		return rarityData[starLv.ToString()];
	}

	/// <summary>
	/// The growth row of an equipment quality level in equip_quality_data.
	/// </summary>
	public Equip_Quality_Data GetEquipQualityData(int qualityLv)
	{
		Dictionary<string, Equip_Quality_Data> qualityData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Equip_Quality_Data>>(MasterData.equip_quality_data);
		return qualityData[qualityLv.ToString()];
	}

	#endregion

	#region Training

	/// <summary>
	/// Bond bonuses of the unit last given to SetRelationshipStateValue: stat type number → value.
	/// </summary>
	public Dictionary<float, float> state_dic = new Dictionary<float, float>();

	/// <summary>
	/// Takes from the count in the cached Player_Item reply; never below 0.
	/// </summary>
	public void DeductPlayerItem(string itemId, int quantity)
	{
		AddPlayerItem(itemId, -System.Math.Min(quantity, GetPlayerItem(itemId)));
	}

	/// <summary>
	/// Fills state_dic with the unit's bond bonuses: its bond level times each value of its
	/// role_ambiguous_value_data row. Empty for a unit the player does not have or at level 0.
	/// </summary>
	public void SetRelationshipStateValue(string unitId)
	{
		state_dic.Clear();
		Player_Unit.Unit_Data unit = GetUnitData(unitId);
		Dictionary<string, Role_Ambiguous_Value_Data> roleAmbiguousValueData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Role_Ambiguous_Value_Data>>(MasterData.role_ambiguous_value_data);
		if (unit == null || unit.favorite_lv <= 0 || roleAmbiguousValueData == null || !roleAmbiguousValueData.ContainsKey(unitId))
		{
			return;
		}

		foreach (KeyValuePair<string, float> pair in roleAmbiguousValueData[unitId].value_type)
		{
			state_dic[Utility.LoadInt(pair.Key)] = unit.favorite_lv * pair.Value;
		}
	}

	#endregion

	#region Stage Entry

	/// <summary>
	/// Sweeps of one Sweep-many tap on a normal stage; on an elite stage also the sweeps (and
	/// battles) allowed a day.
	/// </summary>
	public int GetStageMaxSweepCount(string stageId)
	{
		return GetStageAreaType(stageId) == AreaType.Elite ? CONST.MAX_ELITE_STAGE_SWEEP_COUNT : CONST.MAX_NORMAL_STAGE_SWEEP_COUNT;
	}

	/// <summary>
	/// Sweeps and battles of the stage today (counted on elite stages).
	/// </summary>
	public int GetStageAreadySweepTimes(string stageId)
	{
		return GetPlayerStageData(stageId).sweep_count;
	}

	public int GetStageApCost(string stageId)
	{
		Dictionary<string, Stage_Data> stageData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Stage_Data>>(MasterData.stage_data);
		return stageData[stageId].ap_cost;
	}

	/// <summary>
	/// How many of the wanted sweeps can be made now: no more than an elite stage has left today
	/// and the AP pays for. -1 when not one can: a toast says the elite tries are used up, or the
	/// BuyAp popup opens when the AP is short.
	/// </summary>
	public int GetPlayerCouldSweepCount(string stageId, int wanted)
	{
		int count = wanted;
		if (GetStageAreaType(stageId) == AreaType.Elite)
		{
			count = System.Math.Min(count, GetStageMaxSweepCount(stageId) - GetStageAreadySweepTimes(stageId));
			if (count <= 0)
			{
				Player_Vip_Status vipStatus = GameAPI.Instance.GetPlayer_Vip_Status();
				bool canRefresh = vipStatus != null && GetPlayerStageData(stageId).charge_sweep_count < vipStatus.vip_status.max_buy_elite_stage_count;
				PanelManager.Instance.ShowToastMessage(canRefresh ? "015000067" : "015000066", 1f);
				return -1;
			}
		}

		int apCost = GetStageApCost(stageId);
		if (apCost > 0)
		{
			count = System.Math.Min(count, GameAPI.Instance.GetPlayer_Me().user_data.ap / apCost);
		}
		if (count <= 0)
		{
			PanelManager.Instance.ShowPopPanel(PopPanelType.BuyAp);
			return -1;
		}
		return count;
	}

	/// <summary>
	/// The best rank follows the best stars: 3 sss, 2 ss, 1 s; a stage without stars is c.
	/// </summary>
	public StageRank GetStageRank(string stageId)
	{
		int star = GetStageStarCount(stageId);
		return star > 0 ? (StageRank)(3 - star) : StageRank.c;
	}

	/// <summary>
	/// The SSS reward is given with the first three-star clear.
	/// </summary>
	public bool SSSRewardGot(string stageId)
	{
		return GetStageStarCount(stageId) == 3;
	}

	/// <summary>
	/// Name of a stage; for an area id, of the area's last stage (clearing it clears the area).
	/// </summary>
	public string GetStageName(string stageOrAreaId)
	{
		return Localization.GetString(GetStageOrAreaLastStage(stageOrAreaId).name);
	}

	public string GetStageSubTitle(string stageOrAreaId)
	{
		return Localization.GetString(GetStageOrAreaLastStage(stageOrAreaId).sub_title);
	}

	private Stage_Data GetStageOrAreaLastStage(string stageOrAreaId)
	{
		Dictionary<string, Stage_Data> stageData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Stage_Data>>(MasterData.stage_data);
		if (stageData.ContainsKey(stageOrAreaId))
		{
			return stageData[stageOrAreaId];
		}
		string lastStageId = null;
		foreach (string stageId in MasterDataManager.Instance.GetMaster_Data<Area_Data>(MasterData.area_data).area[stageOrAreaId].stages.Keys)
		{
			lastStageId = stageId;
		}
		return stageData[lastStageId];
	}

	/// <summary>
	/// A key of area_box_data is an area chest, any other key a star chest (star_box_data).
	/// </summary>
	public TreasureBoxType GetTreasureBoxType(string boxKey)
	{
		Dictionary<string, Area_Box_Data> areaBoxData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Area_Box_Data>>(MasterData.area_box_data);
		return areaBoxData != null && areaBoxData.ContainsKey(boxKey) ? TreasureBoxType.Area : TreasureBoxType.Star;
	}

	/// <summary>
	/// Opened once the key is in the cached treasure list. An area chest opens when every stage of
	/// its area (conditions) is finished; a star chest when its area has star_cost stars.
	/// </summary>
	public BoxOpenType GetBoxOpenType(string boxKey)
	{
		Player_Stage_Treasure_Info treasureInfo = GameAPI.Instance.GetPlayer_Stage_Treasure_Info();
		if (treasureInfo != null && treasureInfo.treasure_data != null && System.Array.IndexOf(treasureInfo.treasure_data, boxKey) >= 0)
		{
			return BoxOpenType.Opened;
		}

		bool canOpen;
		if (GetTreasureBoxType(boxKey) == TreasureBoxType.Area)
		{
			Area_Data areaData = MasterDataManager.Instance.GetMaster_Data<Area_Data>(MasterData.area_data);
			string areaId = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Area_Box_Data>>(MasterData.area_box_data)[boxKey].conditions;
			canOpen = true;
			foreach (string stageId in areaData.area[areaId].stages.Keys)
			{
				canOpen &= IsStageFinished(stageId);
			}
		}
		else
		{
			Star_Box_Data starBox = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Star_Box_Data>>(MasterData.star_box_data)[boxKey];
			canOpen = GetAreaStarCount(starBox.area) >= starBox.star_cost;
		}
		return canOpen ? BoxOpenType.CanOpen : BoxOpenType.CanNotOpen;
	}

	private bool IsStageFinished(string stageId)
	{
		Player_Stage playerStage = GameAPI.Instance.GetPlayer_Stage();
		Dictionary<string, Stage_Data> stageData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Stage_Data>>(MasterData.stage_data);
		Player_Stage.Stage_Type_Data typeData;
		Player_Stage.Stage_State state;
		return playerStage != null && playerStage.stage_data != null
			&& playerStage.stage_data.TryGetValue(stageData[stageId].type.ToString(), out typeData)
			&& typeData.stage.TryGetValue(stageId, out state) && state.is_finished;
	}

	/// <summary>
	/// Once after a stage reply said the travel shop is open, a toast tells the player.
	/// </summary>
	public void CheckShowTravelShopHint()
	{
		if (shouldGetTravelShopDataInGameLobby && showTravelShopHint)
		{
			showTravelShopHint = false;
			PanelManager.Instance.ShowToastMessage("travel_shop_hint");
		}
	}

	#endregion

	#region Dungeon

	/// <summary>
	/// One difficulty row of the last Dungeon_List, by difficulty key ("1".."6").
	/// </summary>
	public APIClass.Dungeon_List.Stage_List GetDungeonData(string difficultyId)
	{
		return GameAPI.Instance.GetDungeon_List().stage_list[difficultyId];
	}

	#endregion

	#region Gacha

	/// <summary>
	/// Prefix of the fragment that the server gives instead of a unit the player already has.
	/// </summary>
	private const string FRAG_PREFIX = "frag_";

	/// <summary>
	/// The state number of a draw as the server sends it is the GACHA_STATE value; an unknown
	/// number counts as stopped.
	/// </summary>
	public GACHA_STATE GetGahaState(int state)
	{
		return System.Enum.IsDefined(typeof(GACHA_STATE), state) ? (GACHA_STATE)state : GACHA_STATE.Stop;
	}

	/// <summary>
	/// Reward type 1 is a unit; every other type is an item.
	/// </summary>
	public GACHA_REWARD_TYPE GetRewardType(int rewardType)
	{
		return rewardType == 1 ? GACHA_REWARD_TYPE.Unit : GACHA_REWARD_TYPE.Item;
	}

	/// <summary>
	/// A drawn item "frag_&lt;unit id&gt;" of a unit in character_data is a unit the player already
	/// had, turned into its fragments.
	/// </summary>
	public bool CheckRePlaceFrag(Gacha_Draw.Draw_List draw)
	{
		if (GetRewardType(draw.reward_type) != GACHA_REWARD_TYPE.Item || draw.reward_id == null || !draw.reward_id.StartsWith(FRAG_PREFIX))
		{
			return false;
		}
		Dictionary<string, Character_Data> characterData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Character_Data>>(MasterData.character_data);
		return characterData.ContainsKey(draw.reward_id.Substring(FRAG_PREFIX.Length));
	}

	public string GetCharacterName(string charId)
	{
		return Localization.GetString(GetCharacterData(charId).name);
	}

	public Item_Data GetItemData(string itemId)
	{
		Dictionary<string, Item_Data> itemData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Item_Data>>(MasterData.item_data);
		return itemData[itemId];
	}

	public string GetItemName(string itemId)
	{
		return Localization.GetString(GetItemData(itemId).name);
	}

	public int GetItemTalent(string itemId)
	{
		return GetItemData(itemId).talent;
	}

	/// <summary>
	/// Translation id "currency_" + the Currency member name, e.g. "currency_quartz".
	/// </summary>
	public string GetCurrencyName(int currency)
	{
		return Localization.GetString("currency_" + ((Currency)currency).ToString());
	}

	/// <summary>
	/// What a message shows in place of the currency's icon: texts carry no icons, so its name.
	/// </summary>
	public string GetCurrencyIconKey(int currency)
	{
		return GetCurrencyName(currency);
	}

	#endregion
}
