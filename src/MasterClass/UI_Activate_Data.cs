/*
 * UI activation row holding a single integer level, act_lv.
 */
namespace MasterClass
{
	public class UI_Activate_Data
	{
		public int act_lv;
	}
}
