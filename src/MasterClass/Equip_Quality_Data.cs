using System.Collections.Generic;

namespace MasterClass
{
	/// <summary>
	/// The *_grow fields are read by the StatType name plus "_grow".
	/// </summary>
	public class Equip_Quality_Data
	{
		public int max_lv;
		public Dictionary<string, int> materials;
		public int honor_gold;
		public int honor_silver;
		public int gold_consumpt;
		public float p_atk_grow;
		public float m_atk_grow;
		public float hp_grow;
		public float p_def_grow;
		public float m_def_grow;
		public float crit_rate_grow;
		public float crit_resist_rate_grow;
		public float hit_rate_grow;
		public float dodge_rate_grow;
	}
}
