using System.Collections.Generic;

namespace MasterClass
{
	/// <summary>
	/// A single object, not keyed by id. area_of_stage gives the area id of each stage id.
	/// </summary>
	public class Area_Data
	{
		public Dictionary<string, Area> area;
		public Dictionary<string, string> area_of_stage;
	}
}
