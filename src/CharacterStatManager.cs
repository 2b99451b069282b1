using APIClass;
using UnityEngine;
using ElneRo;
using ENUM;
using MasterClass;
using System;
using System.Collections.Generic;

/// <summary>
/// Stats and combat power of units.
/// A unit's stat comes from its row of status_data (keyed by character id; keys are StatType
/// names): (stat + (lv - 1) * stat_grow + star_lv * stat_star_grow) * (1 + quality_lv *
/// stat_quality_grow / 100). Example: p_atk 100, p_atk_grow 10, p_atk_star_grow 20,
/// p_atk_quality_grow 5 at lv 3, star 1, quality 2 gives (100 + 20 + 20) * 1.1 = 154.
/// Power is the sum of every stat times its weight in power_table_data (StatType name to weight).
/// </summary>
public class CharacterStatManager : MonoBehaviourSingleton<CharacterStatManager>
{
	/// <summary>
	/// A unit's stats for battle.
	/// </summary>
	public class Data
	{
		public string id;
		public int lv;
		public int star_lv;
		public int quality_lv;
		public Dictionary<StatType, float> stat = new Dictionary<StatType, float>();

		public float GetStat(StatType type)
		{
			return stat.ContainsKey(type) ? stat[type] : 0f;
		}
	}

	private const string GROW = "_grow";
	private const string STAR_GROW = "_star_grow";
	private const string QUALITY_GROW = "_quality_grow";

	#region Normal Variable

	private List<MasterData> m_ResetList = new List<MasterData>();

	private Dictionary<string, Dictionary<string, float>> m_StatusData = null;
	private Dictionary<string, float> m_PowerTableData = null;
	private Dictionary<string, Effect_Data> m_EffectData = null;
	private Dictionary<string, Practice_Data> m_PracticeData = null;

	/// <summary>
	/// Power by unit id, computed once until ShouldCheckPower drops it.
	/// </summary>
	private Dictionary<string, int> m_PowerDic = new Dictionary<string, int>();

	#endregion

	protected override void OnAwake()
	{
		DontDestroyOnLoad(gameObject);
	}

	#region Master Data

	/// <summary>
	/// Loads the tables the stats are read from. They are also loaded on first use.
	/// </summary>
	public void Init()
	{
		LoadMasterData();
	}

	/// <summary>
	/// Releases the tables loaded by this manager.
	/// </summary>
	public void ResetMasterData()
	{
		MasterDataManager.Instance.ResetMasterData(m_ResetList);
		m_StatusData = null;
		m_PowerTableData = null;
		m_EffectData = null;
		m_PracticeData = null;
	}

	private void LoadMasterData()
	{
		if (m_StatusData == null)
		{
			m_StatusData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Dictionary<string, float>>>(MasterData.status_data, m_ResetList);
		}
		if (m_PowerTableData == null)
		{
			m_PowerTableData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, float>>(MasterData.power_table_data, m_ResetList);
		}
		if (m_EffectData == null)
		{
			m_EffectData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Effect_Data>>(MasterData.effect_data, m_ResetList);
		}
		if (m_PracticeData == null)
		{
			m_PracticeData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Practice_Data>>(MasterData.practice_data, m_ResetList);
		}
	}

	#endregion

	#region Stat

	/// <summary>
	/// The unit's stats at its level, star and quality. A unit without a status_data row has no
	/// stats.
	/// </summary>
	public Data ConvertToData(string unitId, Player_Unit.Unit_Data unit)
	{
		LoadMasterData();

		Data data = new Data();
		data.id = unitId;
		data.lv = unit.lv;
		data.star_lv = unit.star_lv;
		data.quality_lv = unit.quality_lv;

		if (m_StatusData == null || !m_StatusData.ContainsKey(unitId))
		{
			return data;
		}

		Dictionary<string, float> status = m_StatusData[unitId];
		foreach (StatType type in Enum.GetValues(typeof(StatType)))
		{
			string name = type.ToString();
			if (!status.ContainsKey(name))
			{
				continue;
			}

			float value = status[name] + (data.lv - 1) * GetStatus(status, name + GROW) + data.star_lv * GetStatus(status, name + STAR_GROW);
			value *= 1f + data.quality_lv * GetStatus(status, name + QUALITY_GROW) * 0.01f;
			data.stat[type] = value;
		}
		if (unit == DataManager.Instance.GetUnitData(unitId))
		{
			AddTrainingBonus(data);
		}
		return data;
	}

