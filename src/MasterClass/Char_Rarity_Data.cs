/*
 * Character rarity step row holding a quality limit plus fragment and gold costs.
 */
namespace MasterClass
{
	public class Char_Rarity_Data
	{
		public int quality_limit;
		public int frag_cost;
		public int gold_cost;
	}
}
