using System.Collections.Generic;

namespace MasterClass
{
	/// <summary>
	/// A unit's bond bonus, keyed by unit id: value_type holds, by stat type number, what each bond
	/// level adds to that stat.
	/// </summary>
	public class Role_Ambiguous_Value_Data
	{
		public Dictionary<string, float> value_type;
	}
}
