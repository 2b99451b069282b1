/*
 * Character quality step row: level limit, gold and breath costs, and counted materials by key.
 */
using System.Collections.Generic;

namespace MasterClass
{
	public class Char_Quality_Data
	{
		public int lv_limit;
		public int gold_cost;
		public int breath_cost;
		public Dictionary<string, int> material;
	}
}
