namespace MasterClass
{
	/// <summary>
	/// condition_type 1 always clears, 2 needs the time under condition_value, 3 at most
	/// condition_value deaths.
	/// </summary>
	public class Cave_Data
	{
		public int condition_type;
		public float condition_value;
	}
}
