/*
 * Maps a guild building's name to the stat it raises, stored as a StatType number.
 * CharacterStatManager casts it back and adds the building's gain from
 * DataManager.SetGuildBuildingStat.
 */
using ENUM;

namespace CLASS
{
	/// <summary>
	/// The stat that a guild island building raises, found from the building's name.
	/// </summary>
	public class GuildBuildingInfo
	{
		public int building_state_type;

		public GuildBuildingInfo(string buildingName)
		{
			StatType stat;
			switch (buildingName)
			{
				case "Guild_Dining":
					stat = StatType.hp;
					break;
				case "Guild_Cloth":
					stat = StatType.p_def;
					break;
				case "Guild_Bath":
					stat = StatType.m_def;
					break;
				case "Guild_Temple":
					stat = StatType.m_atk;
					break;
				case "Guild_Play":
					stat = StatType.crit_rate;
					break;
				case "Guild_Dorm":
					stat = StatType.hit_rate;
					break;
				case "Guild_Dessert":
					stat = StatType.dodge_rate;
					break;
				case "Guild_Shop":
					stat = StatType.p_atk;
					break;
				// Any other name, null included, maps to StatType.none.
				default:
					stat = StatType.none;
					break;
			}
			// Kept as an int, so Guild_Cloth stores (int)StatType.p_def.
			building_state_type = (int)stat;
		}
	}
}
