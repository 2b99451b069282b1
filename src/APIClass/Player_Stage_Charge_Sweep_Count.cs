/*
 * A reply body with two ints, sweep_count and charge_sweep_count, read by name.
 */
namespace APIClass{
  public class Player_Stage_Charge_Sweep_Count{
    public int sweep_count;
    public int charge_sweep_count;
  }
}
