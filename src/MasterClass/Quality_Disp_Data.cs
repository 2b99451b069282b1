/*
 * Quality display row holding an equipment frame number and a quality tag text.
 */
namespace MasterClass
{
	public class Quality_Disp_Data
	{
		public int equip_frame;
		public string quality_tag;
	}
}
