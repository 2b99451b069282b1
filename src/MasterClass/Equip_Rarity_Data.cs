namespace MasterClass
{
	/// <summary>
	/// The *_grow fields are read by the StatType name plus "_grow".
	/// </summary>
	public class Equip_Rarity_Data
	{
		public int stone_cost;
		public int w_material_cost;
		public int ts_material_cost;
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
