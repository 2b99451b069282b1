namespace MasterClass
{
	/// <summary>
	/// One unit. talent is a CharacterTalent number (11 to 14); loading_show 1 lets the unit appear
	/// on the loading screen.
	/// </summary>
	public class Character_Data
	{
		public string name;
		public int loading_show;
		public string model_id;
		public float picture_big_x;
		public float picture_big_y;
		public float picture_big_scale_xy;
		public float picture_small_x;
		public float picture_small_y;
		public float picture_small_scale_xy;
		public float picture_rotation;
		public int talent;
		public string battle_voice_4;
		public string frag_replace;
	}
}
