namespace MasterClass
{
	public class Reward_Data
	{
		public Reward_List_Data[] reward_list;

		/// <summary>
		/// type is an ItemOneSlotType number (2 item, 3 currency).
		/// </summary>
		public class Reward_List_Data
		{
			public int type;
			public string item_id;
			public int count;
			public int lv;
		}
	}
}
