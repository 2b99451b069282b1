namespace MasterClass
{
	/// <summary>
	/// One drop of a stage_drop_data row; type is an ItemOneSlotType number.
	/// </summary>
	public class Drop_List
	{
		public string item_id;
		public int count;
		public int type;
	}
}
