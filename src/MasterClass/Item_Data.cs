namespace MasterClass
{
	/// <summary>
	/// abandon 3 means the item can be used (ITEM_ABANDON_TYPE.Use).
	/// </summary>
	public class Item_Data
	{
		public string name;
		public int type;
		public int talent;
		public int quality;
		public int abandon;
		public int exp;
		public string plus_img;
		public string description_1;
		public string icon_resource;
	}
}
