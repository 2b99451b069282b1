/*
 * Intimacy level row holding an exp amount, a grade number and a grade name.
 */
namespace MasterClass
{
	public class Intimacy_Lv_Data
	{
		public int exp;
		public int grade;
		public string grade_name;
	}
}
