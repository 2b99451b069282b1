/*
 * VIP row holding battle AP, a gold stage count and the stage_sweep_10 flag.
 */
namespace MasterClass
{
	public class Vip_Data
	{
		public int battle_ap;
		public int gold_stage_count;
		public bool stage_sweep_10;
	}
}
