/*
 * User level row holding a single exp value for that level.
 */
namespace MasterClass
{
	public class User_Level_Data
	{
		public int exp;
	}
}
