using System.Collections.Generic;

namespace MasterClass
{
	/// <summary>
	/// Keyed by 1-based intimacy grade.
	/// </summary>
	public class Char_Voice_Info_Data
	{
		public Dictionary<string, Voice_Data> voice_data;

		/// <summary>
		/// The two field names name Char_Intimacy_Data fields.
		/// </summary>
		public class Voice_Data
		{
			public string text_id;
			public string target_voice_field;
			public string target_word_field;
		}
	}
}
