using System.Collections.Generic;
using ElneRo;

/// <summary>
/// The guild-war screen. Its screen is not among these files: it keeps the party it shows, read
/// again from the party data after the unit picker saved it, the defence levels and repairs left
/// of the last city info, whether its building menu is open, and the battle it came back from.
/// When shown it asks for its city's info: camp 0 is the guild's own castle (defence info), any
/// other camp a castle of another guild (attack info).
/// </summary>
public class GuildWar_Main : GamePanel
{
	private int[] m_Party = new int[5];
	private Dictionary<string, int> m_BuildingLv = new Dictionary<string, int>();
	private int m_RemainingCount = 0;
	private bool m_ShowBuildingMenu = false;
	private int m_BuildingIndex = 0;
	private string m_CityID = string.Empty;
	private int m_Camp = 0;
	private int m_AtkHp = 0;
	private string m_BuildingKey = string.Empty;

	/// <summary>
	/// After an attack: city ID, camp, the attack's atk_hp and the building key.
	/// </summary>
	public override void SetInfo(params object[] data)
	{
		m_CityID = Utility.LoadString(data[0], string.Empty);
		m_Camp = Utility.LoadInt(data[1], 0);
		m_AtkHp = Utility.LoadInt(data[2], 0);
		m_BuildingKey = Utility.LoadString(data[3], string.Empty);
	}

	public override void In()
	{
		if (m_CityID != string.Empty)
		{
			if (m_Camp == 0)
			{
				MonoBehaviourSingleton<GameAPI>.Instance.System_Corps_War_Def_City_Info(m_CityID);
			}
			else
			{
				MonoBehaviourSingleton<GameAPI>.Instance.System_Corps_War_Atk_City_Info(m_CityID);
			}
		}
		base.In();
	}

	public void SetPartyInfo()
	{
		APIClass.Player_Party playerParty = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party();
		m_Party = playerParty.party_data[playerParty.use_party.ToString()];
	}

	/// <summary>
	/// Reads the buildings' defence levels again from the last city info.
	/// </summary>
	public void RefreshCityInfo()
	{
		m_BuildingLv.Clear();
		foreach (KeyValuePair<string, APIClass.System_Corps_War_Def_City_Info.City_Info> building in MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_War_Def_City_Info().city_info)
		{
			m_BuildingLv[building.Key] = building.Value.lv;
		}
	}

	/// <summary>
	/// Reads the repairs left again from the last city info.
	/// </summary>
	public void SetBotInfo()
	{
		m_RemainingCount = MonoBehaviourSingleton<GameAPI>.Instance.GetSystem_Corps_War_Def_City_Info().remaining_count;
	}

	public void ShowBuildingMenu(bool show, int index)
	{
		m_ShowBuildingMenu = show;
		m_BuildingIndex = index;
	}
}
