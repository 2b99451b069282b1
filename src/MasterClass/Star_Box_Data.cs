namespace MasterClass
{
	public class Star_Box_Data
	{
		public string drop_id;
		public int star_cost;
	}
}
