namespace MasterClass
{
	/// <summary>
	/// value_type is a StatType number. The *_grow fields are read by the StatType name plus
	/// "_grow".
	/// </summary>
	public class Equip_Data
	{
		public string rarity_material;
		public int value_type;
		public float default_value;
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
