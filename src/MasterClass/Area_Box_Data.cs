namespace MasterClass
{
	/// <summary>
	/// conditions holds the area id that opens the box.
	/// </summary>
	public class Area_Box_Data
	{
		public string drop_id;
		public string conditions;
	}
}
