namespace MasterClass
{
	/// <summary>
	/// A unit's gifts and voices. The gift_* and quality_* fields are read by name (gift_voice_
	/// plus the gift slot, quality_voice_ plus the grade), so their names must stay.
	/// </summary>
	public class Char_Intimacy_Data
	{
		public string[] material_list;
		public string battle_voice_1;
		public string battle_voice_2;
		public string battle_voice_3;
		public string motto_voice_1;
		public string gift_voice_1;
		public string gift_voice_2;
		public string gift_voice_3;
		public string gift_word_1;
		public string gift_word_2;
		public string gift_word_3;
		public string[] quality_voice_1;
		public string[] quality_voice_2;
		public string[] quality_voice_3;
		public string[] quality_voice_4;
		public string[] quality_voice_5;
		public string[] quality_1;
		public string[] quality_2;
		public string[] quality_3;
		public string[] quality_4;
		public string[] quality_5;
	}
}
