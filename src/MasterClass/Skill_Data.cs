/*
 * Skill row with icon and name; Char_Skill_Data.skill lists its keys by index.
 */
namespace MasterClass
{
	public class Skill_Data
	{
		public string skill_icon;
		public string name;
	}
}
