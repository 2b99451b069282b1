/*
 * Purchase row pairing a store product id with its quartz amount.
 */
namespace MasterClass
{
	public class Money_Charge_Data
	{
		public string product_id;
		public int quartz;
	}
}
