/*
 * Reward list row named by key from Mission_Data.reward; its entries use Reward_Data's entry
 * shape.
 */
namespace MasterClass
{
	public class Cmn_Reward_Data
	{
		public Reward_Data.Reward_List_Data[] reward_list;
	}
}
