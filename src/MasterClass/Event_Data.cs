using System.Collections.Generic;

namespace MasterClass
{
	/// <summary>
	/// A single object, not keyed by id.
	/// </summary>
	public class Event_Data
	{
		public Dictionary<string, Illustration> illustration;

		/// <summary>
		/// unit_array holds the character ids of one collection.
		/// </summary>
		public class Illustration
		{
			public string[] unit_array;
		}
	}
}
