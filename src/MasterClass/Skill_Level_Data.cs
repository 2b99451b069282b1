/*
 * Skill level row with one gold cost for each skill slot, sk0 to sk4.
 */
namespace MasterClass
{
	public class Skill_Level_Data
	{
		public int gold_cost_sk0;
		public int gold_cost_sk1;
		public int gold_cost_sk2;
		public int gold_cost_sk3;
		public int gold_cost_sk4;
	}
}
