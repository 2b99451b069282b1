/*
 * Guild castle row holding one integer, its defence value.
 */
namespace MasterClass
{
	public class Guild_Castle_Data
	{
		public int defence;
	}
}
