using System.Collections.Generic;

namespace MasterClass
{
	/// <summary>
	/// A unit's practice stats, keyed by stat type number.
	/// </summary>
	public class Practice_Data
	{
		public Dictionary<string, Value_Type> value_type;

		public class Value_Type
		{
			public int lingling_consumption;
			public float lv_value_addition;
		}
	}
}
