using System.Collections.Generic;
using APIClass;
using MasterClass;

/// <summary>
/// The unit bar under the equipment, forging, soul and training screens. Its screen is not among
/// these files: it keeps the unit that a jump selects and which units carry a red dot.
/// </summary>
public class Member_Bot : GamePanel
{
	private string m_CharacterID = string.Empty;

	/// <summary> Units with a red dot: one of their attributes can be trained now </summary>
	private List<string> m_RedPointCharIds = new List<string>();

	public void SetCharacteID(string charId)
	{
		m_CharacterID = charId;
	}

	/// <summary>
	/// A unit gets a red dot when one of its attributes is below practice_level_max and the owned
	/// soul mine pays the next step, (level + 1) * lingling_consumption.
	/// </summary>
	public void RefreshAllCharsRedPoint()
	{
		m_RedPointCharIds.Clear();
		Player_Practice_Query practiceQuery = GameAPI.Instance.GetPlayer_Practice_Query();
		if (practiceQuery == null || practiceQuery.practice_data == null)
		{
			return;
		}

		Dictionary<string, Practice_Data> practiceData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Practice_Data>>(ENUM.MasterData.practice_data);
		int maxLv = MasterDataManager.Instance.GetMaster_Data<Game_Settings_Table_Data>(ENUM.MasterData.game_settings_table_data).practice_level_max;
		int soulMine = DataManager.Instance.GetPlayerItem(CONST.SOUL_MINE_ITME_KEY);
		foreach (KeyValuePair<string, Dictionary<string, int>> unit in practiceQuery.practice_data)
		{
			if (!practiceData.ContainsKey(unit.Key))
			{
				continue;
			}
			foreach (KeyValuePair<string, int> practice in unit.Value)
			{
				Practice_Data.Value_Type valueType;
				if (practice.Value < maxLv && practiceData[unit.Key].value_type.TryGetValue(practice.Key, out valueType)
					&& soulMine >= (practice.Value + 1) * valueType.lingling_consumption)
				{
					m_RedPointCharIds.Add(unit.Key);
					break;
				}
			}
		}
	}
}
