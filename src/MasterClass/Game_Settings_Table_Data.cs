/*
 * Global settings read as one object: level and rarity caps for characters, equipment, guardians,
 * practice and role, plus guild and corps limits and costs. Member_Bot gives a red dot only while
 * an attribute is below practice_level_max.
 */
namespace MasterClass
{
	/// <summary>
	/// A single object, not keyed by id.
	/// </summary>
	public class Game_Settings_Table_Data
	{
		public int bonus_map_type_min;
		public int bonus_map_type_max;
		public int challenge_count;
		public int char_level_max;
		public int char_quality_max;
		public int char_rarity_max;
		public int equip_level_max;
		public int equip_quality_max;
		public int equip_rarity_max;
		public int guardian_level_max;
		public int corps_create_cost;
		public int corps_level_create_init;
		public int corps_people_max;
		public int corps_name_change_cost;
		public int guild_build_times;
		public int guild_building_lv;
		public int practice_level_max;
		public int role_level_max;
	}
}
