/*
 * Master data row type that declares no fields of its own.
 */
namespace MasterClass
{
	public class Skill_Power_Table_Data
	{
	}
}
