namespace MasterClass
{
	/// <summary>
	/// A star chest opens when the stars earned in its area (area id) reach star_cost.
	/// </summary>
	public class Star_Box_Data
	{
		public string drop_id;
		public int star_cost;
		public string area;
	}
}
