namespace MasterClass
{
	/// <summary>
	/// One stage. type is a StageType number (1 main, 2 elite, 11 prologue); ene_group holds
	/// enemy_group_data keys.
	/// </summary>
	public class Stage_Data
	{
		public int type;
		public string name;
		public string sub_title;
		public Conditions conditions;
		public string[] ene_group;
		public float time_limit;
		public string drama_start;
		public int stage_model_amount;
		public string battle_bg_1;
		public string battle_bg_2;
		public string battle_bg_3;
		public int ap_cost;
		public string boss_img;
		public string boss_info;
		public string drama_info;
		public Sss_Reward sss_reward;
		public string[] stage_drop_key_array;
		public int gold;
		public int exp;

		/// <summary>
		/// What must be done before the stage opens: clear every stage of stage_clear and reach
		/// user_lv.
		/// </summary>
		public class Conditions
		{
			public string[] stage_clear;
			public int user_lv;
		}

		/// <summary>
		/// The reward of a three-star clear; type is an ItemOneSlotType number.
		/// </summary>
		public class Sss_Reward
		{
			public string id;
			public int count;
			public int type;
		}
	}
}
