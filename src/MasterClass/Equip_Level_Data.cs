/*
 * Equipment level row holding only the gold cost of that level.
 */
namespace MasterClass
{
	public class Equip_Level_Data
	{
		public int gold_cost;
	}
}