	/// <summary>
	/// A unit at level 1 without stars or quality, e.g. a fixed prologue unit the player need not own.
	/// </summary>
	public Data ConvertToData(string unitId)
	{
		Player_Unit.Unit_Data unit = new Player_Unit.Unit_Data();
		unit.lv = 1;
		return ConvertToData(unitId, unit);
	}

	/// <summary>
	/// A unit of another player's team (arena opponent).
	/// </summary>
	public Data ConvertToData(Player_User_Teaminfo.Teaminfo_Data member)
	{
		Player_Unit.Unit_Data unit = new Player_Unit.Unit_Data();
		unit.lv = member.lv;
		unit.star_lv = member.star_lv;
		unit.quality_lv = member.quality_lv;
		return ConvertToData(member.unit_id, unit);
	}

	/// <summary>
	/// What the player's own unit gained by training, bond and the guild: each trained attribute
	/// adds its level times practice_data lv_value_addition; the bond adds DataManager's state
	/// values; each building of the last guild building list adds its stat (GuildBuildingInfo).
	/// </summary>
	private void AddTrainingBonus(Data data)
	{
		Player_Practice_Query practiceQuery = GameAPI.Instance.GetPlayer_Practice_Query();
		if (m_PracticeData != null && m_PracticeData.ContainsKey(data.id) && practiceQuery != null && practiceQuery.practice_data != null && practiceQuery.practice_data.ContainsKey(data.id))
		{
			foreach (KeyValuePair<string, int> pair in practiceQuery.practice_data[data.id])
			{
				Practice_Data.Value_Type valueType;
				if (m_PracticeData[data.id].value_type.TryGetValue(pair.Key, out valueType))
				{
					StatType type = (StatType)Utility.LoadInt(pair.Key);
					data.stat[type] = data.GetStat(type) + pair.Value * valueType.lv_value_addition;
				}
			}
		}

		DataManager.Instance.SetRelationshipStateValue(data.id);
		foreach (KeyValuePair<float, float> pair in DataManager.Instance.state_dic)
		{
			StatType type = (StatType)(int)pair.Key;
			data.stat[type] = data.GetStat(type) + pair.Value;
		}

		System_Corps_Building_List buildingList = GameAPI.Instance.GetSystem_Corps_Building_List();
		if (buildingList != null && buildingList.corps_building_list != null)
		{
			foreach (string buildingName in buildingList.corps_building_list.Keys)
			{
				StatType type = (StatType)new CLASS.GuildBuildingInfo(buildingName).building_state_type;
				data.stat[type] = data.GetStat(type) + DataManager.Instance.SetGuildBuildingStat(buildingName);
			}
		}
	}

	private float GetStatus(Dictionary<string, float> status, string key)
	{
		return status.ContainsKey(key) ? status[key] : 0f;
	}

	/// <summary>
	/// The skill's cool-down (effect_data skill_cd) shortened by the unit's cd_reduction_rate
	/// percent; never below 0.
	/// </summary>
	public float CDReductionTime(Data data, string effectKey)
	{
		LoadMasterData();

		float skillCD = m_EffectData[effectKey].skill_cd;
		return Mathf.Max(0f, skillCD * (1f - data.GetStat(StatType.cd_reduction_rate) * 0.01f));
	}

	/// <summary>
	/// Energy gained per second: 1 at full team HP, down to 0.5 when the team is nearly down.
	/// </summary>
	public float EnergyRegen(float hp, float maxHp)
	{
		float rate = maxHp > 0 ? Mathf.Clamp01(hp / maxHp) : 0f;
		return 0.5f + 0.5f * rate;
	}

	#endregion

	#region Power

	/// <summary>
	/// Power of an owned unit; 0 for a unit the player does not have.
	/// </summary>
	public int GetPower(string unitId)
	{
		if (m_PowerDic.ContainsKey(unitId))
		{
			return m_PowerDic[unitId];
		}

		Player_Unit.Unit_Data unit = DataManager.Instance.GetUnitData(unitId);
		if (unit == null)
		{
			return 0;
		}

		Data data = ConvertToData(unitId, unit);
		float power = 0f;
		if (m_PowerTableData != null)
		{
			foreach (KeyValuePair<StatType, float> pair in data.stat)
			{
				string name = pair.Key.ToString();
				if (m_PowerTableData.ContainsKey(name))
				{
					power += pair.Value * m_PowerTableData[name];
				}
			}
		}

		m_PowerDic[unitId] = Mathf.RoundToInt(power);
		return m_PowerDic[unitId];
	}

	/// <summary>
	/// Drops the unit's kept power so the next GetPower computes it again.
	/// </summary>
	public void ShouldCheckPower(string unitId)
	{
		m_PowerDic.Remove(unitId);
	}

	#endregion
}
