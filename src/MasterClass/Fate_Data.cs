/*
 * Master data row type that declares no fields of its own.
 */
namespace MasterClass
{
	public class Fate_Data
	{
	}
}
