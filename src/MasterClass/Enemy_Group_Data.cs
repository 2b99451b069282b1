namespace MasterClass
{
	public class Enemy_Group_Data
	{
		public int battle_value;
		public Enemy_List[] enemy_list;

		/// <summary>
		/// id is a character_data key.
		/// </summary>
		public class Enemy_List
		{
			public string id;
			public int lv;
		}
	}
}
