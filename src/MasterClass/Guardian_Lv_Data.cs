/*
 * Guardian level row holding three material amounts and a gold cost.
 */
namespace MasterClass
{
	public class Guardian_Lv_Data
	{
		public int material_1;
		public int material_2;
		public int material_3;
		public int cost_gold;
	}
}
