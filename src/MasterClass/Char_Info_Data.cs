/*
 * Character profile row holding three text values: cv, position and disposition.
 */
namespace MasterClass
{
	public class Char_Info_Data
	{
		public string cv;
		public string position;
		public string disposition;
	}
}
