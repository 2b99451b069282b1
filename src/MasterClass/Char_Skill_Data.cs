namespace MasterClass
{
	/// <summary>
	/// skill holds the character's skill_data keys by skill index.
	/// </summary>
	public class Char_Skill_Data
	{
		public string[] skill;
	}
}
