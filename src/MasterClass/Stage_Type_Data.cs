/*
 * Stage type row holding two flags, lock_auto and helper.
 */
namespace MasterClass
{
	public class Stage_Type_Data
	{
		public bool lock_auto;
		public bool helper;
	}
}
