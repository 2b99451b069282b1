/*
 * Creature row holding only its rarity as an integer.
 */
namespace MasterClass
{
	public class M_Creature_Data
	{
		public int rarity;
	}
}
