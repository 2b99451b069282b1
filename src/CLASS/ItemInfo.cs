using ENUM;

namespace CLASS
{
	/// <summary>
	/// One reward to show: an item, currency or unit id with its kind, count and level.
	/// </summary>
	public class ItemInfo
	{
		public string id;
		public ItemOneSlotType type;
		public int count;
		public int lv;

		public ItemInfo(string id, ItemOneSlotType type, int count, int lv)
		{
			this.id = id;
			this.type = type;
			this.count = count;
			this.lv = lv;
		}
	}
}
