using System.Collections.Generic;

namespace MasterClass
{
	/// <summary>
	/// One area of area_data; only the keys of stages (stage ids) are read.
	/// </summary>
	public class Area
	{
		public int group;
		public Dictionary<string, object> stages;
	}
}
