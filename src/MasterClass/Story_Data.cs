namespace MasterClass
{
	/// <summary>
	/// One story drama; script holds its lines (translation keys) in order.
	/// </summary>
	public class Story_Data
	{
		public string[] script;
	}
}
