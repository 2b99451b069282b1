/*
 * Formula table row holding a single float value, formula_value.
 */
namespace MasterClass
{
	public class Formula_Table_Data
	{
		public float formula_value;
	}
}
