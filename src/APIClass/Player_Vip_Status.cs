/*
 * Nested vip_status object holding only max_buy_elite_stage_count, an int.
 */
namespace APIClass{
  public class Player_Vip_Status{
    public Vip_Status vip_status;

    public class Vip_Status{
      public int max_buy_elite_stage_count;
    }
  }
}
