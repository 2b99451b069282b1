/*
 * Master data row type that declares no fields of its own.
 */
namespace MasterClass
{
	public class Char_Fate_Data
	{
	}
}
